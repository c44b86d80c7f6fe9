/*
 * Declares the state of a search panel built on MVPUserControlView: the Windows Forms controls for
 * the query, the result tabs, the filters and the toolbar, plus a BusinessLogic reference, the
 * current search state and search type, four BackgroundWorker fields and a group of delegate
 * handler slots. It also imports two Win32 functions, one that frees GDI handles and one that
 * reads the focused window. The only behaviour shown is Dispose, which releases the components
 * container and then hands off to the base class.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Timers;

using SysFramework.Tools.SysMVPCommon;


using CG.Controls.Grid;
using SelriVel.Tools.SearchUI.Classes;
using SelriVel.Tools.SearchUI.UserControls;
using System.Runtime.CompilerServices;
using SysFramework.Widgets.SysMessagingPreviewList.TabControls;

namespace SelriVel.Tools.SearchUI
{
    public partial class SearchUserControl : MVPUserControlView
    {
        #region VARIABLE(S)

        /// <summary>
        /// A compile-time constant that matches the type's name, so its value is copied into each
        /// place that uses it.
        /// </summary>
        private const string CLASS_NAME = "SearchUserControl";

        /// <summary>
        /// Container for designer-created components. Dispose releases it only when it is non-null.
        /// </summary>
        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private TableLayoutPanel tableLayoutLeftPanel;
        private Panel panel1;
        private Label lblSearch;
        private Button button1;
        private Button btnSearch;
        private Button button2;
        private TextBox txtSearchString;
        private TextBox textBox1;
        private bool m_CheckAll;
        private Panel pnlSettings;
        private Panel panel2;
        private Panel panel3;
        private Label lblResult;
        private Label lblFoundItems;
        private Label lblFoundItems_;
        private ComboBox comboBox1;
        private Panel pnlSearchResult;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.DataGridViewTextBoxColumn Criteria;
        private int m_referenceCountProgressIndicator;
        private TabControl CustomTabSearchResult;
        private Button btnSearchProgress;
        private Label lblNoResult;
        private Button btnLoadWordsFromFile;

        private Panel pnlGlobalFilter;

        private BusinessLogic m_objBusinessLogicLayer;

        /// <summary>
        /// Starts as null rather than as an empty list, so any code that reads it has to handle
        /// null. Its items are typed as Object, so the list does not fix one id type.
        /// </summary>
        private List<Object> m_folderIdArray = null;

        private enumSearchState m_searchState;

        private Button btnOpenSavedResult;
        private Button btnSaveResult;
        private ToolStrip toolStripSearch;
        private ToolStripDropDownButton toolStripDropDownButton1;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem openSavedSearchResultsToolStripMenuItem;
        private ToolStripMenuItem saveSearchResultToolStripMenuItem;
        private ToolStripMenuItem startSearchToolStripMenuItem;
        private ToolStripMenuItem closeSearchResultsToolStripMenuItem;
        private ToolStripMenuItem stopSearchToolStripMenuItem;
        private ToolStripButton btnStartNewSearch;
        private ToolStripButton btnStopSearch;
        private ToolStripButton btnCloseSearchResults;
        private ToolStripButton btnOpenSavedSearchResults;
        private ToolStripButton btnSaveSearchResult;
        private ContextMenuStrip m_GridViewContextMenu;
        /// <summary>
        /// Starts as an empty string rather than null, so string calls on it do not throw before a
        /// path is assigned.
        /// </summary>
        private string m_PreviewFolderPath = string.Empty;

        /// <summary>
        /// Null until assigned. It is keyed by string with the default comparer, which is ordinal
        /// and case-sensitive, so two names that differ only in case are separate keys.
        /// </summary>
        private Dictionary<string, TabPage> m_resultTabPages;

        /// <summary>
        /// A BackgroundWorker runs DoWork on a thread-pool thread. When started from the UI thread,
        /// it raises ProgressChanged and RunWorkerCompleted back on that thread, so those handlers
        /// can touch controls.
        /// </summary>
        private System.ComponentModel.BackgroundWorker m_AdvanceSearchBackGroundWorker;
        private System.ComponentModel.BackgroundWorker m_PreDefinedSearchBackGroundWorker;

        private Button btnExpandQueryBuilder;
        private Button btnStopCurrentSearch;
        private ToolStripButton toolStripButtonAutoPreview;
        private ToolStripSeparator toolStripSeparator2;
        private PictureBox pictureBoxProgressIndicator;
        private Label lblLoadingResultCount;
        private BackgroundWorker backgroundWorkerStartSearch;
        private ToolStripSplitButton toolStripSplitButtonSave;
        private ToolStripMenuItem saveToolStripMenuItem;
        private ToolStripMenuItem saveAsToolStripMenuItem;
        private Label lblStartIndex;
        private Label lblEndIndex;

        private NonFlickerSplitContainer splitContainer1;

        private float m_Control_Prev_ExpansionHeight;
        private BackgroundWorker bgWorkerOpenSavedResult;
        private PictureBox pictureBoxShowProgress;

        private Panel pnlFilter;
        private ToolStripButton toolStripButtonSearchSettings;
        private ToolStripSeparator toolStripSeparator3;
        private Label lblProcessing;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripButton toolStripBtn_AddKeywords;
        private TabControl tabControl_Search;
        private TabPage tabPage_GeneralSearch;
        private TableLayoutPanel tableLayoutPnl_GeneralSearch;
        private TabPage tabPage_PreDefined;
        private TabPage tabPage_AdvanceSearch;
        private PreDefinedSearch PreDefinedSearchUserControl;
        private AdvanceSearch AdvanceSearchUserControl;

        public CheckBox checkAllItem;
        private Dictionary<string, Color> m_TabNameAndBackColor;

        /// <summary>
        /// Each new instance begins in General search mode.
        /// </summary>
        SearchUserControl.SearchType m_CurrentSearchType = SearchUserControl.SearchType.General;

        #endregion

        #region NATIVE METHOD(S)

        /// <summary>
        /// Frees a GDI object handle, such as one from Bitmap.GetHbitmap, which the garbage
        /// collector does not reclaim. It returns false if the handle is invalid or is still
        /// selected into a device context.
        /// </summary>
        [DllImport("Gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);
        /// <summary>
        /// Returns the handle of the window with keyboard focus only if that window belongs to the
        /// calling thread's message queue; otherwise it returns IntPtr.Zero.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr GetFocus();

        #endregion

        #region VARIABLE(S)

        /// <summary>
        /// Null until assigned. It maps header column names to images, and the images are not
        /// disposed in Dispose below.
        /// </summary>
        private Dictionary<string, Image> m_HeaderColNamesAndTheirImages;

        #region VISIBILITY

        bool m_ShowPreDefinedSearch;
        bool m_ShowAdvanceSearch;

        SysPreviewTabControl.TabsVisibilityDetails m_MailTabsVisibility;
        SysPreviewTabControl.TabsVisibilityDetails m_AttachmentTabsVisibility;

        SysMailPreviewTabControl m_MailPreviewTabControl;
        SysContactPreviewTabControl m_ContactPreviewTabControl;
        SysAttachmentPreviewTabControl m_AttachmentPreviewTabControl;

        #endregion

        #region FORMS

        FiltersUserControl m_filterUserControl;

        AcceptSearchResultName m_FormAcceptSearchResultName;
        SavedSearchResultsForm m_SavedSearchResultsForm;
        SearchSettingsForm m_searchSettingsForm;

        #endregion

        #region DELEGATES

        /// <summary>
        /// Every handler slot starts as null. Invoking a null delegate throws
        /// NullReferenceException, so each call needs a null check or ?.Invoke.
        /// </summary>
        StopSearchEngine m_StopSearchEngineHandler = null;
        GetFolderIDs m_GetFolderIDsHandler = null;
        SelectFolders m_SelectFoldersHandler = null;
        StartSearchEventHandler m_StartSearchHandler = null;
        SearchProcessStarted m_SearchProcessStartedHandler = null;
        SearchProcessCompleted m_SearchProcessCompletedHandler = null;
        requestResultObjectEventHandler m_RequestResultObjectHandler = null;
        ShowProcessing m_ShowProcessingHandler = null;
        HideProcessing m_HideProcessingHandler = null;
        GetContextMenuObject m_GetContextMenuObjectHandler = null;
        SearchProcessKeywordStart m_SearchProcessKeywordStartHandler = null;
        SearchProcessKeywordComplete m_SearchProcessKeywordCompleteHandler = null;
        KeywordCSVNameAndList m_KeywordCSVNameAndListHandler = null;
        AddLogDelegate m_AddLogHandler = null;
        GetFieldsToSearchInDelegate m_GetFieldsToSearchInHandler = null;

        #endregion

        #endregion

        /// <summary>
        /// Standard dispose pattern. disposing is true when called from Dispose() and false when
        /// called from a finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed objects are released only on the disposing path, because on the finalizer
            // path they may already have been finalized. The null check covers a control whose
            // container was never created.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // Runs whether or not disposing is true, so the base control always releases its own
            // window handle and resources.
            base.Dispose(disposing);
        }
    }
}
