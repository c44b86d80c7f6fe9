/*
 * Tests the form's index and search of mails and attachments against one set of folders that all
 * tests share. IndexedFolder writes the mails, opens their folders in the main form on the UI
 * thread and waits until every folder is indexed. xUnit creates it once for all IndexTests and
 * disposes it after the last one, which closes the form. Each test builds SearchParams through
 * Params, runs the form's search through Found and compares the returned IDs. These IDs join the
 * folder ID with the mail's index and, for an attachment, the attachment's index. One test drives
 * IndexClass directly on a fresh directory instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using PrinoVex.ISearch;
using SysMessagingItems;
using TORTEZA.SysMessagingItems;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;
using Xunit;

namespace EmlReadeerTest.Tests
{
    /// <summary>
    /// A window that has opened a folder of three mails (one with a .txt, one with a .pdf
    /// attachment), a copy of one of them, and a folder whose sub-folders of two mails each are
    /// indexed one after another: mails from Carol Example (even) and Carol Smith (odd), each
    /// with a notes.txt and an attached message "Menu" that hold words of their own.
    /// </summary>
    public sealed class IndexedFolder : IDisposable
    {
        /// <summary>
        /// The same-name tree holds two mails per sub-folder, so 24 sub-folders. With 48 mails, i /
        /// 26 is at most 1.
        /// </summary>
        public const int SameNameCount = 48;
        public EMLViewerProMainForm Form;
        /// <summary>
        /// FolderID belongs to tree node 0 and CopyFolderID to node 1. SameNameFolderIDs holds one
        /// ID per child of node 2.
        /// </summary>
        public string FolderID;
        public string CopyFolderID;
        public string[] SameNameFolderIDs;

        public IndexedFolder()
        {
            string dir = TestMails.NewFolder();
            // a.eml is mail 0 with a text attachment, b.eml is mail 1 with a one-page PDF, and
            // c.eml is mail 2 with none. The IDs the tests expect follow this order.
            Mail(dir, "a.eml", "Harvest festival", "see the notes", "notes.txt", "text/plain", System.Text.Encoding.UTF8.GetBytes("bring zucchini"));
            Mail(dir, "b.eml", "Budget review", "the figures", "stars.pdf", "application/pdf", Pdf("quasar telescope"));
            Mail(dir, "c.eml", "Weekly summary", "nothing new", null, null, null);
            string copy = TestMails.NewFolder();
            // The copy puts the same file under a second folder ID, for the duplicate test.
            File.Copy(Path.Combine(dir, "b.eml"), Path.Combine(copy, "b.eml"));
            string same = TestMails.NewFolder();
            for (int i = 0; i < SameNameCount; i++)
            {
                // i / 2 puts mails 2k and 2k+1 into sub-folder fk, for example m4 and m5 into f2,
                // so the name notes.txt and the attached message repeat in every sub-folder.
                string sub = Path.Combine(same, "f" + i / 2);
                Directory.CreateDirectory(sub);
                // Even and odd i get two senders who share a first name. Each mail carries its own
                // plum word in notes.txt and its own pear word in the attached message, all under
                // one fixed date.
                TestMails.Write(sub, "m" + i + ".eml", "From: " + (i % 2 == 0 ? "Carol Example <carol@example.com>" : "Carol Smith <smith@example.com>") +
                    "\r\nSubject: s" + i + "\r\nDate: Tue, 03 Mar 2026 10:00:00 +0000\r\nMIME-Version: 1.0\r\nContent-Type: multipart/mixed; boundary=\"m\"\r\n\r\n" +
                    "--m\r\nContent-Type: text/plain\r\n\r\nbody\r\n--m\r\nContent-Type: text/plain\r\nContent-Disposition: attachment; filename=\"notes.txt\"\r\n\r\n" + Word("plum", i) +
                    "\r\n--m\r\nContent-Type: message/rfc822\r\n\r\nFrom: erin@example.com\r\nSubject: Menu\r\n\r\nsoup " + Word("pear", i) + "\r\n--m--\r\n");
            }
            // Folders are opened in this order so that tree nodes 0, 1 and 2 are the original, the
            // copy and the same-name root. The IDs are read from the nodes' Folder tags.
            Ui.Run(() =>
            {
                Form = new EMLViewerProMainForm();
                Form.Show();
                Form.OpenFolder(dir);
                Form.OpenFolder(copy);
                Form.OpenFolder(same);
                FolderID = ((Folder)Form.m_treeFolders.Nodes[0].Tag).m_objFolderID.GetUniqueFolderID();
                CopyFolderID = ((Folder)Form.m_treeFolders.Nodes[1].Tag).m_objFolderID.GetUniqueFolderID();
                SameNameFolderIDs = Form.m_treeFolders.Nodes[2].Nodes.Cast<TreeNode>().Select(n => ((Folder)n.Tag).m_objFolderID.GetUniqueFolderID()).ToArray();
            });
            // Blocks until every opened folder reports its index done, so no test searches a
            // partial index.
            Ui.WaitFor(() => Form.IsFolderIndexed(FolderID) && Form.IsFolderIndexed(CopyFolderID) && SameNameFolderIDs.All(Form.IsFolderIndexed));
        }

        /// <summary>A word of the i-th mail of the same-name folder: plumaax, plumabx, ...</summary>
        public static string Word(string prefix, int i)
        {
            // i = 0 gives plumaax, and i = 27 adds 1 to both letters for plumbbx. Every i below
            // 676 gets its own word.
            return prefix + (char)('a' + i / 26) + (char)('a' + i % 26) + "x";
        }

        private static byte[] Pdf(string text)
        {
            // One A4 page carries the text in standard Helvetica, so the word can only be found if
            // text is taken from the PDF.
            var builder = new PdfDocumentBuilder();
            PdfPageBuilder page = builder.AddPage(PageSize.A4);
            page.AddText(text, 12, new PdfPoint(50, 700), builder.AddStandard14Font(Standard14Font.Helvetica));
            return builder.Build();
        }

        private static void Mail(string dir, string name, string subject, string body, string file, string type, byte[] data)
        {
            // The attachment part is base64-encoded and sits before the closing boundary. With no
            // file, the mail has only its text body.
            string attachment = file == null ? "" :
                "--m\r\nContent-Type: " + type + "\r\nContent-Disposition: attachment; filename=\"" + file + "\"\r\nContent-Transfer-Encoding: base64\r\n\r\n" +
                Convert.ToBase64String(data) + "\r\n";
            TestMails.Write(dir, name, "From: Alice <alice@example.com>\r\nTo: bob@example.com\r\nSubject: " + subject +
                "\r\nMIME-Version: 1.0\r\nContent-Type: multipart/mixed; boundary=\"m\"\r\n\r\n--m\r\nContent-Type: text/plain\r\n\r\n" + body + "\r\n" +
                attachment + "--m--\r\n");
        }

        /// <summary>
        /// The search of one text filter as the window passes it.
        /// </summary>
        public SearchParams Params(ISearch.SearchMode mode, bool attachments, string field, string value, params string[] folderIDs)
        {
            // Metatag narrows the search to attachments when asked, and MACHINENAME lists the
            // folders to search, one ID per filter in Operand2. SEARCHQUERY holds the one text
            // filter on field Operand1 for value Operand2.
            var filters = new Dictionary<ISearch.SearchFilterItem, ISearch.Filter[]>
            {
                { ISearch.SearchFilterItem.Metatag, attachments ? new[] { new ISearch.Filter { Operand1 = "attachment" } } : new ISearch.Filter[0] },
                { ISearch.SearchFilterItem.MACHINENAME, folderIDs.Select(f => new ISearch.Filter { Operand2 = f }).ToArray() },
                { ISearch.SearchFilterItem.SEARCHQUERY, new[] { new ISearch.Filter { Operand1 = field, Operand2 = value, Type = ISearch.SearchType.Text } } }
            };
            // A regular-expression search also gets the MAIL item type under SENDERSEARCHQUERY and
            // the folder IDs again under RECIEVERSEARCHQUERY.
            if (mode == ISearch.SearchMode.REGULAREXPRESSION)
            {
                filters[ISearch.SearchFilterItem.SENDERSEARCHQUERY] = new[] { new ISearch.Filter { Operand2 = MessagingItemType.MAIL.ToString() } };
                filters[ISearch.SearchFilterItem.RECIEVERSEARCHQUERY] = folderIDs.Select(f => new ISearch.Filter { Operand2 = f }).ToArray();
            }
            // The form's own index root is used, so searches read what the form indexed.
            return new SearchParams { IndexPath = Form.m_strIndexRootFolder, DicFilterObj = filters, objSearchMode = mode };
        }

        public string[] Found(SearchParams p)
        {
            ISearch.Result[] results = Form.m_objEMLSearch.Search(p);
            // A null result becomes an empty array. An attachment hit carries an AttachmentID,
            // every other hit is cast to MailID, and both give their unique ID strings.
            return results == null ? new string[0] : results.Select(r => r.ItemID is AttachmentID ? ((AttachmentID)r.ItemID).GetUniqueID() : ((MailID)r.ItemID).GetUniqueID()).ToArray();
        }

        public void Dispose()
        {
            // Closes the form on the UI thread, as Ui.Run is used for all other form work.
            Ui.Run(() => Form.Close());
        }
    }

    public class IndexTests : IClassFixture<IndexedFolder>
    {
        private readonly IndexedFolder m_folder;

        public IndexTests(IndexedFolder folder)
        {
            m_folder = folder;
        }

        [Fact]
        public void AFolderOpenedFromTheWindowIsIndexedAndItsAttachmentsKeepTheirBytes()
        {
            string index = Path.Combine(m_folder.Form.m_strIndexRootFolder, m_folder.FolderID);
            // Each folder gets a Mail index and an Attachment index, and a segments_ file in each
            // shows a commit was written.
            Assert.NotEmpty(Directory.GetFiles(Path.Combine(index, "Mail"), "segments_*"));
            Assert.NotEmpty(Directory.GetFiles(Path.Combine(index, "Attachment"), "segments_*"));
            // Item 0 of the folder is a.eml. Its text attachment must decode from base64 to
            // exactly the bytes written.
            var mail = (Mail)m_folder.Form.m_dictFolderItems[m_folder.FolderID][0].Tag;
            Assert.Equal("bring zucchini", System.Text.Encoding.UTF8.GetString(mail.Attachments[0].AsArray));
        }

        [Fact]
        public void ExactMatchFindsTheOneMailWithAWordOfItsSubject()
        {
            // Lower-case budget must find the subject Budget review, so case does not matter. Only
            // mail 1 has that word.
            Assert.Equal(new[] { m_folder.FolderID + "_1" },
                m_folder.Found(m_folder.Params(ISearch.SearchMode.EXACTMATCH, false, "Subject", "budget", m_folder.FolderID)));
        }

        [Fact]
        public void AWordOnlyInAnAttachmentIsFoundByAnAttachmentSearch()
        {
            // The word exists only in a.eml's notes.txt. A body search finds nothing, while an
            // attachment search finds attachment 0 of mail 0, and the PDF's text is found as
            // attachment 0 of mail 1.
            Assert.Empty(m_folder.Found(m_folder.Params(ISearch.SearchMode.EXACTMATCH, false, "Body", "zucchini", m_folder.FolderID)));
            Assert.Equal(new[] { m_folder.FolderID + "_0_0" },
                m_folder.Found(m_folder.Params(ISearch.SearchMode.EXACTMATCH, true, "AttachmentContent", "zucchini", m_folder.FolderID)));
            Assert.Equal(new[] { m_folder.FolderID + "_1_0" },
                m_folder.Found(m_folder.Params(ISearch.SearchMode.EXACTMATCH, true, "AttachmentContent", "quasar", m_folder.FolderID)));
        }

        [Fact]
        public void RegularExpressionFindsTheMailsWhoseWordsMatchAPattern()
        {
            // The pattern is matched against each indexed term, so ^ anchors at a word's start:
            // harvest in mail 0 and weekly in mail 2 match. Both lists are sorted before
            // comparing.
            Assert.Equal(new[] { m_folder.FolderID + "_0", m_folder.FolderID + "_2" },
                m_folder.Found(m_folder.Params(ISearch.SearchMode.REGULAREXPRESSION, false, "Subject", "^(harv|week)", m_folder.FolderID)).OrderBy(i => i));
        }

        [Fact]
        public void ASearchOfSeveralFoldersSkipsOneWhoseIndexCannotBeOpened()
        {
            // A made-up folder ID gets a Mail directory without any index files. The search must
            // skip it and still return the hit from the real folder. The directory stays in the
            // shared index root under an ID no other test searches.
            Directory.CreateDirectory(Path.Combine(m_folder.Form.m_strIndexRootFolder, "EML_0_99_0", "Mail"));
            Assert.Equal(new[] { m_folder.FolderID + "_1" },
                m_folder.Found(m_folder.Params(ISearch.SearchMode.EXACTMATCH, false, "Subject", "budget", "EML_0_99_0", m_folder.FolderID)));
        }

        [Fact]
        public void RemoveDuplicateResultsKeepsOneOfTwoCopiesOfAMail()
        {
            SearchParams p = m_folder.Params(ISearch.SearchMode.EXACTMATCH, false, "Subject", "budget", m_folder.FolderID, m_folder.CopyFolderID);
            // Searching the original and its copy finds b.eml twice, and RemoveDuplicateResults
            // must fold the two hits into one.
            Assert.Equal(2, m_folder.Found(p).Length);
            p.RemoveDuplicateResults = true;
            Assert.Single(m_folder.Found(p));
        }

        [Fact]
        public void StopSearchEndsASearchInProgress()
        {
            SearchParams p = m_folder.Params(ISearch.SearchMode.EXACTMATCH, false, "Subject", "budget", m_folder.FolderID);
            // A first search checks that this query returns a result at all, so a null result
            // later means the search was stopped.
            Assert.NotNull(m_folder.Form.m_objEMLSearch.Search(p));
            // The worker repeats the search until one returns null. It is a background thread, so
            // a search that never stops cannot keep the process alive.
            var search = new Thread(() =>
            {
                while (m_folder.Form.m_objEMLSearch.Search(p) != null)
                {
                }
            });
            search.IsBackground = true;
            search.Start();
            // StopSearch is called over and over for up to 30 seconds, so a call that lands
            // between two searches does not end the test. The worker must then finish within one
            // second.
            DateTime end = DateTime.Now.AddSeconds(30);
            while (search.IsAlive && DateTime.Now < end)
            {
                m_folder.Form.m_objEMLSearch.StopSearch();
            }
            Assert.True(search.Join(1000), "the search did not stop");
        }

        [Fact]
        public void AKeywordWithASlashFindsTheMailsOfItsWords()
        {
            // The slash separates budget and review, both words of mail 1's subject, and only that
            // mail may be found.
            Assert.Equal(new[] { m_folder.FolderID + "_1" },
                m_folder.Found(m_folder.Params(ISearch.SearchMode.EXACTMATCH, false, "Subject", "budget/review", m_folder.FolderID)));
        }

        [Fact]
        public void AttachmentsOfOneNameInManyMailsAreEachIndexedWithTheirOwnText()
        {
            foreach (string prefix in new[] { "plum", "pear" })
            {
                // For each of the 48 words, one attachment search runs across all 24 sub-folders.
                // Plum words sit in notes.txt and pear words in the attached message. Each search
                // must find exactly one hit and all 48 hits must differ, so same-named attachments
                // of different mails are neither merged nor overwritten.
                string[][] found = Enumerable.Range(0, IndexedFolder.SameNameCount).Select(i =>
                    m_folder.Found(m_folder.Params(ISearch.SearchMode.EXACTMATCH, true, "AttachmentContent", IndexedFolder.Word(prefix, i), m_folder.SameNameFolderIDs))).ToArray();
                Assert.All(found, f => Assert.Single(f));
                Assert.Equal(IndexedFolder.SameNameCount, found.Select(f => f[0]).Distinct().Count());
            }
        }

        [Fact]
        public void ASecondWriterOnAnOpenIndexLeavesTheFirstWritersDocuments()
        {
            string path = Path.Combine(TestMails.NewFolder(), "Mail");
            int mails, attachments;
            // The setup writer creates the index and closes it, so a committed index exists before
            // both writers open it.
            var setup = new PrinoVex.ISearch.EMLSearch.IndexClass();
            setup.CreateIndex(path, "setup");
            setup.CloseIndex("setup", out mails, out attachments);
            var first = new PrinoVex.ISearch.EMLSearch.IndexClass();
            var second = new PrinoVex.ISearch.EMLSearch.IndexClass();
            // Two IndexClass objects open writers on one path under different keys, and the first
            // commits and closes before the second does.
            first.CreateIndex(path, "first");
            second.CreateIndex(path, "second");
            first.IndexDocument(null, new System.Collections.Hashtable { { "Subject", "kept" } }, null, null, PrinoVex.ISearch.EMLSearch.IndexClass.IndexFileType.Eml, "", "", "first");
            second.IndexDocument(null, new System.Collections.Hashtable { { "Subject", "other" } }, null, null, PrinoVex.ISearch.EMLSearch.IndexClass.IndexFileType.Eml, "", "", "second");
            first.CommitIndex("first");
            first.CloseIndex("first", out mails, out attachments);
            second.CommitIndex("second");
            second.CloseIndex("second", out mails, out attachments);
            // The second writer's commit must leave the first's document in place, so kept is
            // still in exactly one document.
            using (var reader = Lucene.Net.Index.DirectoryReader.Open(Lucene.Net.Store.FSDirectory.Open(path)))
            {
                Assert.Equal(1, reader.DocFreq(new Lucene.Net.Index.Term("Subject", "kept")));
            }
        }

        [Fact]
        public void AnExactSearchOfASenderAndADateOnlyKeepsToTheSender()
        {
            SearchParams p = m_folder.Params(ISearch.SearchMode.EXACTMATCH, false, "Subject", "s", m_folder.SameNameFolderIDs);
            // The text query is replaced by a date range wide enough for every mail and by a
            // sender address filter. Only the odd mails have that address, so 48 / 2 = 24 are
            // found.
            p.DicFilterObj[ISearch.SearchFilterItem.SEARCHQUERY] = new[] { new ISearch.Filter { Operand1 = "Date", Operand2 = "2000-01-01", Operand3 = "2100-01-01", Type = ISearch.SearchType.Date } };
            p.DicFilterObj[ISearch.SearchFilterItem.SENDERSEARCHQUERY] = new[] { new ISearch.Filter { Operand1 = "SenderEmailAddress", Operand2 = "smith@example.com" } };
            Assert.Equal(IndexedFolder.SameNameCount / 2, m_folder.Found(p).Length);
        }

        [Fact]
        public void AnExactSearchOfASendersFullNameFindsOnlyThatSender()
        {
            SearchParams p = m_folder.Params(ISearch.SearchMode.EXACTMATCH, false, "Subject", "s", m_folder.SameNameFolderIDs);
            // Both senders share a first name, so a full-name match must keep to the odd mails'
            // sender, giving 24 of 48.
            p.DicFilterObj[ISearch.SearchFilterItem.SENDERSEARCHQUERY] = new[] { new ISearch.Filter { Operand1 = "SenderName", Operand2 = "Carol Smith" } };
            Assert.Equal(IndexedFolder.SameNameCount / 2, m_folder.Found(p).Length);
        }

        [Fact]
        public void ASearchWithAnEmptyIndexPathReturnsNull()
        {
            SearchParams p = m_folder.Params(ISearch.SearchMode.EXACTMATCH, false, "Subject", "budget", m_folder.FolderID);
            // With an empty index path, the search returns null rather than an empty array.
            p.IndexPath = "";
            Assert.Null(m_folder.Form.m_objEMLSearch.Search(p));
        }
    }
}
