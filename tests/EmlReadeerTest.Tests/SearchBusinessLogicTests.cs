/*
 * Tests the search business logic without a window: each test creates a BusinessLogic, wires its
 * events to fake engine answers, starts a search and waits on a ManualResetEvent until a result
 * table reports an update. Search builds the query the way a general keyword search is started.
 * Answer plays the engine by returning one result per mail, turning IDs back into mails and
 * collecting the tables it creates. Mails writes the test mails to a fresh folder. Several tests
 * assign static MessageClass fields (icon map, saved-results file, destination path) before they
 * build the logic that reads them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using PrinoVex.ISearch;
using SysMessagingItems;
using SelriVel.Tools.SearchUI;
using SelriVel.Tools.SearchUI.ProcessResultItem;
using TORTEZA.SysMessagingItems;
using Xunit;

namespace EmlReadeerTest.Tests
{
    public class SearchBusinessLogicTests
    {
        private static readonly FolderID s_folder = new FolderID("r", "m", "f");

        /// <summary>
        /// A general search for the keyword in one folder, as the panel starts it.
        /// </summary>
        private static void Search(BusinessLogic p_objLogic, string p_strKeyword)
        {
            // The keyword goes in as the global filter; the folder is added as a separate folder
            // filter on the same builder.
            var query = new QueryBuilderClass { m_globalFilter = p_strKeyword };
            query.AddFolderAndReaderFiltersToFiltersList(new List<object> { s_folder });
            p_objLogic.StartSearch(new SearchUserControl.StartSearchParams { objQueryBuilders = new ArrayList { query }, searchType = SearchUserControl.SearchType.General, objSearchMode = ISearch.SearchMode.General });
        }

        /// <summary>
        /// Answers the item searches with one result per mail given (attachment searches with none;
        /// the first word of a subject is its MD5, so "M1 copy" duplicates "M1") and returns the
        /// mail tables that fill, each once its rows are in.
        /// </summary>
        private static List<ProcessResultItem> Answer(BusinessLogic p_objLogic, Dictionary<string, Mail> p_dicMails, ManualResetEvent p_objFilled)
        {
            var tables = new List<ProcessResultItem>();
            p_objLogic.OnSearchClick += (SearchParams p, out ISearch.Result[] r) =>
            {
                bool l_blnAttachments = p.DicFilterObj[ISearch.SearchFilterItem.ITEM_INCLUDE].Any(f => f.Operand1 == "ATTACHMENT");
                // The MD5 is the subject's first word, so "M105 copy" and "M105" both get MD5
                // "M105" and count as duplicates, while "First" and "Second" stay distinct.
                r = l_blnAttachments ? new ISearch.Result[0] : p_dicMails.Keys.Select(s => new ISearch.Result { ItemID = new MailID(s_folder, s), MD5 = s.Split(' ')[0] }).ToArray();
            };
            // The generic ID is the subject, which is also the dictionary key, so the lookup finds
            // the mail that was answered.
            p_objLogic.OnGetResultObject += id => p_dicMails[((MailID)id).m_strGenericID];
            p_objLogic.OnDataTableCreated += (table, columns) =>
            {
                // The table is added and subscribed once, even if the created event reports it
                // again.
                if (!tables.Contains(table))
                {
                    tables.Add((ProcessResultItem)table);
                    table.OnDataTableUpdated += (start, end) => p_objFilled.Set();
                }
            };
            return tables;
        }

        /// <summary>
        /// Mails by subject; the subject is also their ID in the folder.
        /// </summary>
        private static Dictionary<string, Mail> Mails(params string[] p_arrSubjects)
        {
            string dir = TestMails.NewFolder();
            // ToDictionary throws on a repeated subject, so every subject passed must be unique.
            return p_arrSubjects.ToDictionary(s => s, s => new Mail(TestMails.Report(dir, s), new MailID(s_folder, s)));
        }

        /// <summary>
        /// A result table whose items have every flag set.
        /// </summary>
        private sealed class FlaggedTable : ClassDataTable
        {
            /// <summary>
            /// Returns true for every property, so every flag column of an inserted row reads as
            /// set.
            /// </summary>
            protected override object tryGetPropertyValue(object p_objectToInsert, string p_propertyName)
            {
                return true;
            }
        }

        [Fact]
        public void AnIconColumnOfASetFlagHoldsThePngIconOnce()
        {
            // The bitmap is saved and loaded once, then saved again into "once": the expected cell
            // holds exactly those bytes, which is one PNG encoding of the icon.
            var png = new MemoryStream();
            new Bitmap(4, 4).Save(png, ImageFormat.Png);
            Image icon = Image.FromStream(png);
            var once = new MemoryStream();
            icon.Save(once, ImageFormat.Png);
            Dictionary<string, Image> icons = MessageClass.m_HeaderColNamesAndTheirImages;
            // The static icon map is swapped for one entry and restored in finally, so other tests
            // see the map they had.
            MessageClass.m_HeaderColNamesAndTheirImages = new Dictionary<string, Image> { { "HasAttachment", icon } };
            try
            {
                var table = new DataTable();
                table.Columns.Add("HasAttachment", typeof(byte[]));
                DataRow row = table.NewRow();
                new FlaggedTable().InsertValuesInDataTableRow(ref row, null, Mails("budget")["budget"]);
                Assert.Equal(once.ToArray(), (byte[])row["HasAttachment"]);
            }
            finally
            {
                MessageClass.m_HeaderColNamesAndTheirImages = icons;
            }
        }

        [Fact]
        public void AKeywordSearchSendsTheKeywordWithTheFolderAndItemType()
        {
            var logic = new BusinessLogic();
            var sent = new List<SearchParams>();
            // Each request is recorded, and a null answer leaves the search with no results.
            logic.OnSearchClick += (SearchParams p, out ISearch.Result[] r) => { sent.Add(p); r = null; };
            Search(logic, "budget");
            SearchParams mails = sent.Single(p => p.DicFilterObj[ISearch.SearchFilterItem.ITEM_INCLUDE][0].Operand1 == "");
            Assert.Equal("budget", mails.DicFilterObj[ISearch.SearchFilterItem.ITEM_INCLUDE][0].Operand2);
            Assert.Equal("MAIL", mails.DicFilterObj[ISearch.SearchFilterItem.ITEM_TYPE][0].Operand2);
            Assert.Equal(s_folder.GetUniqueFolderID(), mails.DicFilterObj[ISearch.SearchFilterItem.FOLDERNAME][0].Operand2);
            Assert.Equal(ISearch.SearchMode.General, mails.objSearchMode);
            Assert.Contains(sent, p => p.DicFilterObj[ISearch.SearchFilterItem.ITEM_INCLUDE][0].Operand1 == "ATTACHMENT");
        }

        [Fact]
        public void FoundResultsFillAMailTableWithOneRowPerResult()
        {
            var logic = new BusinessLogic();
            var mails = Mails("First", "Second");
            var filled = new ManualResetEvent(false);
            List<ProcessResultItem> tables = Answer(logic, mails, filled);
            var rows = new List<object>();
            logic.OnDataTableCreated += (table, columns) => table.OnRowInserted += (position, row) => rows.Add(((MailID)row["ItemID"]).m_strGenericID);
            Search(logic, "quarterly");
            // Fails after 10 seconds if no table reports an update.
            Assert.True(filled.WaitOne(10000));
            Assert.Equal("Mail", tables.Single().TableName);
            Assert.Equal(MessagingItemType.MAIL, tables.Single().ResultItemType);
            Assert.Equal(new[] { "First", "Second" }, rows);
            Assert.Equal(2, tables.Single().TotalItemsFoundCount);
        }

        /// <summary>
        /// More unique mails than one page (100 rows) holds, each found with a copy: once the
        /// duplicates are removed, the next page goes on with the next unique mails.
        /// </summary>
        [Fact]
        public void WithDuplicatesRemovedTheNextPageHoldsTheNextUniqueMails()
        {
            var logic = new BusinessLogic();
            // Range(100, 110) yields 100 to 209, so there are 220 mails: 110 unique subjects M100
            // to M209, each with a copy.
            var mails = Mails(Enumerable.Range(100, 110).SelectMany(i => new[] { "M" + i, "M" + i + " copy" }).ToArray());
            var filled = new ManualResetEvent(false);
            ProcessResultItem table = null;
            Answer(logic, mails, filled);
            // Keeps the table that was created; Answer has already subscribed, so "filled" still
            // signals.
            logic.OnDataTableCreated += (t, columns) => table = (ProcessResultItem)t;
            Search(logic, "quarterly");
            Assert.True(filled.WaitOne(10000));
            var rows = new List<string>();
            var deduped = new ManualResetEvent(false);
            // Subscribed only after the first fill, so only rows inserted by the duplicate removal
            // and the following update are counted.
            table.OnRowInserted += (position, row) => rows.Add(((MailID)row["ItemID"]).m_strGenericID);
            // The end of duplicate removal is taken from OnHideProcessing.
            table.OnHideProcessing += name => deduped.Set();
            table.RemoveDuplicates();
            Assert.True(deduped.WaitOne(10000));
            // Asks for the update to reach the end; across both steps the rows must be exactly the
            // 110 unique subjects in order, with no copy.
            table.UpdateDataTable(new DataTableWithPaging.DataTableUpdateEventArgs(DataTableWithPaging.UpdatePosition.End, DataTableWithPaging.UpdateType.VeryLargeChange));
            Assert.Equal(Enumerable.Range(100, 110).Select(i => "M" + i), rows);
        }

        [Fact]
        public void SavedResultsComeBackUnderTheirName()
        {
            // A fresh saved-results file, so the reopened logic lists only the name saved here.
            MessageClass.m_SavedResultsFileName = Path.Combine(TestMails.NewFolder(), "saved.bin");
            var logic = new BusinessLogic();
            var mails = Mails("First", "Second");
            var filled = new ManualResetEvent(false);
            Answer(logic, mails, filled);
            Search(logic, "quarterly");
            Assert.True(filled.WaitOne(10000));
            Assert.True(logic.SaveSearchResult("quarter", "a note"));

            var reopened = new BusinessLogic();
            Assert.Equal(new[] { "quarter" }, reopened.getSavedResultsNameList());
            string keyword = null;
            // The loaded query hands back the keyword of the search that was saved.
            reopened.OnLoadFilters += (name, query) => keyword = query.m_globalFilter;
            // The event is still set from the first search, so it is reset before the reopened
            // search is awaited.
            filled.Reset();
            List<ProcessResultItem> tables = Answer(reopened, mails, filled);
            Assert.True(reopened.OpenSearchResult("quarter"));
            Assert.Equal("quarterly", keyword);
            Assert.True(filled.WaitOne(10000));
            // The reopened table holds the saved results in their original order.
            Assert.Equal(new[] { "First", "Second" }, tables.Single().m_ResultArray.Select(r => ((MailID)r.ItemID).m_strGenericID));
        }

        [Fact]
        public void TheOfficeCleanupEndsOnlyTheProcessesThatThisProgramStarted()
        {
            // /bin/sleep is copied under the name EXCEL, so /proc/<id>/comm reads EXCEL once it
            // runs; this one is a direct child of the test process.
            string excel = Path.Combine(TestMails.NewFolder(), "EXCEL");
            File.Copy("/bin/sleep", excel);
            Process own = Process.Start(new ProcessStartInfo(excel, "60") { UseShellExecute = false });
            // The second, started through a shell that exits at once, stands for one the user opened.
            var shell = new ProcessStartInfo("/bin/sh", "-c \"'" + excel + "' 60 >/dev/null 2>&1 & echo $!\"") { UseShellExecute = false, RedirectStandardOutput = true };
            int users;
            using (Process sh = Process.Start(shell))
            {
                users = int.Parse(sh.StandardOutput.ReadLine());
                sh.WaitForExit();
            }
            try
            {
                foreach (int id in new[] { own.Id, users })
                {
                    // Waits at most 100 × 50 ms = 5 s per process until its comm reads EXCEL, so
                    // both have exec'd before the cleanup runs.
                    for (int i = 0; i < 100 && File.ReadAllText("/proc/" + id + "/comm").Trim() != "EXCEL"; i++)
                    {
                        Thread.Sleep(50);
                    }
                }
                new BusinessLogic().KillAllRelatedSubProcesses();
                // The process the test started must be ended within 5 seconds.
                Assert.True(own.WaitForExit(5000));
                Thread.Sleep(500);
                // In /proc stat the state letter follows ") "; R or S means the other sleeper
                // still runs, while a missing file gives "" and fails the match.
                string stat = File.Exists("/proc/" + users + "/stat") ? File.ReadAllText("/proc/" + users + "/stat") : "";
                Assert.Matches(@"\) [RS] ", stat);
            }
            finally
            {
                if (!own.HasExited)
                {
                    own.Kill();
                }
                // GetProcessById throws ArgumentException when no process has that ID, which is
                // ignored here.
                try { Process.GetProcessById(users).Kill(); } catch (ArgumentException) { }
            }
        }

        [Fact]
        public void DeletingAMailFileKeepsOneUnderTheDestinationFolder()
        {
            // The mail file sits in a subfolder of the destination path, and it must still exist
            // after DeleteFile.
            MessageClass.str_DestinationPath = TestMails.NewFolder();
            string dir = Path.Combine(MessageClass.str_DestinationPath, "case");
            Directory.CreateDirectory(dir);
            string mail = TestMails.Report(dir);
            new BusinessLogic().DeleteFile(mail);
            Assert.True(File.Exists(mail));
        }
    }
}
