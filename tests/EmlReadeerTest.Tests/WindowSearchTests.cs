/*
 * Drives the main window's search panel from start to finish. Window builds a folder of mails,
 * waits until it is indexed, and exposes helpers that find the panel's controls by name, run a
 * search until it completes, and answer the modal dialogs a step opens. Results are compared as
 * sorted unique IDs read from the result tabs' rows. LongSearch replaces the engine to hold a
 * search open for the stop test, and a last test calls TranslateSearchParams directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PrinoVex.ISearch;
using SelriVel.Tools.SearchUI;
using SelriVel.Tools.SearchUI.UserControls;
using SysFramework.Widgets.SysMessagingPreviewList.TabControls;
using TORTEZA.SysMessagingItems;
using Xunit;

namespace EmlReadeerTest.Tests
{
    /// <summary>
    /// The search jobs of the main window, each from the start: the window as the program makes
    /// it opens a folder of mails and searches it with its own search panel.
    /// </summary>
    public class WindowSearchTests
    {
        /// <summary>
        /// A main window that has opened and indexed a folder of three mails (a.eml with the
        /// attachment notes.txt, b.eml, c.eml with five hundred different words, as a long mail
        /// holds) whose sub-folder holds a copy of b.eml. Its members run on the UI thread.
        /// </summary>
        private sealed class Window
        {
            /// <summary>
            /// A field initializer, so the form exists before the constructor body writes the mails
            /// and opens the folder.
            /// </summary>
            public readonly EMLViewerProMainForm Form = new EMLViewerProMainForm { Width = 1200, Height = 800 };
            public readonly SearchUserControl Panel;
            public readonly string Root;
            public readonly string Sub;

            public Window()
            {
                // Creates a.eml, b.eml and c.eml in a new folder; b.eml also gets a copy in the
                // sub-folder.
                string dir = TestMails.NewFolder();
                Mail(dir, "a.eml", "Harvest festival", "see the notes", "bring zucchini and pumpkins");
                Mail(dir, "b.eml", "Budget review", "the budget figures are here", null);
                // Each word is "w" followed by (i * 7919) % 100000; for example i = 1 gives w7919
                // and i = 13 gives 102947 % 100000 = w2947. 7919 shares no factor with 100000, so
                // all 500 values differ.
                Mail(dir, "c.eml", "Weekly summary", string.Join(" ", Enumerable.Range(0, 500).Select(i => "w" + i * 7919 % 100000)), null);
                Directory.CreateDirectory(Path.Combine(dir, "sub"));
                // b.eml is the second mail of the root and the first of sub, so the "budget"
                // search expects the IDs Root_1 and Sub_0.
                File.Copy(Path.Combine(dir, "b.eml"), Path.Combine(dir, "sub", "b.eml"));
                Form.Show();
                Form.OpenFolder(dir);
                // Folder unique IDs come from the Folder held in each tree node's Tag; the
                // expected result IDs are built on them.
                Root = FolderID(Form.m_treeFolders.Nodes[0]);
                Sub = FolderID(Form.m_treeFolders.Nodes[0].Nodes[0]);
                // Searching before both folders are indexed could miss mails, so the constructor
                // waits for both.
                Ui.WaitFor(() => Form.IsFolderIndexed(Root) && Form.IsFolderIndexed(Sub));
                Panel = Form.m_objSearchUserControl;
            }

            private static string FolderID(TreeNode p_node)
            {
                return ((Folder)p_node.Tag).m_objFolderID.GetUniqueFolderID();
            }

            private static void Mail(string p_dir, string p_name, string p_subject, string p_body, string p_notes)
            {
                // Only a non-null notes value adds the notes.txt attachment part, which holds the
                // notes text as its content.
                string attachment = p_notes == null ? "" : "--m\r\nContent-Type: text/plain\r\nContent-Disposition: attachment; filename=\"notes.txt\"\r\n\r\n" + p_notes + "\r\n";
                TestMails.Write(p_dir, p_name, "From: Alice <alice@example.com>\r\nTo: bob@example.com\r\nSubject: " + p_subject +
                    "\r\nMIME-Version: 1.0\r\nContent-Type: multipart/mixed; boundary=\"m\"\r\n\r\n--m\r\nContent-Type: text/plain\r\n\r\n" + p_body + "\r\n" + attachment + "--m--\r\n");
            }

            public T Find<T>(string p_name) where T : Control
            {
                // Searches the whole panel recursively and takes the first match; a missing name
                // throws IndexOutOfRangeException.
                return (T)Panel.Controls.Find(p_name, true)[0];
            }

            public TabControl Tabs
            {
                get { return Find<TabControl>("CustomTabSearchResult"); }
            }

            /// <summary>Clicks a button of the panel's tool strip or an item of its Search menu.</summary>
            public void Click(string p_name)
            {
                ToolStrip strip = Find<ToolStrip>("toolStripSearch");
                // The string indexer returns null for an item that is not on the strip, and then
                // the Search drop-down's items are searched.
                ToolStripItem item = strip.Items[p_name] ?? ((ToolStripDropDownButton)strip.Items["toolStripDropDownButton1"]).DropDownItems[p_name];
                // A hidden item would make PerformClick do nothing silently, so visibility is
                // asserted first.
                Assert.True(item.Available, p_name + " is not shown");
                item.PerformClick();
            }

            /// <summary>
            /// Searches the keyword (results shown and not saved are not saved) and waits for the
            /// search to end: the panel ends the search before it as well, so the end counts once
            /// this search has started.
            /// </summary>
            public void Search(string p_keyword)
            {
                // With unsaved results shown, a new search first opens a question; the answer is
                // armed before the click, because the click only returns after the dialog's modal
                // loop ends.
                if (Tabs.TabPages.Count > 0 && Panel.SearchState != enumSearchState.Saved)
                {
                    Ui.AnswerNextDialog(Form, dialog => dialog.DialogResult = DialogResult.No);
                }
                bool started = false, ended = false;
                SearchProcessStarted start = () => started = true;
                SearchProcessCompleted end = () => ended = started;
                Panel.OnSearchStarted += start;
                Panel.OnSearchCompleted += end;
                Find<TextBox>("txtSearchString").Text = p_keyword;
                Find<Button>("btnSearch").PerformClick();
                // Pumps messages until the completion that followed this search's start has been
                // seen.
                Ui.WaitFor(() => ended);
                // The handlers are removed so that closures from earlier calls do not fire during
                // later searches.
                Panel.OnSearchStarted -= start;
                Panel.OnSearchCompleted -= end;
            }

            public ListViewForResults List(string p_tab)
            {
                TabPage tab = Tabs.TabPages[p_tab];
                // A missing tab means no results of that kind, shown as null.
                return tab == null ? null : (ListViewForResults)tab.Controls[0];
            }

            /// <summary>The unique IDs of a result tab's rows; null while it has none.</summary>
            public string[] Rows(string p_tab)
            {
                ListViewForResults list = List(p_tab);
                // Row tags are either a MailID or an AttachmentID. The IDs are sorted so that the
                // check does not depend on display order, and the callers' expected arrays are
                // given in the same order.
                return list == null ? null : list.m_treeListView.Rows.Cast<CG.Controls.Grid.TreeListRow>()
                    .Select(r => r.Tag is MailID ? ((MailID)r.Tag).GetUniqueID() : ((AttachmentID)r.Tag).GetUniqueID()).OrderBy(i => i).ToArray();
            }

            /// <summary>Waits until the result tabs hold these rows.</summary>
            public void WaitForResults(string[] p_mails, string[] p_attachments)
            {
                // Polls until both tabs match, because results arrive after the search ends; null
                // means the tab must be absent.
                Ui.WaitFor(() => Same(Rows("tabPageMail"), p_mails) && Same(Rows("tabPageAttachment"), p_attachments));
            }

            private static bool Same(string[] p_rows, string[] p_expected)
            {
                // Both null matches; one null and one not is a mismatch; otherwise the order and
                // content must be equal.
                return p_rows == null ? p_expected == null : p_expected != null && p_rows.SequenceEqual(p_expected);
            }

            /// <summary>Clicks the first row of a result tab, away from its box.</summary>
            public SysPreviewTabControl Preview(string p_tab)
            {
                // The tab must be selected first so that its grid is the one receiving the press.
                Tabs.SelectedTab = Tabs.TabPages[p_tab];
                Control grid = List(p_tab).m_treeListView;
                foreach (string press in new[] { "OnMouseDown", "OnMouseUp" })
                {
                    // The protected OnMouseDown and OnMouseUp are invoked by reflection at x = 100
                    // and y = font height + 12, one row's height below the top, expected to hit
                    // the first row clear of its check box.
                    typeof(Control).GetMethod(press, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 100, grid.Font.Height + 12, 0) });
                }
                // The preview is the first control of the right panel of splitContainer1.
                return (SysPreviewTabControl)Find<SplitContainer>("splitContainer1").Panel2.Controls[0];
            }

            /// <summary>Answers the save-name dialog and the "saved" message that follows.</summary>
            public void SaveAs(string p_item, string p_name)
            {
                // Both answers are armed before Click, which blocks in the name dialog's modal
                // loop. The inner answer uses the name dialog as its owner so that it waits for
                // the next modal form, the saved message, rather than the name dialog itself.
                Ui.AnswerNextDialog(Form, dialog =>
                {
                    Ui.AnswerNextDialog(dialog, saved => saved.Close());
                    dialog.Controls.Find("txtName", true)[0].Text = p_name;
                    ((Button)dialog.Controls.Find("btnOk", true)[0]).PerformClick();
                });
                // The item name picks Save or Save As; both go through the same name dialog.
                Click(p_item);
            }
        }

        /// <summary>Whether the word, where it first stands in the box, is bold.</summary>
        private static bool Bold(RichTextBox p_box, string p_word)
        {
            // Selects the first occurrence and reads the selection font.
            p_box.Select(p_box.Text.IndexOf(p_word), p_word.Length);
            return p_box.SelectionFont.Bold;
        }

        /// <summary>
        /// "budget" finds two mails and no attachments; "zucchini" appears only in a.eml's
        /// attachment, so only attachment 0 of mail 0 is found; "walrus" finds nothing.
        /// </summary>
        [Fact]
        public void AKeywordSearchFindsTheMailsAndAttachmentsThatHoldIt()
        {
            Ui.Run(() =>
            {
                var window = new Window();
                window.Search("budget");
                window.WaitForResults(new[] { window.Root + "_1", window.Sub + "_0" }, null);
                Assert.Equal("Found items: 2", window.List("tabPageMail").Controls.Find("lblFoundCount", true)[0].Text);
                window.Search("zucchini");
                window.WaitForResults(null, new[] { window.Root + "_0_0" });
                window.Search("walrus");
                // A search with no hits shows the no-result label and closes all result tabs.
                Assert.True(window.Find<Label>("lblNoResult").Visible);
                Assert.Empty(window.Tabs.TabPages);
                window.Form.Close();
            });
        }

        /// <summary>
        /// The engine's search is held until the engine is told to stop, as a long search is.
        /// </summary>
        private sealed class LongSearch : PrinoVex.ISearch.EMLSearch.EMLSearch
        {
            /// <summary>
            /// Stays set after the first search, so the test can poll it with WaitOne(0) without
            /// resetting it.
            /// </summary>
            public readonly ManualResetEvent Started = new ManualResetEvent(false);

            public override ISearch.Result[] Search(SearchParams p_SearchParams)
            {
                // The stop flag is cleared on entry so that a stop request from an earlier search
                // cannot end this one at once.
                m_StopSearch = false;
                Started.Set();
                // Polls the flag every 10 ms; if no stop comes within 30 seconds the loop ends
                // anyway, so a failed test cannot hang on it.
                for (DateTime end = DateTime.Now.AddSeconds(30); !m_StopSearch && DateTime.Now < end;)
                {
                    Thread.Sleep(10);
                }
                // Null stands for no results, which the panel must treat as an ended search.
                return null;
            }
        }

        [Fact]
        public void ARunningSearchStopsAndResultsClose()
        {
            Ui.Run(() =>
            {
                var window = new Window();
                var engine = new LongSearch();
                PrinoVex.ISearch.EMLSearch.EMLSearch real = window.Form.m_objEMLSearch;
                // The engine field is swapped so that the panel's search runs LongSearch; the real
                // engine is kept to be restored later.
                window.Form.m_objEMLSearch = engine;
                window.Find<TextBox>("txtSearchString").Text = "budget";
                // The button is clicked directly instead of through Search, which would wait for a
                // completion that only the stop brings.
                window.Find<Button>("btnSearch").PerformClick();
                // Stop is only clicked once the engine is inside Search and the panel reports
                // Running.
                Ui.WaitFor(() => engine.Started.WaitOne(0) && window.Panel.SearchState == enumSearchState.Running);
                // Stopping asks for confirmation, and Yes is armed before the click.
                Ui.AnswerNextDialog(window.Form, dialog => dialog.DialogResult = DialogResult.Yes);
                window.Click("stopSearchToolStripMenuItem");
                Ui.WaitFor(() => window.Panel.SearchState == enumSearchState.Completed, 20);
                // A stopped search leaves no result tabs.
                Assert.Empty(window.Tabs.TabPages);
                window.Form.m_objEMLSearch = real;
                window.Search("budget");
                window.WaitForResults(new[] { window.Root + "_1", window.Sub + "_0" }, null);
                // Closing unsaved results opens a question, answered No, and the tabs are still
                // expected to close.
                Ui.AnswerNextDialog(window.Form, dialog => dialog.DialogResult = DialogResult.No);
                window.Click("btnCloseSearchResults");
                Ui.WaitFor(() => window.Tabs.TabPages.Count == 0);
                window.Form.Close();
            });
        }

        [Fact]
        public void AMailResultAndAnAttachmentResultArePreviewedWithTheirHitsBold()
        {
            Ui.Run(() =>
            {
                var window = new Window();
                window.Search("budget");
                window.WaitForResults(new[] { window.Root + "_1", window.Sub + "_0" }, null);
                // Preview clicks the first row, one of the two "budget" copies; both have the same
                // body.
                RichTextBox body = window.Preview("tabPageMail").m_rtbNormalBody;
                Assert.Equal("the budget figures are here", body.Text.Trim());
                // Only the hit is bold in the preview: the keyword is, and a neighbouring word is
                // not.
                Assert.True(Bold(body, "budget"));
                Assert.False(Bold(body, "figures"));
                window.Search("zucchini");
                window.WaitForResults(null, new[] { window.Root + "_0_0" });
                // An attachment result previews the attachment's text, not the mail body.
                body = window.Preview("tabPageAttachment").m_rtbNormalBody;
                Assert.Equal("bring zucchini and pumpkins", body.Text.Trim());
                Assert.True(Bold(body, "zucchini"));
                Assert.False(Bold(body, "pumpkins"));
                window.Form.Close();
            });
        }

        [Fact]
        public void ResultsSavedAndSavedAsOpenAgainAfterTheyAreClosed()
        {
            Ui.Run(() =>
            {
                var window = new Window();
                string[] mails = { window.Root + "_1", window.Sub + "_0" };
                window.Search("budget");
                window.WaitForResults(mails, null);
                // Saves the same results under two names, once through the Save button and once
                // through the Save As menu item.
                window.SaveAs("btnSaveSearchResult", "budget first");
                window.SaveAs("saveAsToolStripMenuItem", "budget second");
                // The results are saved, so closing them is expected to open no question, and none
                // is armed.
                window.Click("btnCloseSearchResults");
                Ui.WaitFor(() => window.Tabs.TabPages.Count == 0);
                string[] listed = null;
                // The saved-results dialog must list both names; the second is opened, and the
                // names are copied out for the assertions after the dialog closes.
                Ui.AnswerNextDialog(window.Form, dialog =>
                {
                    ListView saved = (ListView)dialog.Controls.Find("lvSavedResults", true)[0];
                    listed = saved.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
                    saved.Items.Cast<ListViewItem>().Single(i => i.Text == "budget second").Selected = true;
                    ((Button)dialog.Controls.Find("btnOpen", true)[0]).PerformClick();
                });
                window.Click("btnOpenSavedSearchResults");
                Assert.Contains("budget first", listed);
                Assert.Contains("budget second", listed);
                // Opening saved results restores both the rows and the keyword they were found
                // with.
                window.WaitForResults(mails, null);
                Assert.Equal("budget", window.Find<TextBox>("txtSearchString").Text);
                window.Form.Close();
            });
        }

        [Fact]
        public void WithAttachmentsNotLookedForAWordOnlyInAnAttachmentFindsNothing()
        {
            Ui.Run(() =>
            {
                var window = new Window();
                // The settings dialog turns off searching in attachments and is saved; a message
                // after saving is then closed.
                Ui.AnswerNextDialog(window.Form, dialog =>
                {
                    Ui.AnswerNextDialog(dialog, saved => saved.Close());
                    ((CheckBox)dialog.Controls.Find("chkATTACHMENT", true)[0]).Checked = false;
                    ((Button)dialog.Controls.Find("btnSave", true)[0]).PerformClick();
                });
                window.Click("toolStripButtonSearchSettings");
                window.Search("zucchini");
                // "zucchini" appears only in a.eml's attachment, so with attachments off nothing
                // is found.
                Assert.True(window.Find<Label>("lblNoResult").Visible);
                Assert.Empty(window.Tabs.TabPages);
                window.Form.Close();
            });
        }

        /// <summary>
        /// The window searches each keyword and hands its results to the panel, which shows them
        /// in turn: the last keyword's stay.
        /// </summary>
        [Fact]
        public void AddedKeywordsAreEachSearchedAndShown()
        {
            Ui.Run(() =>
            {
                var window = new Window();
                var shown = new List<string>();
                // The label is read through Invoke, so the read and the list update run on the
                // panel's thread, whichever thread raises the event.
                window.Panel.OnProcessKeywordComplete += () => window.Panel.Invoke((MethodInvoker)(() => shown.Add(window.Find<Label>("lblFoundItems").Text)));
                Ui.AnswerNextDialog(window.Form, dialog =>
                {
                    // One keyword per line: "budget", then "zucchini".
                    dialog.Controls.Find("txtKeywords", true)[0].Text = "budget\r\nzucchini";
                    ((Button)dialog.Controls.Find("btnOk", true)[0]).PerformClick();
                });
                window.Click("toolStripBtn_AddKeywords");
                Ui.WaitFor(() => shown.Count == 2);
                // The found-items label reads 2 after "budget" (b.eml and its copy) and 1 after
                // "zucchini".
                Assert.Equal(new[] { "2", "1" }, shown);
                // The results left on screen are those of the last keyword, the attachment of
                // a.eml.
                window.WaitForResults(null, new[] { window.Root + "_0_0" });
                window.Form.Close();
            });
        }

        /// <summary>
        /// The selected folder is searched with its sub-folder, so the mail and its copy are both
        /// found.
        /// </summary>
        [Fact]
        public void AutoPreviewCheckAllAndRemoveDuplicates()
        {
            Ui.Run(() =>
            {
                var window = new Window();
                window.Search("budget");
                window.WaitForResults(new[] { window.Root + "_1", window.Sub + "_0" }, null);
                ListViewForResults list = window.List("tabPageMail");
                // With auto preview on, each row's details hold the mail body; the button turns it
                // off and clears the details.
                Assert.All(list.m_treeListView.Rows, r => Assert.Equal("the budget figures are here", r.RowDetails));
                window.Click("toolStripButtonAutoPreview");
                Assert.All(list.m_treeListView.Rows, r => Assert.Null(r.RowDetails));
                window.Panel.checkAllItem.Checked = true;
                // Check-all selects both copies of b.eml.
                Assert.Equal(2, window.Panel.GetSelectedItems().Count);
                list.m_btnRemoveDuplicates.PerformClick();
                // Removing duplicates keeps one of the two identical mails, and the selection
                // shrinks with it.
                Ui.WaitFor(() => list.m_treeListView.Rows.Count == 1);
                Ui.WaitFor(() => window.Panel.GetSelectedItems().Count == 1);
                window.Form.Close();
            });
        }

        [Fact]
        public void TheCriteriaAdvancedAndPredefinedSearchesRunOnTheirEmptyLists()
        {
            Ui.Run(() =>
            {
                var window = new Window();
                // The query builder's expand button is clicked twice before the criteria button is
                // used.
                window.Find<Button>("btnExpandQueryBuilder").PerformClick();
                window.Find<Button>("btnExpandQueryBuilder").PerformClick();
                ToolStripDropDownButton criteria = window.Find<FiltersUserControl>("FiltersUserControl").BtnAddCriteria;
                criteria.ShowDropDown();
                // The items are copied to an array first because clicking one may change the
                // drop-down's collection. Each criterion must be a plain item with no sub-menu.
                foreach (ToolStripMenuItem item in criteria.DropDownItems.Cast<ToolStripMenuItem>().ToArray())
                {
                    Assert.Empty(item.DropDownItems);
                    item.PerformClick();
                }
                TabControl search = window.Find<TabControl>("tabControl_Search");
                search.SelectedTab = search.TabPages["tabPage_PreDefined"];
                PreDefinedSearch predefined = window.Find<PreDefinedSearch>("PreDefinedSearch");
                // There are no predefined templates; the search must still run on the empty list
                // and leave the Running state.
                Assert.Empty(predefined.comboBox_ExpressionTemplate.Items);
                ((Button)predefined.Controls.Find("btnSearch", true)[0]).PerformClick();
                Ui.WaitFor(() => window.Panel.SearchState != enumSearchState.Running);
                search.SelectedTab = search.TabPages["tabPage_AdvanceSearch"];
                AdvanceSearch advance = (AdvanceSearch)search.TabPages["tabPage_AdvanceSearch"].Controls[0];
                ((Button)advance.pnl_Header.Controls[0]).PerformClick();
                Ui.WaitFor(() => window.Panel.SearchState != enumSearchState.Running);
                search.SelectedTab = search.TabPages["tabPage_GeneralSearch"];
                // After these empty searches, a normal keyword search must still find both copies
                // of b.eml.
                window.Search("budget");
                window.WaitForResults(new[] { window.Root + "_1", window.Sub + "_0" }, null);
                window.Form.Close();
            });
        }

        /// <summary>
        /// The panel's filters in the engine's terms (TranslateSearchParams).
        /// </summary>
        [Fact]
        public void ThePanelsFiltersBecomeTheEnginesFilters()
        {
            Ui.Run(() =>
            {
                var form = new EMLViewerProMainForm();
                // Builds panel-style filters: ITEM_INCLUDE holds the field (empty means every
                // field) and the keyword, ITEM_TYPE holds the item type, and FOLDERNAME holds two
                // folder IDs.
                Func<string, string, ISearch.SearchMode, bool, SearchParams> translate = (field, type, mode, duplicates) =>
                {
                    var filters = new Dictionary<ISearch.SearchFilterItem, ISearch.Filter[]>
                    {
                        { ISearch.SearchFilterItem.ITEM_INCLUDE, new[] { new ISearch.Filter { Operand1 = field, Operand2 = "budget", Conjuntion = ISearch.Conjuntions.And } } },
                        { ISearch.SearchFilterItem.ITEM_TYPE, new[] { new ISearch.Filter { Operand2 = type } } },
                        { ISearch.SearchFilterItem.FOLDERNAME, new[] { new ISearch.Filter { Operand1 = "x", Operand2 = "EML_0_1_0" }, new ISearch.Filter { Operand2 = "EML_0_2_0" } } }
                    };
                    return form.TranslateSearchParams(new SearchParams { DicFilterObj = filters, objSearchMode = mode, RemoveDuplicateResults = duplicates });
                };
                // Renders a filter list as "Operand1=Operand2"; only for SEARCHQUERY is the
                // conjunction appended.
                Func<SearchParams, ISearch.SearchFilterItem, string> show = (p, key) =>
                    string.Join(" ", p.DicFilterObj[key].Select(f => f.Operand1 + "=" + f.Operand2 + (key == ISearch.SearchFilterItem.SEARCHQUERY ? ":" + f.Conjuntion : "")));

                SearchParams keyword = translate("", "MAIL", ISearch.SearchMode.General, true);
                // General mode becomes EXACTMATCH, and the index path is the form's index root.
                Assert.Equal(ISearch.SearchMode.EXACTMATCH, keyword.objSearchMode);
                Assert.Equal(form.m_strIndexRootFolder, keyword.IndexPath);
                // An empty field expands into six fields searched with Or; the last one carries
                // And.
                Assert.Equal("Subject=budget:Or SenderName=budget:Or SenderEmailAddress=budget:Or To=budget:Or CC=budget:Or Body=budget:And", show(keyword, ISearch.SearchFilterItem.SEARCHQUERY));
                Assert.Equal("", show(keyword, ISearch.SearchFilterItem.Metatag));
                // The folder filters move to MACHINENAME with Operand1 emptied: the "x" is gone.
                Assert.Equal("=EML_0_1_0 =EML_0_2_0", show(keyword, ISearch.SearchFilterItem.MACHINENAME));
                Assert.True(keyword.RemoveDuplicateResults);
                Assert.False(keyword.DicFilterObj.ContainsKey(ISearch.SearchFilterItem.SENDERSEARCHQUERY));

                SearchParams attachment = translate("ATTACHMENT", "MAIL", ISearch.SearchMode.General, true);
                // The ATTACHMENT field maps to AttachmentContent, adds an "attachment" Metatag,
                // and turns off duplicate removal even though it was requested.
                Assert.Equal("AttachmentContent=budget:And", show(attachment, ISearch.SearchFilterItem.SEARCHQUERY));
                Assert.Equal("attachment=", show(attachment, ISearch.SearchFilterItem.Metatag));
                Assert.False(attachment.RemoveDuplicateResults);

                // A contact item type cannot be translated, so the result is null.
                Assert.Null(translate("", "CONTACTITEM", ISearch.SearchMode.General, false));

                SearchParams precise = translate("Subject", "MAIL", ISearch.SearchMode.PreciseSearch, false);
                // Precise search becomes REGULAREXPRESSION on the single named field; the item
                // type moves to SENDERSEARCHQUERY and the folders to RECIEVERSEARCHQUERY.
                Assert.Equal(ISearch.SearchMode.REGULAREXPRESSION, precise.objSearchMode);
                Assert.Equal("Subject=budget:And", show(precise, ISearch.SearchFilterItem.SEARCHQUERY));
                Assert.Equal("=MAIL", show(precise, ISearch.SearchFilterItem.SENDERSEARCHQUERY));
                Assert.Equal("=EML_0_1_0 =EML_0_2_0", show(precise, ISearch.SearchFilterItem.RECIEVERSEARCHQUERY));
                // The form was never shown, so it is disposed here instead of being closed.
                form.Dispose();
            });
        }
    }
}
