using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SysFramework.Tools.SysMVPCommon;
using SelriVel.Tools.SearchUI.Classes;
using SelriVel.Tools.SearchUI.UserControls;

namespace SelriVel.Tools.SearchUI
{
    public partial class SearchUserControl : MVPUserControlView
    {
        /// <summary>
        /// Left, from the top: the caption, the tool strip, the search tabs (the keyword box of the
        /// general search, the predefined and the advanced search), the criteria, the result
        /// counts and the result tabs. Right: the preview of the result selected.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.toolTip = new ToolTip(this.components);
            this.splitContainer1 = new NonFlickerSplitContainer();
            this.tableLayoutLeftPanel = new TableLayoutPanel();
            this.lblSearch = new Label();
            this.toolStripSearch = new ToolStrip();
            this.toolStripDropDownButton1 = new ToolStripDropDownButton();
            this.startSearchToolStripMenuItem = new ToolStripMenuItem();
            this.stopSearchToolStripMenuItem = new ToolStripMenuItem();
            this.openSavedSearchResultsToolStripMenuItem = new ToolStripMenuItem();
            this.saveSearchResultToolStripMenuItem = new ToolStripMenuItem();
            this.saveAsToolStripMenuItem = new ToolStripMenuItem();
            this.closeSearchResultsToolStripMenuItem = new ToolStripMenuItem();
            this.btnOpenSavedSearchResults = new ToolStripButton();
            this.btnSaveSearchResult = new ToolStripButton();
            this.btnCloseSearchResults = new ToolStripButton();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.toolStripButtonAutoPreview = new ToolStripButton();
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.toolStripButtonSearchSettings = new ToolStripButton();
            this.toolStripSeparator4 = new ToolStripSeparator();
            this.toolStripBtn_AddKeywords = new ToolStripButton();
            this.tabControl_Search = new TabControl();
            this.tabPage_GeneralSearch = new TabPage();
            this.pnlGlobalFilter = new Panel();
            this.txtSearchString = new TextBox();
            this.btnSearch = new Button();
            this.btnExpandQueryBuilder = new Button();
            this.tabPage_PreDefined = new TabPage();
            this.PreDefinedSearchUserControl = new PreDefinedSearch();
            this.tabPage_AdvanceSearch = new TabPage();
            this.AdvanceSearchUserControl = new AdvanceSearch();
            this.pnlFilter = new Panel();
            this.pnlSettings = new Panel();
            this.lblResult = new Label();
            this.lblFoundItems_ = new Label();
            this.lblFoundItems = new Label();
            this.lblLoadingResultCount = new Label();
            this.lblProcessing = new Label();
            this.lblStartIndex = new Label();
            this.lblEndIndex = new Label();
            this.checkAllItem = new CheckBox();
            this.pictureBoxProgressIndicator = new PictureBox();
            this.btnSearchProgress = new Button();
            this.btnStopCurrentSearch = new Button();
            this.pnlSearchResult = new Panel();
            this.CustomTabSearchResult = new TabControl();
            this.lblNoResult = new Label();
            this.backgroundWorkerStartSearch = new BackgroundWorker();
            this.bgWorkerOpenSavedResult = new BackgroundWorker();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.tableLayoutLeftPanel.SuspendLayout();
            this.toolStripSearch.SuspendLayout();
            this.tabControl_Search.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Size = new Size(900, 600);
            this.splitContainer1.SplitterDistance = 420;
            this.splitContainer1.Panel1.Controls.Add(this.tableLayoutLeftPanel);
            // 
            // tableLayoutLeftPanel
            // 
            this.tableLayoutLeftPanel.ColumnCount = 1;
            this.tableLayoutLeftPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutLeftPanel.RowCount = 6;
            this.tableLayoutLeftPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
            this.tableLayoutLeftPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.tableLayoutLeftPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 64F));
            this.tableLayoutLeftPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.tableLayoutLeftPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 26F));
            this.tableLayoutLeftPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutLeftPanel.Controls.Add(this.lblSearch, 0, 0);
            this.tableLayoutLeftPanel.Controls.Add(this.toolStripSearch, 0, 1);
            this.tableLayoutLeftPanel.Controls.Add(this.tabControl_Search, 0, 2);
            this.tableLayoutLeftPanel.Controls.Add(this.pnlFilter, 0, 3);
            this.tableLayoutLeftPanel.Controls.Add(this.pnlSettings, 0, 4);
            this.tableLayoutLeftPanel.Controls.Add(this.pnlSearchResult, 0, 5);
            this.tableLayoutLeftPanel.Dock = DockStyle.Fill;
            this.tableLayoutLeftPanel.Name = "tableLayoutLeftPanel";
            // 
            // lblSearch
            // 
            this.lblSearch.Dock = DockStyle.Fill;
            this.lblSearch.Name = "lblSearch";
            this.lblSearch.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // toolStripSearch
            // 
            this.toolStripSearch.Dock = DockStyle.Fill;
            this.toolStripSearch.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStripSearch.Items.AddRange(new ToolStripItem[] {
            this.toolStripDropDownButton1,
            this.btnOpenSavedSearchResults,
            this.btnSaveSearchResult,
            this.btnCloseSearchResults,
            this.toolStripSeparator2,
            this.toolStripButtonAutoPreview,
            this.toolStripSeparator3,
            this.toolStripButtonSearchSettings,
            this.toolStripSeparator4,
            this.toolStripBtn_AddKeywords});
            this.toolStripSearch.Name = "toolStripSearch";
            // 
            // toolStripDropDownButton1
            // 
            this.toolStripDropDownButton1.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripDropDownButton1.DropDownItems.AddRange(new ToolStripItem[] {
            this.startSearchToolStripMenuItem,
            this.stopSearchToolStripMenuItem,
            this.openSavedSearchResultsToolStripMenuItem,
            this.saveSearchResultToolStripMenuItem,
            this.saveAsToolStripMenuItem,
            this.closeSearchResultsToolStripMenuItem});
            this.toolStripDropDownButton1.Name = "toolStripDropDownButton1";
            this.toolStripDropDownButton1.Text = "Search";
            this.startSearchToolStripMenuItem.Name = "startSearchToolStripMenuItem";
            this.startSearchToolStripMenuItem.Click += new System.EventHandler(this.startSearchToolStripMenuItem_Click);
            this.stopSearchToolStripMenuItem.Name = "stopSearchToolStripMenuItem";
            this.stopSearchToolStripMenuItem.Click += new System.EventHandler(this.stopSearchToolStripMenuItem_Click);
            this.openSavedSearchResultsToolStripMenuItem.Name = "openSavedSearchResultsToolStripMenuItem";
            this.openSavedSearchResultsToolStripMenuItem.Click += new System.EventHandler(this.btnOpenSavedResult_Click);
            this.saveSearchResultToolStripMenuItem.Name = "saveSearchResultToolStripMenuItem";
            this.saveSearchResultToolStripMenuItem.Click += new System.EventHandler(this.btnSaveResult_Click);
            this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            this.saveAsToolStripMenuItem.Text = "Save as...";
            this.saveAsToolStripMenuItem.Click += new System.EventHandler(this.btnSaveResultAs_Click);
            this.closeSearchResultsToolStripMenuItem.Name = "closeSearchResultsToolStripMenuItem";
            this.closeSearchResultsToolStripMenuItem.Click += new System.EventHandler(this.closeSearchResultsToolStripMenuItem_Click);
            // 
            // tool strip buttons
            // 
            this.btnOpenSavedSearchResults.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.btnOpenSavedSearchResults.Name = "btnOpenSavedSearchResults";
            this.btnOpenSavedSearchResults.Click += new System.EventHandler(this.btnOpenSavedResult_Click);
            this.btnSaveSearchResult.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.btnSaveSearchResult.Name = "btnSaveSearchResult";
            this.btnSaveSearchResult.Click += new System.EventHandler(this.btnSaveResult_Click);
            this.btnCloseSearchResults.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.btnCloseSearchResults.Name = "btnCloseSearchResults";
            this.btnCloseSearchResults.Click += new System.EventHandler(this.closeSearchResultsToolStripMenuItem_Click);
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripButtonAutoPreview.Name = "toolStripButtonAutoPreview";
            this.toolStripButtonAutoPreview.Click += new System.EventHandler(this.toolStripButtonAutoPreview_Click);
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripButtonSearchSettings.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripButtonSearchSettings.Name = "toolStripButtonSearchSettings";
            this.toolStripButtonSearchSettings.Click += new System.EventHandler(this.toolStripButtonSearchSettings_Click);
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripBtn_AddKeywords.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripBtn_AddKeywords.Name = "toolStripBtn_AddKeywords";
            this.toolStripBtn_AddKeywords.Click += new System.EventHandler(this.toolStripBtn_AddKeywords_Click);
            // 
            // tabControl_Search
            // 
            this.tabControl_Search.Controls.Add(this.tabPage_GeneralSearch);
            this.tabControl_Search.Controls.Add(this.tabPage_PreDefined);
            this.tabControl_Search.Controls.Add(this.tabPage_AdvanceSearch);
            this.tabControl_Search.Dock = DockStyle.Fill;
            this.tabControl_Search.Name = "tabControl_Search";
            this.tabControl_Search.SelectedIndexChanged += new System.EventHandler(this.tabControl_Search_SelectedIndexChanged);
            this.tabControl_Search.Resize += new System.EventHandler(this.tabControl_Search_Resize);
            this.tabControl_Search.Leave += new System.EventHandler(this.SearchPanel_DeSelect);
            this.tabPage_GeneralSearch.Controls.Add(this.pnlGlobalFilter);
            this.tabPage_GeneralSearch.Name = "tabPage_GeneralSearch";
            this.tabPage_PreDefined.Controls.Add(this.PreDefinedSearchUserControl);
            this.tabPage_PreDefined.Name = "tabPage_PreDefined";
            this.tabPage_AdvanceSearch.Controls.Add(this.AdvanceSearchUserControl);
            this.tabPage_AdvanceSearch.Name = "tabPage_AdvanceSearch";
            // 
            // pnlGlobalFilter
            // 
            this.pnlGlobalFilter.Controls.Add(this.txtSearchString);
            this.pnlGlobalFilter.Controls.Add(this.btnSearch);
            this.pnlGlobalFilter.Controls.Add(this.btnExpandQueryBuilder);
            this.pnlGlobalFilter.Dock = DockStyle.Fill;
            this.pnlGlobalFilter.Name = "pnlGlobalFilter";
            this.pnlGlobalFilter.Padding = new Padding(3);
            this.txtSearchString.Dock = DockStyle.Fill;
            this.txtSearchString.Name = "txtSearchString";
            this.txtSearchString.KeyPress += new KeyPressEventHandler(this.txtSearchString_KeyPress);
            this.txtSearchString.Click += new System.EventHandler(this.control_Click);
            this.btnSearch.Dock = DockStyle.Right;
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Text = "Search";
            this.btnSearch.Width = 70;
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            this.btnExpandQueryBuilder.Dock = DockStyle.Right;
            this.btnExpandQueryBuilder.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnExpandQueryBuilder.Name = "btnExpandQueryBuilder";
            this.btnExpandQueryBuilder.Text = "Criteria";
            this.btnExpandQueryBuilder.TextAlign = ContentAlignment.MiddleRight;
            this.btnExpandQueryBuilder.Width = 80;
            this.btnExpandQueryBuilder.Click += new System.EventHandler(this.btnExpandQueryBuilder_Click);
            // 
            // PreDefinedSearchUserControl, AdvanceSearchUserControl
            // 
            this.PreDefinedSearchUserControl.Dock = DockStyle.Fill;
            this.PreDefinedSearchUserControl.StartSearchClickedEvent += new PreDefinedSearch.StartSearchClickedDeleagte(this.PreDefinedSearchUserControl_StartSearchClickedEvent);
            this.PreDefinedSearchUserControl.StopSearchClickedEvent += new PreDefinedSearch.StopSearchClickedDelegate(this.PreDefinedSearchUserControl_StopSearchClickedEvent);
            this.PreDefinedSearchUserControl.SetHighlightingColorToParentControlEvent += new PreDefinedSearch.SetHighlightingColorToParentControlDelegate(this.PreDefinedSearchUserControl_SetHighlightingColorToParentControlEvent);
            this.PreDefinedSearchUserControl.GetSearchFolderIdsForPreDefinedSearchEvent += new PreDefinedSearch.GetSearchFolderIdsForPreDefinedSearchDelegate(this.PreDefinedSearchUserControl_GetSearchFolderIdsForPreDefinedSearchEvent);
            this.PreDefinedSearchUserControl.GetFieldsToSearchInEvent += new PreDefinedSearch.GetFieldsToSearchInDelegate(this.PreDefinedSearchUserControl_GetFieldsToSearchInEvent);
            this.AdvanceSearchUserControl.Dock = DockStyle.Fill;
            this.AdvanceSearchUserControl.StartSearchClickedEvent += new AdvanceSearch.StartSearchClickedDelegate(this.AdvanceSearchUserControl_StartSearchClickedEvent);
            this.AdvanceSearchUserControl.StopSearchClickedEvent += new AdvanceSearch.StopSearchClickedDelegate(this.AdvanceSearchUserControl_StopSearchClickedEvent);
            this.AdvanceSearchUserControl.SetHighlightingColorToParentControlEvent += new AdvanceSearch.SetHighlightingColorToParentControlDelegate(this.AdvanceSearchUserControl_SetHighlightingColorToParentControlEvent);
            this.AdvanceSearchUserControl.GetSearchFolderIDsEvent += new AdvanceSearchPresenter.GetSelectedFolderIdsDelegate(this.AdvanceSearchUserControl_GetSearchFolderIDsEvent);
            // 
            // pnlFilter
            // 
            this.pnlFilter.Dock = DockStyle.Fill;
            this.pnlFilter.Name = "pnlFilter";
            this.pnlFilter.Size = new Size(400, 60);
            // 
            // pnlSettings
            // 
            this.pnlSettings.Controls.Add(this.checkAllItem);
            this.pnlSettings.Controls.Add(this.lblEndIndex);
            this.pnlSettings.Controls.Add(this.lblStartIndex);
            this.pnlSettings.Controls.Add(this.lblProcessing);
            this.pnlSettings.Controls.Add(this.lblLoadingResultCount);
            this.pnlSettings.Controls.Add(this.lblFoundItems);
            this.pnlSettings.Controls.Add(this.lblFoundItems_);
            this.pnlSettings.Controls.Add(this.lblResult);
            this.pnlSettings.Controls.Add(this.pictureBoxProgressIndicator);
            this.pnlSettings.Controls.Add(this.btnSearchProgress);
            this.pnlSettings.Controls.Add(this.btnStopCurrentSearch);
            this.pnlSettings.Dock = DockStyle.Fill;
            this.pnlSettings.Name = "pnlSettings";
            foreach (Label l_lblSetting in new Label[] { this.lblResult, this.lblFoundItems_, this.lblFoundItems, this.lblLoadingResultCount, this.lblProcessing, this.lblStartIndex, this.lblEndIndex })
            {
                l_lblSetting.AutoSize = true;
                l_lblSetting.Dock = DockStyle.Left;
                l_lblSetting.Padding = new Padding(0, 5, 3, 0);
            }
            this.lblResult.Name = "lblResult";
            this.lblFoundItems_.Name = "lblFoundItems_";
            this.lblFoundItems.Name = "lblFoundItems";
            this.lblLoadingResultCount.Name = "lblLoadingResultCount";
            this.lblLoadingResultCount.Visible = false;
            this.lblProcessing.Name = "lblProcessing";
            this.lblProcessing.Visible = false;
            this.lblStartIndex.Name = "lblStartIndex";
            this.lblEndIndex.Name = "lblEndIndex";
            this.checkAllItem.AutoSize = true;
            this.checkAllItem.Dock = DockStyle.Right;
            this.checkAllItem.Name = "checkAllItem";
            this.checkAllItem.CheckedChanged += new System.EventHandler(this.checkAllItem_CheckedChanged);
            this.pictureBoxProgressIndicator.Dock = DockStyle.Right;
            this.pictureBoxProgressIndicator.Name = "pictureBoxProgressIndicator";
            this.pictureBoxProgressIndicator.Visible = false;
            this.pictureBoxProgressIndicator.Width = 24;
            this.btnSearchProgress.Dock = DockStyle.Right;
            this.btnSearchProgress.FlatStyle = FlatStyle.Flat;
            this.btnSearchProgress.FlatAppearance.BorderSize = 0;
            this.btnSearchProgress.Image = global::SelriVel.Tools.SearchUI.Properties.Resources.search_mail_new2;
            this.btnSearchProgress.Name = "btnSearchProgress";
            this.btnSearchProgress.Visible = false;
            this.btnSearchProgress.Width = 26;
            this.btnSearchProgress.Click += new System.EventHandler(this.btnSearchProgress_Click);
            this.btnStopCurrentSearch.Dock = DockStyle.Right;
            this.btnStopCurrentSearch.Name = "btnStopCurrentSearch";
            this.btnStopCurrentSearch.Text = "Stop";
            this.btnStopCurrentSearch.Visible = false;
            this.btnStopCurrentSearch.Width = 50;
            this.btnStopCurrentSearch.Click += new System.EventHandler(this.stopSearchToolStripMenuItem_Click);
            // 
            // pnlSearchResult
            // 
            this.pnlSearchResult.Controls.Add(this.CustomTabSearchResult);
            this.pnlSearchResult.Controls.Add(this.lblNoResult);
            this.pnlSearchResult.Dock = DockStyle.Fill;
            this.pnlSearchResult.Name = "pnlSearchResult";
            this.pnlSearchResult.SizeChanged += new System.EventHandler(this.pnlSearchResult_SizeChanged);
            this.CustomTabSearchResult.Dock = DockStyle.Fill;
            this.CustomTabSearchResult.Name = "CustomTabSearchResult";
            this.CustomTabSearchResult.SelectedIndexChanged += new System.EventHandler(this.CustomTabSearchResult_SelectedIndexChanged);
            this.lblNoResult.AutoSize = true;
            this.lblNoResult.Location = new Point(0, 40);
            this.lblNoResult.Name = "lblNoResult";
            this.lblNoResult.Visible = false;
            // 
            // backgroundWorkerStartSearch, bgWorkerOpenSavedResult
            // 
            this.backgroundWorkerStartSearch.WorkerSupportsCancellation = true;
            this.backgroundWorkerStartSearch.DoWork += new DoWorkEventHandler(this.backgroundWorkerStartSearch_DoWork);
            this.backgroundWorkerStartSearch.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.backgroundWorkerStartSearch_RunWorkerCompleted);
            this.bgWorkerOpenSavedResult.DoWork += new DoWorkEventHandler(this.bgWorkerOpenSavedResult_DoWork);
            this.bgWorkerOpenSavedResult.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.bgWorkerOpenSavedResult_RunWorkerCompleted);
            // 
            // SearchUserControl
            // 
            this.Controls.Add(this.splitContainer1);
            this.Size = new Size(900, 600);
            this.Load += new System.EventHandler(this.SearchUserControl_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.tableLayoutLeftPanel.ResumeLayout(false);
            this.tableLayoutLeftPanel.PerformLayout();
            this.toolStripSearch.ResumeLayout(false);
            this.toolStripSearch.PerformLayout();
            this.tabControl_Search.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
