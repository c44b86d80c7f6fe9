/*
 * Tests the search panel as it appears on a shown form, on a UI thread set up by Ui.Run. Host
 * builds the mails (with their attachments), hosts the panel with all toolbar buttons shown,
 * answers its searches from those items, records every search request and turns IDs back into
 * items. Tests type into named controls, raise protected input handlers through reflection, answer
 * modal dialogs ahead of the clicks that open them, and poll with Ui.WaitFor until the result tabs
 * show the expected row counts. Advanced builds the advanced-search tab with its field and
 * template lists set through reflection, so query generation can be tested row by row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Windows.Forms;
using PrinoVex.ISearch;
using SelriVel.Tools.SearchUI;
using SelriVel.Tools.SearchUI.Classes;
using SelriVel.Tools.SearchUI.UserControls;
using SysMessagingItems;
using SysFramework.Widgets.SysMessagingPreviewList.TabControls;
using TORTEZA.SysMessagingItems;
using Xunit;

namespace EmlReadeerTest.Tests
{
    public class SearchPanelTests
    {
        /// <summary>
        /// The search panel on a form, created and answered as the main window does: the engine
        /// finds the mails given (and their attachments), and IDs are turned back into items.
        /// </summary>
        private sealed class Host
        {
            private static readonly FolderID s_folder = new FolderID("r", "m", "f");
            public readonly Form Form = new Form { Width = 1000, Height = 700 };
            public readonly SearchUserControl Panel;
            public readonly List<SearchParams> Searches = new List<SearchParams>();
            /// <summary>
            /// Mails and attachments keyed by their unique IDs; search answers and ID lookups both
            /// go through this map.
            /// </summary>
            private readonly Dictionary<string, object> m_items = new Dictionary<string, object>();

            public Host(params string[] p_arrSubjects)
            {
                string dir = TestMails.NewFolder();
                foreach (string subject in p_arrSubjects)
                {
                    Mail mail = new Mail(TestMails.Report(dir, subject), new MailID(s_folder, subject));
                    m_items[mail.Mail_ID.GetUniqueID()] = mail;
                    // Attachments are found by attachment searches only; the expected counts (two
                    // mails, four attachments) show each report mail carries two.
                    mail.Attachments.ForEach(a => m_items[a.Attachment_ID.GetUniqueID()] = a);
                }
                Panel = new SearchUserControl(new SearchUserControlParams
                {
                    AppStoragePath = TestMails.NewFolder(),
                    DispalyOptions = new SearchUserControlDisplayOptions { btnOpenSearchSavedResult = true, btnSaveSearchResult = true, btnCloseSearchResult = true, btnAutoPreview = true, btnLookFor = true, btnAddKeywords = true, btnRemoveDuplicates = true }
                });
                // The panel asks the host for the folders to search; this one folder is all it
                // gets.
                Panel.OnGetFolderID += (out List<object> ids) => ids = new List<object> { s_folder };
                Panel.OnSearchClick += (SearchParams p, out ISearch.Result[] r) =>
                {
                    // The list is written here and read in SearchesFor under the same lock.
                    lock (Searches) Searches.Add(p);
                    bool attachments = p.DicFilterObj[ISearch.SearchFilterItem.ITEM_INCLUDE].Any(f => f.Operand1 == "ATTACHMENT");
                    // An attachment search gets every attachment and a mail search every mail,
                    // each returned with its own ID type.
                    r = m_items.Values.Where(i => (i is Attachment) == attachments)
                        .Select(i => new ISearch.Result { ItemID = i is Mail ? (object)((Mail)i).Mail_ID : ((Attachment)i).Attachment_ID }).ToArray();
                };
                // The ID's type decides which unique ID is looked up.
                Panel.OnResultRequest += (object id, out object item) => item = m_items[id is MailID ? ((MailID)id).GetUniqueID() : ((AttachmentID)id).GetUniqueID()];
                Panel.Dock = DockStyle.Fill;
                Form.Controls.Add(Panel);
                Form.Show();
            }

            public T Find<T>(string p_strName) where T : Control
            {
                return (T)Panel.Controls.Find(p_strName, true)[0];
            }

            public void Click(string p_strToolStripButton)
            {
                Find<ToolStrip>("toolStripSearch").Items[p_strToolStripButton].PerformClick();
            }

            public void Search(string p_strKeyword)
            {
                Find<TextBox>("txtSearchString").Text = p_strKeyword;
                Find<Button>("btnSearch").PerformClick();
            }

            public SearchParams[] SearchesFor(string p_strKeyword)
            {
                // A request belongs to a keyword when the first ITEM_INCLUDE filter carries it as
                // Operand2.
                lock (Searches) return Searches.Where(p => p.DicFilterObj[ISearch.SearchFilterItem.ITEM_INCLUDE][0].Operand2 == p_strKeyword).ToArray();
            }

            /// <summary>The result tabs, once the mail and attachment lists show their rows.</summary>
            public TabControl WaitForResults(int p_intMails, int p_intAttachments)
            {
                TabControl tabs = Find<TabControl>("CustomTabSearchResult");
                // Polls until the mail and attachment grids hold exactly the counts asked for.
                Ui.WaitFor(() => Rows(tabs, "tabPageMail") == p_intMails && Rows(tabs, "tabPageAttachment") == p_intAttachments);
                return tabs;
            }

            private static int Rows(TabControl p_objTabs, string p_strTab)
            {
                TabPage tab = p_objTabs.TabPages[p_strTab];
                // -1 stands for a missing tab, so a caller can wait for a tab not being there at
                // all.
                return tab == null ? -1 : ((ListViewForResults)tab.Controls[0]).m_treeListView.Rows.Count;
            }
        }

        private static T Find<T>(Form p_form, string p_strName) where T : Control
        {
            return (T)p_form.Controls.Find(p_strName, true)[0];
        }

        [Fact]
        public void AKeywordSearchedWithTheButtonOrEnterGoesToTheHost()
        {
            Ui.Run(() =>
            {
                var host = new Host();
                host.Search("budget");
                Ui.WaitFor(() => host.SearchesFor("budget").Any());
                TextBox box = host.Find<TextBox>("txtSearchString");
                box.Text = "invoice";
                // The protected OnKeyPress is called with '\r' to press Enter in the box.
                typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { new KeyPressEventArgs('\r') });
                Ui.WaitFor(() => host.SearchesFor("invoice").Any());
                Assert.Equal("MAIL", host.SearchesFor("invoice")[0].DicFilterObj[ISearch.SearchFilterItem.ITEM_TYPE][0].Operand2);
                host.Form.Close();
            });
        }

        [Fact]
        public void AnEmptyKeywordSearchesNothingAndSaysSo()
        {
            Ui.Run(() =>
            {
                var host = new Host("Quarterly");
                // A keyword of blanks must show the no-result label without sending a single
                // request.
                host.Search("  ");
                Label noResult = host.Find<Label>("lblNoResult");
                Ui.WaitFor(() => noResult.Visible);
                Assert.Equal("No results found.", noResult.Text);
                Assert.Empty(host.Searches);
                host.Form.Close();
            });
        }

        [Fact]
        public void ResultsFillOneTabPerItemTypeWithTheFoundCount()
        {
            Ui.Run(() =>
            {
                var host = new Host("First", "Second");
                host.Search("quarterly");
                TabControl tabs = host.WaitForResults(2, 4);
                // Tab titles and their found counts are sorted first, so the tab order does not
                // matter.
                Ui.WaitFor(() => tabs.TabPages.Cast<TabPage>().Select(t => t.Text + "|" + t.Controls.Find("lblFoundCount", true)[0].Text).OrderBy(t => t)
                    .SequenceEqual(new[] { "Attachments|Found items: 4", "Mails|Found items: 2" }));
                // The total counts both tabs: 2 mails plus 4 attachments gives 6.
                Ui.WaitFor(() => host.Find<Label>("lblFoundItems").Text == "6");
                host.Form.Close();
            });
        }

        /// <summary>
        /// More mails are found than one page (100 rows) holds: turning the wheel down moves the
        /// page on, and the grid takes the new rows on its own (UI) thread.
        /// </summary>
        [Fact]
        public void ScrollingPastTheFirstPageFillsTheLaterRowsOnTheUIThread()
        {
            Ui.Run(() =>
            {
                // 110 mails "Mail 000" to "Mail 109"; a page holds 100 rows, so both tabs first
                // show 100.
                var host = new Host(Enumerable.Range(0, 110).Select(i => "Mail " + i.ToString("000")).ToArray());
                host.Search("quarterly");
                TabControl tabs = host.WaitForResults(100, 100);
                tabs.SelectedTab = tabs.TabPages["tabPageMail"];
                var grid = ((ListViewForResults)tabs.SelectedTab.Controls[0]).m_treeListView;
                Ui.WaitFor(() => grid.IsHandleCreated);
                var offThread = new List<bool>();
                // Records, for each row whose details are added, whether it came from off the
                // grid's thread.
                grid.OnAddRowDetails += r => { lock (offThread) offThread.Add(grid.InvokeRequired); };
                // A delta of -120 is one wheel notch down.
                typeof(Control).GetMethod("OnMouseWheel", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { new MouseEventArgs(MouseButtons.None, 0, 100, 100, -120) });
                Ui.WaitFor(() => grid.Rows.Any(r => ((MailID)r.Tag).m_strGenericID == "Mail 109"));
                // The end index reaches 110, yet the grid still holds one page of 100 rows, and
                // the ten new rows were all added on the UI thread.
                Ui.WaitFor(() => host.Find<Label>("lblEndIndex").Text == "110");
                Assert.Equal(100, grid.Rows.Count);
                lock (offThread) Assert.Equal(Enumerable.Repeat(false, 10), offThread);
                host.Form.Close();
            });
        }

        [Fact]
        public void AClickedMailIsPreviewedWithItsHitsMarked()
        {
            Ui.Run(() =>
            {
                var host = new Host("First");
                host.Search("quarterly");
                TabControl tabs = host.WaitForResults(1, 2);
                tabs.SelectedTab = tabs.TabPages["tabPageMail"];
                Control grid = ((ListViewForResults)tabs.SelectedTab.Controls[0]).m_treeListView;
                foreach (string press in new[] { "OnMouseDown", "OnMouseUp" })
                {
                    // A press and release at a point one font height plus 12 pixels down, taken as
                    // the first result row.
                    typeof(Control).GetMethod(press, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 100, grid.Font.Height + 12, 0) });
                }
                RichTextBox body = ((SysMailPreviewTabControl)host.Find<SplitContainer>("splitContainer1").Panel2.Controls[0]).m_rtbNormalBody;
                Assert.Equal("the quarterly figures are attached", body.Text.Trim());
                // Characters 4 to 12 are "quarterly" in "the quarterly figures...", which must be
                // bold; "the" must not.
                body.Select(4, 9);
                Assert.True(body.SelectionFont.Bold);
                body.Select(0, 3);
                Assert.False(body.SelectionFont.Bold);
                host.Form.Close();
            });
        }

        [Fact]
        public void SelectAllTicksEveryResultForTheHost()
        {
            Ui.Run(() =>
            {
                var host = new Host("First", "Second");
                host.Search("quarterly");
                TabControl tabs = host.WaitForResults(2, 4);
                Ui.WaitFor(() => host.Panel.checkAllItem.Visible);
                // Ticking the select-all box ticks the rows in both tabs, so the host gets all 6
                // items.
                host.Panel.checkAllItem.Checked = true;
                var grid = ((ListViewForResults)tabs.TabPages["tabPageMail"].Controls[0]).m_treeListView;
                Assert.All(grid.Rows, r => Assert.Equal(CheckState.Checked, ((CG.Controls.Grid.Cells.CheckBoxCell)r.Cells[0]).CheckState));
                Assert.Equal(6, host.Panel.GetSelectedItems().Count);
                host.Form.Close();
            });
        }

        [Fact]
        public void SavedResultsAreNamedListedAndOpenedAgain()
        {
            Ui.Run(() =>
            {
                var host = new Host("First", "Second");
                host.Search("quarterly");
                host.WaitForResults(2, 4);
                // Dialogs are answered before the click that opens them; the inner answer closes
                // the notice shown after saving.
                Ui.AnswerNextDialog(host.Form, dialog =>
                {
                    Ui.AnswerNextDialog(dialog, saved => saved.Close());
                    Find<TextBox>(dialog, "txtName").Text = "quarter";
                    Find<TextBox>(dialog, "txtNote").Text = "two mails";
                    Find<Button>(dialog, "btnOk").PerformClick();
                });
                host.Click("btnSaveSearchResult");
                host.Find<TextBox>("txtSearchString").Text = "";
                ListViewItem[] listed = null;
                Ui.AnswerNextDialog(host.Form, dialog =>
                {
                    listed = Find<ListView>(dialog, "lvSavedResults").Items.Cast<ListViewItem>().ToArray();
                    Find<Button>(dialog, "btnOpen").PerformClick();
                });
                host.Click("btnOpenSavedSearchResults");
                // The saved-results list shows the name with its note in the second column.
                Assert.Equal(new[] { "quarter|two mails" }, listed.Select(i => i.Text + "|" + i.SubItems[1].Text));
                Ui.WaitFor(() => host.Find<TextBox>("txtSearchString").Text == "quarterly");
                host.WaitForResults(2, 4);
                host.Form.Close();
            });
        }

        /// <summary>
        /// Asked whether to save before a new search, the user saves, but the storage folder is
        /// gone: the save fails, so the new search does not start and the results stay.
        /// </summary>
        [Fact]
        public void ResultsWhoseSaveFailsBeforeANewSearchAreKept()
        {
            Ui.Run(() =>
            {
                var host = new Host("First", "Second");
                host.Search("quarterly");
                host.WaitForResults(2, 4);
                // With the storage folder deleted, saving the results must fail.
                Directory.Delete(host.Panel.AppStoragePath, true);
                // Answers the save prompt with Yes, then names the results, then closes the
                // failure notice.
                Ui.AnswerNextDialog(host.Form, prompt =>
                {
                    Ui.AnswerNextDialog(prompt, dialog =>
                    {
                        Ui.AnswerNextDialog(dialog, failed => failed.Close());
                        Find<TextBox>(dialog, "txtName").Text = "quarter";
                        Find<Button>(dialog, "btnOk").PerformClick();
                    });
                    prompt.DialogResult = DialogResult.Yes;
                });
                host.Search("budget");
                // Waits up to 3 seconds for a "budget" search that must not be sent.
                DateTime end = DateTime.Now.AddSeconds(3);
                Ui.WaitFor(() => host.SearchesFor("budget").Any() || DateTime.Now > end);
                Assert.Empty(host.SearchesFor("budget"));
                host.WaitForResults(2, 4);
                host.Form.Close();
            });
        }

        [Fact]
        public void TheLookForSettingDecidesWhichItemTypesAreSearched()
        {
            Ui.Run(() =>
            {
                var host = new Host();
                Ui.AnswerNextDialog(host.Form, dialog =>
                {
                    Ui.AnswerNextDialog(dialog, saved => saved.Close());
                    // With attachments unticked in the look-for settings, only the mail search
                    // (Operand1 "") is sent.
                    Find<CheckBox>(dialog, "chkATTACHMENT").Checked = false;
                    Find<Button>(dialog, "btnSave").PerformClick();
                });
                host.Click("toolStripButtonSearchSettings");
                host.Search("budget");
                Ui.WaitFor(() => host.Find<Label>("lblNoResult").Visible);
                Assert.Equal(new[] { "" }, host.SearchesFor("budget").Select(p => p.DicFilterObj[ISearch.SearchFilterItem.ITEM_INCLUDE][0].Operand1));
                host.Form.Close();
            });
        }

        /// <summary>
        /// The host hands back a keyword's results as a file, from a worker thread: they load
        /// after a search as well.
        /// </summary>
        [Fact]
        public void KeywordResultsLoadAfterASearch()
        {
            Ui.Run(() =>
            {
                var host = new Host("First", "Second");
                host.Search("quarterly");
                TabControl tabs = host.WaitForResults(2, 4);
                object first = ((ListViewForResults)tabs.TabPages["tabPageMail"].Controls[0]).m_treeListView.Rows[0].Tag;
                string file = Path.Combine(TestMails.NewFolder(), "invoice.bin");
                using (FileStream stream = File.Create(file))
                {
                    // A keyword result file holding one mail result, the first mail shown in the
                    // grid.
                    new BinaryFormatter().Serialize(stream, new ISearch.KeywordSearchResult { MailResult = new[] { new ISearch.Result { ItemID = first } } });
                }
                // Loaded from a background thread, as the host does; the panel must still fill its
                // grids.
                var loading = new Thread(() => host.Panel.LoadKeywordResults("invoice", file)) { IsBackground = true };
                loading.Start();
                Ui.WaitFor(() => !loading.IsAlive);
                // One mail and no attachment tab at all.
                host.WaitForResults(1, -1);
                Assert.Equal("1", host.Find<Label>("lblFoundItems").Text);
                host.Form.Close();
            });
        }

        [Fact]
        public void AddKeywordsHandsTheTypedKeywordsToTheHost()
        {
            Ui.Run(() =>
            {
                var host = new Host();
                string keywords = null;
                host.Panel.KeywordCSVNameAndKeywordList += (csv, list) => keywords = csv + "|" + list;
                Ui.AnswerNextDialog(host.Form, dialog =>
                {
                    Find<TextBox>(dialog, "txtKeywords").Text = "invoice\r\nrefund";
                    Find<Button>(dialog, "btnOk").PerformClick();
                });
                host.Click("toolStripBtn_AddKeywords");
                // No CSV file is named, so the part before "|" is empty and the keywords are
                // comma-joined.
                Assert.Equal("|invoice,refund", keywords);
                host.Form.Close();
            });
        }

        /// <summary>
        /// The advanced search tab on a form with one row, its rows offering the fields and match
        /// templates given (the lists come from protected files, which read as empty here).
        /// </summary>
        private static AdvanceSearch Advanced(Form p_form)
        {
            var search = new AdvanceSearch { Dock = DockStyle.Fill };
            // The presenter's fields are reached through reflection and replaced with three fields
            // and two match templates.
            var presenter = (AdvanceSearchPresenter)typeof(AdvanceSearch).GetField("m_AdvanceSearchPresenter", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(search);
            presenter.m_SearchFields = new[] { "Subject", "Body", "To" }.Select(n => new AdvanceSearchPresenter.SearchField { Name = n, DisplayName = n, Type = "string" }).ToList();
            typeof(AdvanceSearchPresenter).GetField("m_RegExpTemplates", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(presenter, new[] { "Contains", "StartsWith" }.ToDictionary(n => n, n => new AdvanceSearchPresenter.RegExpTemplate { Name = n, DisplayName = n }));
            p_form.Controls.Add(search);
            p_form.Show();
            // Reset after the lists are set, so the row offers these fields and templates.
            search.ResetValues();
            return search;
        }

        private static void Click(Control p_control)
        {
            // PictureBox has no PerformClick, so the protected OnClick is invoked directly.
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(p_control, new object[] { EventArgs.Empty });
        }

        private static string[] Expressions(ArrayList p_arrQueries)
        {
            // Collects Operand2 of each mail filter without a filter type, which holds each row's
            // typed value.
            return p_arrQueries.Cast<QueryBuilderClass>().SelectMany(q => q.m_filtersFromUI[MessagingItemType.MAIL][FilterType.None].Cast<ISearch.Filter>()).Select(f => f.Operand2).ToArray();
        }

        [Fact]
        public void AdvancedRowsStillSearchAfterAMiddleRowIsDeleted()
        {
            Ui.Run(() =>
            {
                var form = new Form();
                AdvanceSearch search = Advanced(form);
                // Row 1's add icon makes row 2 and row 2's makes row 3; deleting row 2 must leave
                // "budget" and "figures", compared sorted.
                Click(Find<PictureBox>(form, "pict_AddCriteria_1"));
                Click(Find<PictureBox>(form, "pict_AddCriteria_2"));
                Find<TextBox>(form, "txt_Val_1").Text = "budget";
                Find<TextBox>(form, "txt_Val_2").Text = "invoice";
                Find<TextBox>(form, "txt_Val_3").Text = "figures";
                Click(Find<PictureBox>(form, "pict_DeleteCriteria_2"));
                List<string> regex;
                Assert.Equal(new[] { "budget", "figures" }, Expressions(search.GenerateQueryBuilderClass(out regex)).OrderBy(e => e));
                form.Close();
            });
        }

        [Fact]
        public void AdvancedQueriesBuiltOffTheWindowThreadNameTheirRegexFields()
        {
            Ui.Run(() =>
            {
                var form = new Form();
                AdvanceSearch search = Advanced(form);
                // Index 1 is "StartsWith" in the template list above; with the field left at
                // Subject, the regex field is named "Subject_StartsWith".
                Find<ComboBox>(form, "comboBox_RegExpTemplates_1").SelectedIndex = 1;
                Find<TextBox>(form, "txt_Val_1").Text = "quarterly";
                List<string> regex = null;
                // The query is generated on a worker thread, not the window's thread, and must
                // still report the regex field.
                var building = new Thread(() => search.GenerateQueryBuilderClass(out regex)) { IsBackground = true };
                building.Start();
                Ui.WaitFor(() => !building.IsAlive);
                Assert.Equal(new[] { "Subject_StartsWith" }, regex);
                form.Close();
            });
        }
    }
}
