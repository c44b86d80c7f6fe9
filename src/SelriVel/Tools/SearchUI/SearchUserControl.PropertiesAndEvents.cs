/*
 * Holds the search control's public settings, its events and its search start-up path. Most
 * settings are stored in static MessageClass fields, so they are shared through MessageClass
 * rather than kept per instance. A search starts by running one of two BackgroundWorkers: DoWork
 * clears the saved-result name and stops any running search off the calling thread.
 * RunWorkerCompleted then disables the other search inputs, builds the query builders, raises
 * AddLogEvent with the filled SearchDetails, and queues the business layer's StartSearch or
 * StartRegularExprSearch on the thread pool.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Text.RegularExpressions;
using System.Drawing;  
using System.Windows.Forms;

using SelriVel.Tools.SearchUI.Classes;
using SysFramework.Tools.SysMVPCommon;
using SysFramework.Widgets.SysMessagingPreviewList;
using SysFramework.Widgets.SysMessagingPreviewList.TabControls;

namespace SelriVel.Tools.SearchUI
{
    public partial class SearchUserControl : MVPUserControlView
    {
        #region Public-Properties

        /// <summary>
        /// Property to change the productname on runtime
        /// </summary>
        public string ProductName
        {
            // Reads and writes the static MessageClass.PRODUCT_NAME, so a change here is seen by
            // everything else that reads that static field, not just this instance.
            get { return MessageClass.PRODUCT_NAME; }
            set { MessageClass.PRODUCT_NAME = value; }
        }
        /// <summary>
        /// Property - Key = Header-Column name, value = Header-Column Image
        /// </summary>
        public Dictionary<string, Image> ColumnNamesAndTheirHeaderImages
        {
            // The getter and setter hand over the dictionary reference kept in the static
            // MessageClass field, so later edits to the dictionary through either side are visible
            // to both.
            get { return MessageClass.m_HeaderColNamesAndTheirImages; }
            set { MessageClass.m_HeaderColNamesAndTheirImages = value; }
        }

        /// <summary>
        /// Property - To show hide Pre-defined search
        /// </summary>
        public bool ShowPreDefinedSearch
        {
            // The setter only stores the flag and changes no controls itself.
            get { return m_ShowPreDefinedSearch; }
            set { m_ShowPreDefinedSearch = value; }
        }

        public bool ShowAdvanceSearch
        {
            get { return m_ShowAdvanceSearch; }
            set { m_ShowAdvanceSearch = value; }
        }

        public SysPreviewTabControl.TabsVisibilityDetails MailTabs
        {
            get { return m_MailTabsVisibility; }
            set { m_MailTabsVisibility = value; }
        }

        public SysPreviewTabControl.TabsVisibilityDetails AttachmentTabs
        {
            get { return m_AttachmentTabsVisibility; }
            set { m_AttachmentTabsVisibility = value; }
        }

        /// <summary>
        /// The logger is kept in a static MessageClass field and is the one LogError and LogInfo
        /// calls are expected to write through.
        /// </summary>
        public log4net.ILog AppLogObject
        {
            get { return MessageClass.m_objLogFile; }
            set { MessageClass.m_objLogFile = value; }
        }

        /// <summary>
        /// The getter returns the instance field, while the setter also writes the static
        /// MessageClass value, so the two can differ if the static value is changed elsewhere after
        /// this instance was created.
        /// </summary>
        public string GridViewHeaders_XMLFileName
        {
            get { return m_gridViewHeadersFileName; }
            set 
            {
                // The instance field starts as the static value at construction time, so setting
                // both here keeps them equal again.
                m_gridViewHeadersFileName = value;
                MessageClass.m_gridViewHeadersXMLFileName = value;
            }
        }

        public string Index_XMLFileName
        {
            // This file name is stored in MessageClass.m_FiltersXMLFileName, not in a field of
            // this control.
            get { return MessageClass.m_FiltersXMLFileName; }
            set { MessageClass.m_FiltersXMLFileName = value; }
        }

        public enumSearchState SearchState
        {
            get { return m_searchState; }
            set { m_searchState = value; }
        }

        /// <summary>
        /// Exposing this property so that user can attach his context menu strip object to search grid. 
        /// </summary>
        public ContextMenuStrip GridViewContextMenu
        {
            // The menu is only stored here; assigning it does not attach it to any grid in this
            // setter.
            get { return m_GridViewContextMenu; }
            set { m_GridViewContextMenu = value; }
        }

        /// <summary>
        /// ApplicationName Storage Path. 
        /// </summary>
        public string AppStoragePath
        {
            get { return MessageClass.m_AppStoragePath; }
            // Keeps only the file name of the current saved-results path and moves it under the
            // new folder, for example "res.xml" under "old" becomes "res.xml" under value; a null
            // value makes Path.Combine throw.
            set
            {
                MessageClass.m_AppStoragePath = value;

                // setting the path of search result xml file..
                string v_FileName = Path.GetFileName(MessageClass.m_SavedResultsFileName);
                MessageClass.m_SavedResultsFileName = Path.Combine(value, v_FileName);

                // The results file is created only when it is missing and m_objBusinessLogicLayer
                // already exists; otherwise nothing is created by this setter.
                if (!File.Exists(MessageClass.m_SavedResultsFileName) && m_objBusinessLogicLayer != null)
                {
                    m_objBusinessLogicLayer.CreateSearchResultFile(null);
                } 
            }
        }

        public string Image_NoPreviewAvailableFilePath
        {
            get { return MessageClass.str_Image_NoPreviewAvailableFilePath; }
            set { MessageClass.str_Image_NoPreviewAvailableFilePath = value; }
        }

        public string AttachmentIconPathXML
        {
            get { return MessageClass.m_AttachIconPathXML; }
            set { MessageClass.m_AttachIconPathXML = value; }
        }

        /// <summary>
        /// Sets and gets common font to the user control.
        /// </summary>
        public Font CommonFont
        {
            get { return MessageClass.m_font; }
            // Stores the font statically, then SetFont applies it to this control's Controls
            // collection; a wait cursor is shown meanwhile.
            set
            {
                try
                {
                    Cursor.Current = Cursors.WaitCursor;
                    MessageClass.m_font = value;

                    #region General Control
                    SetFont(MessageClass.m_font, this.Controls);
                    #endregion

                }
                catch (Exception ex)
                {
                    // Any failure while applying the font is logged and swallowed, so the setter
                    // never throws to the caller.
                    LogError(CLASS_NAME, "Set property: CommonFont", ex);
                }
                finally
                {
                    // Restoring the cursor in finally means it returns to normal even when SetFont
                    // fails.
                    Cursor.Current = Cursors.Default;
                }

            }
        }

        public string PreviewFolderPath
        {
            get { return m_PreviewFolderPath; }
            set { m_PreviewFolderPath = value; }
        }

        #endregion Public-Properties

        #region Events
        /// <summary>
        /// To stop search.
        /// </summary>
        public event StopSearchEngine OnStopSearchEngine;

        public event GetFolderIDs OnGetFolderID;

        public event SelectFolders OnSelectFolders;

        /// <summary>
        /// To invoke when search button on search control is clicked.
        /// </summary>
        public event StartSearchEventHandler OnSearchClick;

        /// <summary>
        /// Event which is raised just before the search is started.
        /// </summary>
        public event SearchProcessStarted OnSearchStarted;

        /// <summary>
        /// Event which is raised just after the search is completed.
        /// </summary>
        public event SearchProcessCompleted OnSearchCompleted;

        /// <summary>
        /// Event Raised when any object is being requested from the Search user control.
        /// </summary>
        public event requestResultObjectEventHandler OnResultRequest;
        #region Header Button Events

        public event ShowProcessing OnShowProcessing;

        public event HideProcessing OnHideProcessing;
        #endregion

        public event GetContextMenuObject OngettingContextMenuObj;

        /// <summary>
        /// Event which is raised on Regex search starts.
        /// </summary>
        public event SearchProcessKeywordStart OnProcessKeywordStart;

        /// <summary>
        /// Event which is raised on Regex search is completed.
        /// </summary>
        public event SearchProcessKeywordComplete OnProcessKeywordComplete;

        /// <summary>
        /// Event which is raised everytime new Search Keyword is created.
        /// This event provides the Keyword CSV file path for the main-app to do further actions with the CSV file.
        /// </summary>
        public event KeywordCSVNameAndList KeywordCSVNameAndKeywordList;

        /// <summary>
        /// Raised by the handlers below after GetSearchInObject has filled in which item types the
        /// search covers; it is raised even when the details object is null.
        /// </summary>
        public event AddLogDelegate AddLogEvent;

        /// <summary>
        /// Event to call when need to fetch fields which are to search in.(By default this event is not used)
        /// </summary>
        public event GetFieldsToSearchInDelegate GetFieldsToSearchInEvent;

        /// <summary>
        /// Raised when a saved search is chosen, before it replaces the results shown.
        /// </summary>
        public event SavedSearchResultsEventHandler OnCloseSearchEvent_SavedResults;

        /// <summary>
        /// Raised when the saved search has started to open.
        /// </summary>
        public event SavedSearchResultsEventHandler OnOpenSearchEvent_SavedResults;

        #endregion Events.

        #region Functions
        /// <param name="p_ID">Item id</param>
        /// <param name="p_resultItem"> Item Object </param>
        protected virtual void m_OnResultRequest(object p_ID, out object p_resultItem)
        {
            // An out parameter must be assigned on every path, so it is set to null first; with no
            // subscriber the caller receives null.
            p_resultItem = null;
            try
            {
                if (OnResultRequest != null)
                {
                    OnResultRequest(p_ID, out p_resultItem);
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "m_OnResultRequest", ex);
            }
            finally
            {
                p_ID = null;
            }
        }

        #endregion Functions
        #region Private-Members

        private object m_ProgressIndicatorLock = new object();

        /// <summary>
        /// Cleared at the start of every search in both DoWork handlers.
        /// </summary>
        private string m_savedResult_name = "";

        /// <summary>
        /// The default path of the grid view headers setting xml path
        /// </summary>
        private string m_gridViewHeadersFileName = MessageClass.m_gridViewHeadersXMLFileName;

        /// <summary>
        /// Contains DataSource(from where the mail has been fetched) path of the mail.
        /// We will use this path to check if opened mail and the current selected mail is from the same DataSource.
        /// </summary>
        private string m_PreviouslySelectedMailsEmlFilePath = String.Empty;

        /// <summary>
        /// These three strings are compared as tab page names elsewhere in the class; changing them
        /// requires matching the actual tab pages.
        /// </summary>
        private string m_TabPage_AdvanceSearch = "tabPage_AdvanceSearch";

        private string m_TabPage_PreDefinedSearch = "tabPage_PreDefined";

        private string m_TabPage_GeneralSearch = "tabPage_GeneralSearch";

        private Color m_Control_Default_Color = Color.FromArgb(227, 239, 255);
        #endregion Private-Members

        #region Constructor
        /// <param name="objParams">contains user control parameters</param>
        public SearchUserControl(SearchUserControlParams objParams)
        {
            // The order matters: AppStoragePath is set first so the saved-results path is rebased
            // before init runs, and the workers are wired only after init; an exception in any
            // step is logged and the remaining steps are skipped.
            try
            {  
                // Setting the common Storage Path for search and the saved result file name
                AppStoragePath = objParams.AppStoragePath;
                // ShowContacts is stored statically, so it applies through MessageClass rather
                // than to this instance only.
                MessageClass.ShowContacts = objParams.ShowContacts;
                init(objParams.IndexingFields_XML_FileName, objParams.GridViewHeaders_XML_FileName,
                    objParams.searchResultsArchivePath, objParams.LocalLibrary, objParams.SelectedLang);


                // Hiding filter control on application demand
                if (!objParams.ShowFilterControl)
                {
                    // The filter control stays visible unless the parameters ask to hide it.
                    visibleFilterControl(false);
                }

                if (objParams.DispalyOptions != null)
                {
                    // Display options are applied only when supplied; null leaves the defaults
                    // from init.
                    setDisplayOptions(objParams.DispalyOptions);
                }

                // Set Search category related background workers
                m_AdvanceSearchBackGroundWorker = new BackgroundWorker();
                // Cancellation support lets DoWork read CancellationPending; each worker's DoWork
                // stops the old search and its RunWorkerCompleted starts the new one.
                m_AdvanceSearchBackGroundWorker.WorkerSupportsCancellation = true;
                m_AdvanceSearchBackGroundWorker.DoWork += new DoWorkEventHandler(m_AdvanceSearchBackGroundWorker_DoWork);
                m_AdvanceSearchBackGroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(m_AdvanceSearchBackGroundWorker_RunWorkerCompleted);

                // The pre-defined worker is wired the same way as the advanced one but uses its
                // own handlers.
                m_PreDefinedSearchBackGroundWorker = new BackgroundWorker();
                m_PreDefinedSearchBackGroundWorker.WorkerSupportsCancellation = true;
                m_PreDefinedSearchBackGroundWorker.DoWork += new DoWorkEventHandler(m_PreDefinedSearchBackGroundWorker_DoWork);
                m_PreDefinedSearchBackGroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(m_PreDefinedSearchBackGroundWorker_RunWorkerCompleted);

                // Addition of Additional tab in search grid
                m_TabNameAndBackColor = new Dictionary<string, Color>();
            }
            catch (Exception ex)
            {
                // The class name is passed as the method name as well, because the failure belongs
                // to the constructor.
                LogError(CLASS_NAME, CLASS_NAME, ex);
            }
            finally
            {
                objParams = null;
            }
        }
        #endregion Constructor

        #region Event_Handlers
        /// <summary>
        /// Forwards the request to the host; with no subscriber it returns null and the caller gets
        /// no field list.
        /// </summary>
        private List<string> PreDefinedSearchUserControl_GetFieldsToSearchInEvent(RegularExpressionDetails p_ExpressionDetails)
        {
            if (GetFieldsToSearchInEvent != null)
            {
                return GetFieldsToSearchInEvent(p_ExpressionDetails);
            }

            return null;
        }

        /// <summary>
        /// Adds the selected item types to the details before passing them on; nothing is raised
        /// when the host has not subscribed.
        /// </summary>
        private void AdvanceSearchUserControl_AddLogEvent(SearchDetails objSearchDetails)
        {
            string _Method_Name = "AdvanceSearchUserControl_AddLogEvent";
            try
            {
                if (AddLogEvent != null)
                {
                    if (objSearchDetails != null)
                    {
                        objSearchDetails.objSearchIn = GetSearchInObject();
                    }
                    AddLogEvent(objSearchDetails);
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, _Method_Name, ex);
            }
            finally
            {
                objSearchDetails = null;
            }
        }

        /// <summary>
        /// Same forwarding as the advanced handler, for the pre-defined search control.
        /// </summary>
        private void PreDefinedSearchUserControl_AddLogEvent(SearchDetails objSearchDetails)
        {
            string _Method_Name = "PreDefinedSearchUserControl_AddLogEvent";
            try
            {
                if (AddLogEvent != null)
                {
                    if (objSearchDetails != null)
                    {
                        objSearchDetails.objSearchIn = GetSearchInObject();
                    }
                    AddLogEvent(objSearchDetails);
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, _Method_Name, ex);
            }
            finally
            {
                objSearchDetails = null;
            }
        }

        /// <summary>
        /// Builds the Mails, Attachments and Contacts flags from the business layer's selected item
        /// types; only entries whose value is true are counted, and types other than these three
        /// are ignored.
        /// </summary>
        private SearchIn GetSearchInObject()
        {
            string _Method_Name = null;
            SearchIn objSearchIn = new SearchIn();
            try
            {
                // When the business layer or its selection is missing, the returned SearchIn keeps
                // its default values.
                if (m_objBusinessLogicLayer != null &&
                   m_objBusinessLogicLayer.m_selectedMessagingItemType != null)
                {
                    foreach (KeyValuePair<MessagingItemType, Boolean> keyPair in m_objBusinessLogicLayer.m_selectedMessagingItemType)
                    {
                        if (keyPair.Value)
                        {
                            // Names are compared in lower case, so, for example, a MAIL key with
                            // value true sets only Mails.
                            if (keyPair.Key.ToString().ToLower() == MessagingItemType.MAIL.ToString().ToLower())
                            {
                                objSearchIn.Mails = true;
                            }
                            else if (keyPair.Key.ToString().ToLower() == MessagingItemType.ATTACHMENT.ToString().ToLower())
                            {
                                objSearchIn.Attachments = true;
                            }
                            else if (keyPair.Key.ToString().ToLower() == MessagingItemType.CONTACTITEM.ToString().ToLower())
                            {
                                objSearchIn.Contacts = true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, _Method_Name, ex);
            }
            finally
            {
                _Method_Name = null;
            }

            return objSearchIn;
        }

        /// <summary>
        /// Runs after DoWork has stopped the previous search, so the new search is built and queued
        /// only once the old one has been stopped.
        /// </summary>
        private void m_PreDefinedSearchBackGroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            SearchDetails objSearchDetails = null;
            try
            {
                // DoWork copies CancellationPending into e.Cancel, so a cancelled run skips
                // starting the search entirely.
                if (!e.Cancelled)
                {
                    // Records the type statically before the UI changes so other code can tell
                    // which tab started this search.
                    MessageClass.m_SearchTypeWhenSearchWasClicked = SearchType.PreDefined;
                    DisableControlsOnStartSearch(SearchType.PreDefined);
                    UpdateUI_SearchStarted();

                    // The pre-defined search uses one query builder; it becomes the only item in
                    // the list below.
                    QueryBuilderClass objQueryBuilder = GenerateQueryBuilderForPreDefinedSearch();

                    if (AddLogEvent != null)
                    {
                        objSearchDetails = PreDefinedSearchUserControl.GetSearchDetails();
                        if (objSearchDetails != null)
                        {
                            objSearchDetails.objSearchIn = GetSearchInObject();
                            // The search type is set here because GetSearchDetails alone does not
                            // say which tab produced the details.
                            objSearchDetails.objSearchType = SearchType.PreDefined;
                        }
                        AddLogEvent(objSearchDetails);
                    }

                    StartSearchParams objStartSearchParams = new StartSearchParams();
                    // Unlike the advanced path, no folder ID array or regex field names are set
                    // for this search.
                    objStartSearchParams.objSearchMode = PrinoVex.ISearch.ISearch.SearchMode.PreciseSearch;
                    objStartSearchParams.objQueryBuilders = new System.Collections.ArrayList();
                    objStartSearchParams.objQueryBuilders.Add(objQueryBuilder);
                    objStartSearchParams.searchType = SearchType.PreDefined;

                    // StartSearch runs on a pool thread so this handler returns at once;
                    // exceptions inside it are not caught by this try block.
                    ThreadPool.QueueUserWorkItem(new WaitCallback(m_objBusinessLogicLayer.StartSearch), objStartSearchParams);                    
                }
            }
            catch (Exception ex)
            { 
                LogError(CLASS_NAME, "m_PreDefinedSearchBackGroundWorker_RunWorkerCompleted", ex);
            }
            finally
            {
                objSearchDetails = null;
            }
        }

        /// <summary>
        /// Clears the inputs of the tab that is not running the search; for PreDefined or Advance,
        /// ResetAll runs only when that other control exists, Both resets both controls without
        /// ResetAll, and any other value does nothing.
        /// </summary>
        private void ResetDataOfOtherSearchTabControls(SearchType p_CurrentSearchType)
        {
            try
            {
                if (p_CurrentSearchType == SearchType.PreDefined)
                {
                    if (AdvanceSearchUserControl != null)
                    {
                        AdvanceSearchUserControl.ResetValues();
                        ResetAll();
                    }
                }
                else if (p_CurrentSearchType == SearchType.Advance)
                {
                    if (PreDefinedSearchUserControl != null)
                    {
                        PreDefinedSearchUserControl.ResetValues();
                        ResetAll();
                    }
                }
                else if (p_CurrentSearchType == SearchType.Both)
                {
                    if (AdvanceSearchUserControl != null)
                    {
                        AdvanceSearchUserControl.ResetValues();
                    }

                    if (PreDefinedSearchUserControl != null)
                    {
                        PreDefinedSearchUserControl.ResetValues();
                    }
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "ResetDataOfOtherSearchTabControls", ex);
            }
        }

        /// <summary>
        /// Runs on the worker thread; StopSearch(false) is awaited here so the old search is
        /// stopped before the completed handler queues a new one.
        /// </summary>
        private void m_PreDefinedSearchBackGroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                m_savedResult_name = string.Empty;
                StopSearch(false);
                // Passing CancellationPending on lets the completed handler see e.Cancelled and
                // skip the start.
                e.Cancel = m_PreDefinedSearchBackGroundWorker.CancellationPending;
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "m_PreDefinedSearchBackGroundWorker_DoWork", ex);
            }   
        }

        /// <summary>
        /// Same sequence as the pre-defined handler, but the query builders come from the advanced
        /// tab and the search is started as a regular-expression search.
        /// </summary>
        private void m_AdvanceSearchBackGroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            SearchDetails objSearchDetails = null;
            try
            {
                MessageClass.m_SearchTypeWhenSearchWasClicked = SearchType.Advance;
                DisableControlsOnStartSearch(SearchType.Advance);
                UpdateUI_SearchStarted();

                List<string> _RegexFieldNames = null;
                // Also waits for the folder-ID thread, so m_folderIdArray is read below only after
                // that thread has finished.
                object objadvSearchQueryBuilderList = GenerateQueryBuilderForAdvanceSearch(out _RegexFieldNames);


                if (AddLogEvent != null)
                {
                    // Details come from the advanced tab here, so only its inputs are logged.
                    objSearchDetails = AdvanceSearchUserControl.GetSearchDetails();
                    if (objSearchDetails != null)
                    {
                        objSearchDetails.objSearchIn = GetSearchInObject();
                        objSearchDetails.objSearchType = SearchType.Advance;
                    }
                    AddLogEvent(objSearchDetails);
                }

                StartSearchParams objStartSearchParams = new StartSearchParams();
                // The cast keeps the ArrayList from GenerateQueryBuilderForAdvanceSearch; if
                // generation failed, the list is null and the search is still queued with it.
                objStartSearchParams.objQueryBuilders = (System.Collections.ArrayList)objadvSearchQueryBuilderList;
                objStartSearchParams.folderIdArray = m_folderIdArray;
                objStartSearchParams.objSearchMode = PrinoVex.ISearch.ISearch.SearchMode.PreciseSearch;
                objStartSearchParams.searchType = SearchType.Advance;
                // Field names collected while building the queries tell StartRegularExprSearch
                // which fields the regex terms apply to.
                objStartSearchParams.RegexFieldNames = _RegexFieldNames;
                
                // Queued on the thread pool like the pre-defined search, so failures inside
                // StartRegularExprSearch are not logged by this catch.
                ThreadPool.QueueUserWorkItem(new WaitCallback(m_objBusinessLogicLayer.StartRegularExprSearch), objStartSearchParams);                

            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "m_AdvanceSearchBackGroundWorker_RunWorkerCompleted", ex);
            }
            finally
            {
                objSearchDetails = null;
            }
           
        }

        /// <summary>
        /// Calls from other threads are sent to the control's thread with Invoke, which waits until
        /// the controls have been changed.
        /// </summary>
        private void DisableControlsOnStartSearch(SearchType searchType)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new DisableControlsOnStartSearchDelegate(DisableControlsOnStartSearch), searchType);
                }
                else
                {
                    // Advance disables the pre-defined tab and both filter panels; PreDefined
                    // disables the advanced tab and the panels; Both disables both tabs but leaves
                    // the panels enabled.
                    if (searchType == SearchType.Advance)
                    {
                        if (PreDefinedSearchUserControl != null)
                        {
                            PreDefinedSearchUserControl.Enabled = false;
                        }
                        pnlFilter.Enabled = false;
                        pnlGlobalFilter.Enabled = false;
                    }
                    else if (searchType == SearchType.PreDefined)
                    {
                        if (AdvanceSearchUserControl != null)
                        {
                            AdvanceSearchUserControl.Enabled = false;
                        }
                        pnlFilter.Enabled = false;                        
                        pnlGlobalFilter.Enabled = false;
                    }
                    else if (searchType == SearchType.Both)
                    {
                        if (PreDefinedSearchUserControl != null)
                        {
                            PreDefinedSearchUserControl.Enabled = false;
                        }
                        if (AdvanceSearchUserControl != null)
                        {
                            AdvanceSearchUserControl.Enabled = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "DisableControlsOnStartSearch", ex);
            }
        }

        /// <summary>
        /// Re-enables every input that DisableControlsOnStartSearch may have turned off, whatever
        /// search type was used, again using Invoke when called from another thread.
        /// </summary>
        private void EnableControlsOnStopSearch()
        {
            try
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new NoParamDelegate(EnableControlsOnStopSearch));
                }
                else
                {
                    if (PreDefinedSearchUserControl != null)
                    {
                        PreDefinedSearchUserControl.Enabled = true;
                    }
                    pnlFilter.Enabled = true;
                    pnlGlobalFilter.Enabled = true;

                    if (AdvanceSearchUserControl != null)
                    {
                        AdvanceSearchUserControl.Enabled = true;
                    }
                    pnlFilter.Enabled = true;
                    pnlGlobalFilter.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "EnableControlsOnStopSearch", ex);
            }
        }

        /// <summary>
        /// Unlike the pre-defined DoWork, this one does not set e.Cancel, so its completed handler
        /// is not told about a cancellation.
        /// </summary>
        private void m_AdvanceSearchBackGroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                m_savedResult_name = string.Empty;
                StopSearch(false);
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "m_AdvanceSearchBackGroundWorker_DoWork", ex);
            }
        }

        /// <summary>
        /// Measures and returns the Query Builder object for advance search
        /// </summary>
        private System.Collections.ArrayList GenerateQueryBuilderForAdvanceSearch(out List<string> RegexFieldNames)
        {
            // Returns null, and leaves RegexFieldNames null, when the advanced control is missing
            // or an exception is logged.
            System.Collections.ArrayList objadvSearchQueryBuilderList = null;
            RegexFieldNames = null;
            try
            {
                LogInfo(CLASS_NAME, "GenerateQueryBuilderForAdvanceSearch", "Start");
                 
                // Folder IDs are fetched on a separate thread while the query builders are
                // generated, and that thread is joined before returning.
                Thread objThreadGetFolderId = new Thread(GetFolderIDArray);
                objThreadGetFolderId.Name = "ThreadGetFolderId";
                objThreadGetFolderId.Start();

                if (AdvanceSearchUserControl != null)
                {
                    objadvSearchQueryBuilderList = AdvanceSearchUserControl.GenerateQueryBuilderClass(out RegexFieldNames);
                }

                //After GetFolderId call will join, else folder Id array will be empty
                if (objThreadGetFolderId.IsAlive)
                {
                    objThreadGetFolderId.Join();
                }

            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "GenerateQueryBuilderForAdvanceSearch", ex);
            }
            return objadvSearchQueryBuilderList;
        }
        #endregion Event_Handlers
    }
}
