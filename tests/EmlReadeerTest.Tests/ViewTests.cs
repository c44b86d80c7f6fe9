/*
 * Opens mails in the main window, or reads them directly with Mail, and checks what the list, the
 * folder tree and the nine preview tabs show. Each test writes its own files with TestMails, then
 * drives the form on the UI thread through Ui.Run. Selecting a list item is what loads a mail into
 * the preview, so the tests select items and then read the preview's controls. The last test uses
 * the reader without any window, including its FormatException for input that is no mail.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TORTEZA.SysMessagingItems;
using Xunit;

namespace EmlReadeerTest.Tests
{
    public class ViewTests
    {
        private static string[] Cells(ListView list, int column)
        {
            // Reads one column of every row in display order; in the mail list column 1 holds the
            // subject, and in the attachment list column 0 holds the file name.
            return list.Items.Cast<ListViewItem>().Select(i => i.SubItems[column].Text).ToArray();
        }

        [Fact]
        public void TheMailGivenOnTheCommandLineIsShown()
        {
            string path = TestMails.Report(TestMails.NewFolder());
            Ui.Run(() =>
            {
                // A path given to the constructor plays the part of a command-line argument.
                var form = new EMLViewerProMainForm(path);
                form.Show();
                Application.DoEvents();
                // With a mail to show, the welcome image is hidden and the first row is selected,
                // so its header is already in the preview.
                Assert.False(form.m_picWelcome.Visible);
                Assert.True(form.m_lvMails.Items[0].Selected);
                Assert.Contains("Subject: Quarterly report", form.m_previewTabControl.m_txtNormalHeader.Text);
                form.Close();
            });
        }

        [Fact]
        public void FilesThenAFolderOpenedFromTheWindowListTheirMails()
        {
            string files = TestMails.NewFolder();
            string first = TestMails.Report(files, "First");
            string second = TestMails.Report(files, "Second");
            string folder = TestMails.NewFolder();
            TestMails.Forward(folder);
            // The sub-folder gets its own copy of the forwarded mail plus the RTF mail, so its
            // listing differs from the root's.
            TestMails.Forward(Directory.CreateDirectory(Path.Combine(folder, "sub")).FullName);
            TestMails.RichText(Path.Combine(folder, "sub"));
            Ui.Run(() =>
            {
                var form = new EMLViewerProMainForm();
                form.Show();
                // The files are listed in the order given, and selecting each one must swap the
                // preview header to its subject.
                form.OpenFiles(new[] { first, second });
                Assert.Equal(new[] { "First", "Second" }, Cells(form.m_lvMails, 1));
                foreach (ListViewItem item in form.m_lvMails.Items)
                {
                    item.Selected = true;
                    Assert.Contains("Subject: " + item.SubItems[1].Text, form.m_previewTabControl.m_txtNormalHeader.Text);
                }
                form.OpenFolder(folder);
                // After files and a folder are opened the tree has two top-level nodes; the second
                // is the folder, and its first child is "sub".
                Assert.Equal(2, form.m_treeFolders.Nodes.Count);
                // Only the folder's own mail is listed, not the mails of its sub-folder.
                Assert.Equal(new[] { "Lunch plans" }, Cells(form.m_lvMails, 1));
                form.m_treeFolders.SelectedNode = form.m_treeFolders.Nodes[1].Nodes[0];
                // Selecting the sub-folder node lists its own two mails instead.
                Assert.Equal(new[] { "Lunch plans", "Rich text" }, Cells(form.m_lvMails, 1));
                form.m_lvMails.Items[1].Selected = true;
                Assert.Contains("Subject: Rich text", form.m_previewTabControl.m_txtNormalHeader.Text);
                form.Close();
            });
        }

        [Fact]
        public void EachOfTheNineViewsShowsItsViewAndAnAttachmentSavesItsBytes()
        {
            string dir = TestMails.NewFolder();
            string path = TestMails.Report(dir);
            string rtf = TestMails.RichText(dir);
            Ui.Run(() =>
            {
                var form = new EMLViewerProMainForm(path);
                form.Show();
                Application.DoEvents();
                var preview = form.m_previewTabControl;
                // The tabs appear in this fixed order, and the rest of the test reads one control
                // from each tab.
                Assert.Equal(new[] { "Mail", "HTML", "RTF", "Hex", "MIME", "Message Header", "Mail Properties", "Attachments", "Attachment Properties" },
                    preview.m_tabControl.TabPages.Cast<TabPage>().Select(t => t.Text).ToArray());
                Assert.Contains("From: Alice Example <alice@example.com>", preview.m_txtNormalHeader.Text);
                Assert.Contains("the quarterly figures are attached", preview.m_rtbNormalBody.Text);
                // The HTML view is backed by a file that the preview writes; its content must
                // equal the source HTML part.
                Assert.Equal(TestMails.Html, File.ReadAllText(preview.m_strHtmlFilePath).Trim());
                // The hex dump starts at offset 00000000 with the first bytes of the file.
                Assert.StartsWith("00000000  46 72 6F 6D 3A", preview.m_txtHex.Text);
                // The MIME tab shows the raw file text unchanged.
                Assert.Equal(File.ReadAllText(path), preview.m_txtMime.Text);
                Assert.Contains("Subject: Quarterly report", preview.m_txtHeader.Text);
                // The header tab holds only headers; the text of the notes.txt attachment must not
                // leak into it.
                Assert.DoesNotContain("budget notes", preview.m_txtHeader.Text);
                Assert.Contains("Quarterly report", Cells(preview.m_lvMailProperties, 1));
                Assert.Equal(new[] { "notes.txt", "blob.bin" }, Cells(preview.m_lvAttachments, 0));
                preview.m_lvAttachments.Items[1].Selected = true;
                // Selecting the second attachment fills the properties list, whose first row shows
                // the file name in column 1.
                Assert.Equal("blob.bin", Cells(preview.m_lvAttachmentProperties, 1)[0]);
                string saved = Path.Combine(dir, "saved.bin");
                // The list item's Tag holds the Attachment, and the static SaveAttachment writes
                // its decoded bytes, which must equal Blob exactly.
                SysFramework.Widgets.SysMessagingPreviewList.TabControls.SysPreviewTabControl.SaveAttachment((Attachment)preview.m_lvAttachments.Items[1].Tag, saved);
                Assert.Equal(TestMails.Blob, File.ReadAllBytes(saved));

                // The RTF file is appended to the list at index 1 and then selected to fill the
                // RTF tab.
                form.OpenFiles(new[] { rtf });
                form.m_lvMails.Items[1].Selected = true;
                Assert.Equal("Hello bold world", preview.m_rtbRtf.Text.Trim());
                form.Close();
            });
        }

        [Fact]
        public void AnotherMailIsShownWhileTheFocusIsInsideThePreview()
        {
            string dir = TestMails.NewFolder();
            string path = TestMails.Report(dir);
            string rtf = TestMails.RichText(dir);
            Ui.Run(() =>
            {
                var form = new EMLViewerProMainForm(path);
                form.Show();
                form.OpenFiles(new[] { rtf });
                form.m_lvMails.Items[0].Selected = true;
                var preview = form.m_previewTabControl;
                // Focus is put inside the preview body before the selection changes, the case this
                // test covers.
                Assert.True(preview.m_rtbNormalBody.Focus());
                form.m_lvMails.Items[1].Selected = true;
                // The tab control must stay visible and take the new mail even though focus was
                // inside it.
                Assert.True(preview.m_tabControl.Visible);
                Assert.Contains("Subject: Rich text", preview.m_txtNormalHeader.Text);
                Assert.Equal("Hello bold world", preview.m_rtbRtf.Text.Trim());
                // The mail list can still take focus afterwards.
                Assert.True(form.m_lvMails.Focus());
                form.Close();
            });
        }

        [Fact]
        public void AViewWhoseFlagIsOffIsNotShown()
        {
            string path = TestMails.Report(TestMails.NewFolder());
            Ui.Run(() =>
            {
                // The view flags are set in the initializer, before Show builds the tabs, so the
                // Hex and RTF tabs are left out and 7 of the 9 remain.
                var form = new EMLViewerProMainForm(path) { HexView = false, RTFView = false };
                form.Show();
                Application.DoEvents();
                var tabs = form.m_previewTabControl.m_tabControl.TabPages.Cast<TabPage>().Select(t => t.Text).ToArray();
                Assert.Equal(7, tabs.Length);
                Assert.DoesNotContain("Hex", tabs);
                form.Close();
            });
        }

        [Fact]
        public void AnEmptyFileAndAFileThatIsNoMailShowTheNoPreviewImage()
        {
            string dir = TestMails.NewFolder();
            string empty = TestMails.Write(dir, "empty.eml", "");
            string binary = Path.Combine(dir, "binary.eml");
            // A file of the 256 byte values 0 to 255 in order.
            File.WriteAllBytes(binary, Enumerable.Range(0, 256).Select(i => (byte)i).ToArray());
            Ui.Run(() =>
            {
                var form = new EMLViewerProMainForm(empty);
                form.Show();
                Application.DoEvents();
                form.OpenFiles(new[] { binary });
                // Both files are listed by file name, since neither has a subject to show.
                Assert.Equal(new[] { "empty.eml", "binary.eml" }, Cells(form.m_lvMails, 1));
                foreach (ListViewItem item in form.m_lvMails.Items)
                {
                    item.Selected = true;
                    // For both files the tab control is hidden and the no-preview picture is shown
                    // with an image set.
                    Assert.True(form.m_previewTabControl.m_picNoPreview.Visible);
                    Assert.False(form.m_previewTabControl.m_tabControl.Visible);
                    Assert.NotNull(form.m_previewTabControl.m_picNoPreview.Image);
                }
                form.Close();
            });
        }

        [Fact]
        public void TheReaderTakesAMultipartMailWithAnEmbeddedMessageAndRefusesAFileThatIsNoMail()
        {
            string dir = TestMails.NewFolder();
            // Any MailID will do here, since the reader only uses it to build the IDs of the
            // attachments.
            var id = new MailID(new FolderID("EML", "0", "1"), "0");
            var forward = new Mail(TestMails.Forward(dir), id);
            Assert.Equal("Shall we meet at noon?", forward.Body.Trim());
            // The message/rfc822 part becomes the single attachment, marked as embedded and typed
            // EmbeddedMsg.
            Attachment embedded = Assert.Single(forward.Attachments);
            Assert.True(embedded.IsEmbeded);
            Assert.Equal(IPMClassType.EmbeddedMsg, embedded.Attachment_ID.m_objItemType);
            var inner = Assert.IsType<Mail>(embedded.EmbeddedMessage);
            Assert.Equal("Menu", inner.Subject);
            Assert.Equal("Soup and bread.", inner.Body.Trim());
            // The embedded attachment's raw bytes can be read again as a standalone mail.
            Assert.Equal("Menu", new Mail(embedded.AsArray, id).Subject);

            var report = new Mail(TestMails.Report(dir), id);
            Assert.Equal("alice@example.com", report.SenderEmailAddress);
            Assert.Equal(TestMails.Html, report.HTMLBody.Trim());
            Assert.Equal(TestMails.Blob, report.Attachments[1].AsArray);
            // The ID of the second attachment in the report is expected to have exactly this
            // unique string, ending in its index 1.
            Assert.Equal("EML_0_1_0_0_1", report.Attachments[1].Attachment_ID.GetUniqueID());

            // Both an empty file and plain text with no header lines make the constructor throw
            // FormatException instead of yielding an empty mail.
            Assert.Throws<FormatException>(() => new Mail(TestMails.Write(dir, "empty.eml", ""), id));
            Assert.Throws<FormatException>(() => new Mail(TestMails.Write(dir, "text.eml", "just some words\r\nand more"), id));
        }
    }
}
