/*
 * Each test writes mails into a fresh folder with TestMails and drives the main form's PDF export
 * on the UI thread through Ui.Run. Only after the form has closed does it read the written file
 * back with PdfPig. Between them, the tests check which mails are exported, that long text stays
 * inside the page and runs over pages, that the free edition stops at its export limit and tells
 * the user, and that the save dialog's Cancel and Save buttons are honoured.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using UglyToad.PdfPig;
using Xunit;

namespace EmlReadeerTest.Tests
{
    public class ExportTests
    {
        /// <summary>
        /// Each page becomes one string of its words joined by single spaces, so line breaks vanish
        /// and an assertion can match text that spans several lines, as the header check below
        /// does.
        /// </summary>
        private static string[] PageTexts(string pdf)
        {
            using (PdfDocument document = PdfDocument.Open(pdf))
            {
                return document.GetPages().Select(p => string.Join(" ", p.GetWords().Select(w => w.Text))).ToArray();
            }
        }

        [Fact]
        public void TheSelectedMailsAreExportedWithTheirHeadersAndBodies()
        {
            string dir = TestMails.NewFolder();
            string first = TestMails.Report(dir, "First report", "the first body");
            string second = TestMails.Report(dir, "Second report", "the second body");
            string other = TestMails.Forward(dir);
            string pdf = Path.Combine(dir, "mails.pdf");
            Ui.Run(() =>
            {
                var form = new EMLViewerProMainForm();
                form.Show();
                // The test relies on the list following the opening order, so items 0 and 2 are
                // the two reports and the mail in the middle stays unselected.
                form.OpenFiles(new[] { first, other, second });
                form.m_lvMails.Items[0].Selected = true;
                form.m_lvMails.Items[2].Selected = true;
                form.ExportAsPDFFile(pdf);
                form.Close();
            });
            string[] pages = PageTexts(pdf);
            // There is one page per selected mail, in list order, and the header lines run
            // together because PageTexts joins words across lines.
            Assert.Equal(2, pages.Length);
            Assert.Contains("From: Alice Example <alice@example.com> To: \"Bob\" <bob@example.com> Date:", pages[0]);
            Assert.Contains("Subject: First report the first body", pages[0]);
            Assert.Contains("Subject: Second report the second body", pages[1]);
            Assert.DoesNotContain("Lunch plans", string.Join(" ", pages));
        }

        [Fact]
        public void ALongBodyIsWrappedWithinThePageAndRunsOverPages()
        {
            string dir = TestMails.NewFolder();
            // The words word1 to word3000 are all distinct, so loss or reordering shows up. The
            // 300-x line between the halves has no space to break at, so it can only fit by being
            // split inside the run.
            string[] words = Enumerable.Range(1, 3000).Select(i => "word" + i).ToArray();
            string body = string.Join(" ", words.Take(1500)) + "\r\n" + new string('x', 300) + "\r\n" + string.Join(" ", words.Skip(1500));
            string path = TestMails.Report(dir, "Long", body);
            string pdf = Path.Combine(dir, "long.pdf");
            Ui.Run(() =>
            {
                var form = new EMLViewerProMainForm(path);
                form.Show();
                // Lets the message loop process what showing the form queued before the export
                // starts.
                Application.DoEvents();
                form.ExportAsPDFFile(pdf);
                form.Close();
            });
            using (PdfDocument document = PdfDocument.Open(pdf))
            {
                Assert.True(document.NumberOfPages > 2);
                var letters = document.GetPages().SelectMany(p => p.Letters.Select(l => new { Letter = l, Page = p })).ToArray();
                // Each glyph's right edge must stay at least 49 points from the page's right edge
                // and its bottom at least 49 points above the page's bottom, since PDF coordinates
                // start at the bottom left. This keeps wrapped text out of the margin and on the
                // page.
                Assert.All(letters, l => Assert.InRange(l.Letter.BoundingBox.Right, 0, l.Page.Width - 49));
                Assert.All(letters, l => Assert.InRange(l.Letter.BoundingBox.Bottom, 49, l.Page.Height));
                string text = string.Join(" ", document.GetPages().SelectMany(p => p.GetWords()).Select(w => w.Text));
                // Words made only of x are the pieces of the long run. Their letters must total
                // exactly 300, so splitting the run loses or repeats none.
                string xs = string.Concat(document.GetPages().SelectMany(p => p.GetWords()).Select(w => w.Text).Where(w => w.Trim('x').Length == 0));
                Assert.Equal(300, xs.Length);
                // The first half must follow the subject directly and the second half must end the
                // document, so wrapping and page breaks keep the word order.
                Assert.Contains("Subject: Long " + string.Join(" ", words.Take(1500)), text);
                Assert.EndsWith(string.Join(" ", words.Skip(1500)), text);
            }
        }

        [Fact]
        public void TheFreeEditionExportsAtMostExportCountMailsAndTellsTheUser()
        {
            string dir = TestMails.NewFolder();
            // The format "00" gives Mail 01 to Mail 26, so no subject is the start of another and
            // Mail 26 can be looked for on its own.
            string[] paths = Enumerable.Range(1, 26).Select(i => TestMails.Report(dir, "Mail " + i.ToString("00"))).ToArray();
            string pdf = Path.Combine(dir, "mails.pdf");
            string told = null;
            Ui.Run(() =>
            {
                var form = new EMLViewerProMainForm();
                form.Show();
                form.OpenFiles(paths);
                // The handler is queued before the export because ExportAsPDFFile blocks while the
                // message box is open. The handler reads the box's text and closes it with OK.
                Ui.AnswerNextDialog(form, dialog =>
                {
                    // Mono's message box draws its text itself and keeps it in this field.
                    told = (string)dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
                    dialog.DialogResult = DialogResult.OK;
                });
                form.ExportAsPDFFile(pdf);
                form.Close();
            });
            // Of 26 opened mails only 25 are exported, since the licence stub always refuses and
            // the program runs as the free edition. Page 24 holds mail 25, and mail 26 appears
            // nowhere.
            Assert.Contains("25 of 26 mails were exported", told);
            string[] pages = PageTexts(pdf);
            Assert.Equal(25, pages.Length);
            Assert.Contains("Subject: Mail 25", pages[24]);
            Assert.DoesNotContain("Mail 26", string.Join(" ", pages));
        }

        [Fact]
        public void CancellingTheFileDialogWritesNothingAndSavingWritesTheNamedFile()
        {
            string dir = TestMails.NewFolder();
            string path = TestMails.Report(dir);
            string pdf = Path.Combine(dir, "mails.pdf");
            int asked = 0;
            Ui.Run(() =>
            {
                var form = new EMLViewerProMainForm(path);
                form.Show();
                Application.DoEvents();
                // Two rounds run on one form, first cancelling the save dialog and then confirming
                // it. In each round a handler is queued before the button click opens the modal
                // dialog.
                foreach (string button in new[] { "Cancel", "Save" })
                {
                    Ui.AnswerNextDialog(form, dialog =>
                    {
                        asked++;
                        // The file-name box is the control of exactly the ComboBox type, which
                        // skips derived combo boxes, whose text is still empty. The path is typed
                        // there before the named button is clicked.
                        dialog.Controls.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.Text == "").Text = pdf;
                        dialog.Controls.OfType<Button>().First(b => b.Text == button).PerformClick();
                    });
                    form.m_btnExportAsPDF.PerformClick();
                    if (button == "Cancel")
                    {
                        // After Cancel, no PDF may exist yet in the folder.
                        Assert.Empty(Directory.GetFiles(dir, "*.pdf"));
                    }
                }
                form.Close();
            });
            // asked counts the dialogs that were shown, so both clicks must have opened one, and
            // the file saved in the second round must hold the mail.
            Assert.Equal(2, asked);
            Assert.Contains("Subject: Quarterly report", PageTexts(pdf)[0]);
        }
    }
}
