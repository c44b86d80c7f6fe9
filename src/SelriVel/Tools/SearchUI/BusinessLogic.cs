/*
 * Drives the back end of the search screen. It turns a query builder's filters into per-item-type
 * engine queries and sends them through the OnSearchClick event. The returned results are
 * de-duplicated and handed to mail, attachment and contact processors, which fill paged tables on
 * thread-pool threads. Each run is tied together by a GUID in m_searchID: StopSearch clears it and
 * then waits on isSearchEngineBusy and on each processor's stop event, so late results are
 * dropped. The class also builds highlighting tokens from the filters to mark matches in the HTML
 * preview and the short auto-preview text, and it saves and reopens whole result sets through a
 * binary-serialized SearchStore file.
 */
#region Namespaces
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using SelriVel.UI.MailPreview;
using System.Drawing;
using SelriVel.Tools.SearchUI.ProcessResultItem;
using System.Text.RegularExpressions;
using System.Data;
using SearchEngineInterface = PrinoVex.ISearch.ISearch;
using PrinoVex.ISearch;
using Filter = PrinoVex.ISearch.ISearch.Filter;
using static SelriVel.Tools.SearchUI.UserControls.AdvanceSearch;
using static SelriVel.Tools.SearchUI.UserControls.PreDefinedSearch;
using Microsoft.Win32;
using System.Text;
#endregion

namespace SelriVel.Tools.SearchUI
{
    /// <summary>
    /// Provide logic operations like building results,saving results etc. of search result control
    /// </summary>
    internal class BusinessLogic
    {
        #region Variables

        /// <summary>
        /// Used as the class name in every LogError and LogInfo call here; the constructors also
        /// pass it as the method name.
        /// </summary>
        private const string CLASS_NAME = "BusinessLogic";
        /// <summary>
        /// Contains the name of the current saved results.
        /// </summary>
        private string m_currentResultName = "";

        /// <summary>
        /// It contains the saved result name string list.
        /// </summary>
        private List<string> m_savedResultNamesList;

        /// <summary>
        /// It contains the search query string.
        /// </summary>
        private string m_searchID;

        /// <summary>
        /// Contaisn the chars which are to be excluded while genrating the search query.
        /// </summary>
        private List<char> m_charsToExclude = new List<char> { '\t', '\n', '\r', ',' , ';' };

        /// <summary>
        /// It contains the advance search filter in the list of SearchEngine filters.
        /// </summary>
        private List<Filter> m_FilterList;

        /// <summary>
        /// It contains query builder object for building search query.
        /// </summary>
        internal QueryBuilderClass m_objQueryBuilder;

        /// <summary>
        /// It contains all the tokens which are to be highlighted.
        /// </summary>
        private Dictionary<MessagingItemType, MultimapDictionary> m_highlightingTokensDictionary;

        /// <summary>
        /// Number of engine calls now in flight. It changes only through Interlocked in the two
        /// StartItemSearch overloads, and their finally blocks set isSearchEngineBusy once it is
        /// zero or below.
        /// </summary>
        private int m_searchEngineQueryCount = 0;
        /// <summary>
        /// Signaled means no search is running. It starts signaled so StopSearch does not block
        /// before the first search. StartSearch and StartRegularExprSearch reset it before querying
        /// and set it afterwards, and StopSearch waits on it before stopping the processors.
        /// </summary>
        ManualResetEvent isSearchEngineBusy = new ManualResetEvent(true);

        /// <summary>
        /// The three processors are created on first use by the createObject_ methods and wired to
        /// this class's handlers once. Later searches reuse them after Reset(), so the handlers are
        /// not attached twice. StopSearch and SaveSearchResult read these fields and may find them
        /// still null.
        /// </summary>
        private SelriVel.Tools.SearchUI.ProcessResultItem.ProcessMailResult m_ProcessMailResultItem = null;
        private SelriVel.Tools.SearchUI.ProcessResultItem.ProcessAttachmentResult m_ProcessAttachmentResult = null;
        private SelriVel.Tools.SearchUI.ProcessResultItem.ProcessContactResult m_ProcessContactResult = null;

        ArrayList m_QueryBuilders = null;

        /// <summary>
        /// It contains the messaging item types which are selected for searching.
        /// </summary>
        internal Dictionary<MessagingItemType, bool> m_selectedMessagingItemType { get; set; }
        #endregion

        #region Delegates

        internal delegate void delegate_enableResultSet(string p_tableName);
        /// <summary>
        /// Raised from ProcessResultItem_OnHideProcessing just before OnHideDataTableProcessing,
        /// with the same table name.
        /// </summary>
        internal event delegate_enableResultSet OnEnableResultSet = null;

        /// <summary>
        /// The handler performs the engine query. It gets the filters, search mode and duplicate
        /// setting in SearchParams and must assign the out array, which may be null or empty when
        /// nothing matches.
        /// </summary>
        internal delegate void StartSearchButtonClick(SearchParams p_params, out SearchEngineInterface.Result[] p_ResultArray);
        /// <summary>
        /// Without a handler, StartSearch and StartRegularExprSearch run no query. StartItemSearch
        /// calls it without a null check and relies on its callers having checked.
        /// </summary>
        internal event StartSearchButtonClick OnSearchClick = null;

        internal delegate object GetResultObject(object p_ID);
        /// <summary>
        /// Asked by the processors, through ProcessResultItem_OnGetResultObject, to turn an item id
        /// into its full object; with no handler they receive null.
        /// </summary>
        internal event GetResultObject OnGetResultObject = null;

        /// <summary>
        /// Forwarded from the mail and attachment processors, and from the contact processor's
        /// OnCreateView with a null column dictionary.
        /// </summary>
        internal delegate void DataTableCreated(DataTableWithPaging p_dataTableWithPaging, Dictionary<string, ClassDataTable.GridViewHeaderDetails> visibleColumnsDictionary);
        internal event DataTableCreated OnDataTableCreated = null;

        internal delegate void searchCompleted();
        /// <summary>
        /// Raised when a search, a saved-result open or a keyword load ends. OpenSearchResult and
        /// ProcessKeyWordSearchResult raise it from finally, so it also follows a failure there.
        /// </summary>
        internal event searchCompleted OnSearchCompleted = null;

        internal delegate void StopSearchEngine();
        /// <summary>
        /// Raised by StopSearch before it waits on isSearchEngineBusy; that wait only returns once
        /// the engine call holding the search thread has come back.
        /// </summary>
        internal event StopSearchEngine OnStopSearchEngine = null;

        internal delegate void searchStoped();
        internal event searchStoped OnSearchStoped = null;

        internal delegate void LoadFilters(string p_name, QueryBuilderClass p_objQueryBuilder);
        /// <summary>
        /// Raised by OpenSearchResult for a saved General search, with the saved name and the
        /// restored query builder.
        /// </summary>
        internal event LoadFilters OnLoadFilters = null;

        internal delegate void UpdateFoundResultItemCount(int p_resultCount);
        /// <summary>
        /// Receives the total found count. For a live search this is the sum of de-duplicated
        /// per-type counts; when a saved result or keyword file is loaded it is the sum of the raw
        /// array lengths.
        /// </summary>
        internal event UpdateFoundResultItemCount OnUpdateFoundResultItemCount = null;

        internal delegate void dEnableLoadingToolStrip();

        /// <summary>
        /// Raised through ShowToolStripProgressOnStatucStrip; DisableLoadingToolStrip below is
        /// raised through HideToolStripProgressOnStatucStrip.
        /// </summary>
        internal event dEnableLoadingToolStrip EnableLoadingToolStrip = null;

        internal delegate void dDisableLoadingToolStrip();

        internal event dDisableLoadingToolStrip DisableLoadingToolStrip = null;

        internal delegate void ShowDataTableProcessing(string p_tableName);
        /// <summary>
        /// Both processing events are forwarded from the processors' show and hide callbacks with
        /// the table's name.
        /// </summary>
        internal event ShowDataTableProcessing OnShowDataTableProcessing = null;

        internal delegate void HideDataTableProcessing(string p_tableName);
        internal event HideDataTableProcessing OnHideDataTableProcessing = null;

        /// <summary>
        /// Forwarded unchanged from the processors' OnDataTableUpdated with the updated row range.
        /// </summary>
        internal delegate void DataTableUpdated(int p_start, int p_end);
        internal event DataTableUpdated OnDataTableUpdated = null;

        internal delegate void LoadAdvanceSearchFiltersDelegate(string SavedResultName, System.Collections.Generic.List<PrinoVex.ISearch.ISearch.Filter> FolderFilters, System.Collections.ArrayList FilterDetails);
        internal event LoadAdvanceSearchFiltersDelegate LoadAdvanceSearchFiltersEvent = null;

        internal delegate void LoadPreDefinedSearchFiltersDelegate(string SavedResultName, System.Collections.Generic.List<PrinoVex.ISearch.ISearch.Filter> FolderFilters, System.Collections.ArrayList FilterDetails);
        internal event LoadPreDefinedSearchFiltersDelegate LoadPreDefinedSearchFiltersEvent = null;

        internal delegate System.Collections.ArrayList GetDynamicFilterDetailsDelegate();
        /// <summary>
        /// SaveSearchResult calls this for Advance searches, and GetPreDefinedFilterDetailsEvent
        /// for PreDefined ones, to store the UI's filter details. With no handler, the saved entry
        /// gets null details.
        /// </summary>
        internal event GetDynamicFilterDetailsDelegate GetDynamicFilterDetailsEvent = null;

        internal delegate System.Collections.ArrayList GetPreDefinedFilterDetailsDelegate();
        internal event GetPreDefinedFilterDetailsDelegate GetPreDefinedFilterDetailsEvent = null;

        internal delegate string GetActualFieldNameDelegate(string FieldName);
        /// <summary>
        /// Maps a filter's Operand1 to the key under which createHighlightingTokens stores that
        /// filter's tokens. Without a handler, Operand1 itself is the key.
        /// </summary>
        internal event GetActualFieldNameDelegate GetActualFieldNameEvent = null;

        internal delegate void ShowOrHideTopCheckBoxDelegate(bool Visible);
        /// <summary>
        /// Given true when an opened saved result holds at least one item, false otherwise.
        /// </summary>
        internal event ShowOrHideTopCheckBoxDelegate ShowOrHideTopCheckBoxEvent = null;

        internal delegate System.Collections.Generic.List<string> GetRegexColNamesForAdvanceSearchDelegate();
        /// <summary>
        /// Advance searches save the regex column names returned here. Opening such a result hands
        /// them back through SetRegexColNamesOnOpenSearchResultsForAdvanceSearchEvent.
        /// </summary>
        internal event GetRegexColNamesForAdvanceSearchDelegate GetRegexColNamesForAdvanceSearchEvent = null;

        internal delegate void SetRegexColNamesOnOpenSearchResultsForAdvanceSearchDelegate(System.Collections.Generic.List<string> RegexFieldNames);
        internal event SetRegexColNamesOnOpenSearchResultsForAdvanceSearchDelegate SetRegexColNamesOnOpenSearchResultsForAdvanceSearchEvent = null;
        
        #endregion

        #region Constructor

        /// <summary>
        /// It initialize the object for Business Logic class.
        /// </summary>        
        internal BusinessLogic(string p_savedResultsFileName)
        {
            m_currentResultName = "";

            try
            {
                // Runs before the file read so m_selectedMessagingItemType is set even if reading
                // fails. The read keeps no result. When the file is missing, BinaryDesirialize
                // writes an empty store to MessageClass.m_SavedResultsFileName, so constructing
                // with a path also makes sure that file exists.
                CreateFilterCriteriaDictionary();

                //Read the serialized file.
                BinaryDesirialize(p_savedResultsFileName);
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, CLASS_NAME, ex);
            }
        }

        /// <summary>
        /// Builds only the item-type selection and leaves the saved-results file untouched.
        /// </summary>
        internal BusinessLogic()
        {
            m_currentResultName = "";

            try
            {
                CreateFilterCriteriaDictionary();
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, CLASS_NAME, ex);
            }
        }

        /// <summary>
        /// Marks which item types a search covers. Contacts are added only when
        /// MessageClass.ShowContacts is set; mail and attachments are always added as selected.
        /// StartItemSearch checks this dictionary with ContainsKey before each per-type query, so a
        /// missing contact key skips the contact search.
        /// </summary>
        private void CreateFilterCriteriaDictionary()
        {
            m_selectedMessagingItemType = new Dictionary<MessagingItemType, bool>();
            //Take the decision about search in Mail and Attachments                        
            if (MessageClass.ShowContacts)
            {
                m_selectedMessagingItemType.Add(MessagingItemType.CONTACTITEM, true);
            }
            m_selectedMessagingItemType.Add(MessagingItemType.MAIL, true);
            m_selectedMessagingItemType.Add(MessagingItemType.ATTACHMENT, true);
        }

        /// <summary>
        /// Walks every process on the machine and passes those with one of three exact,
        /// case-sensitive names to KillIfSubProcess, which ends only this program's children. A
        /// failure inside KillIfSubProcess is logged there and the walk goes on. An exception from
        /// GetProcesses or from reading a name ends the walk.
        /// </summary>
        public void KillAllRelatedSubProcesses()
        {
            try
            {
                System.Diagnostics.Process[] AllProcesses = System.Diagnostics.Process.GetProcesses();

                foreach (System.Diagnostics.Process proccess in AllProcesses)
                {
                    #region This is used for kill Excel Processes
                    if (proccess.ProcessName.Equals("EXCEL"))
                    {
                        KillIfSubProcess(proccess);
                    }
                    #endregion This is used for kill Excel Processes

                    #region This is used for kill Word Processes
                    if (proccess.ProcessName.Equals("WINWORD"))
                    {
                        KillIfSubProcess(proccess);
                    }
                    #endregion This is used for kill Word Processes

                    #region This is used for kill Powerpoint Processes
                    if (proccess.ProcessName.Equals("POWERPNT"))
                    {
                        KillIfSubProcess(proccess);
                    }
                    #endregion                    
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "ShowAttachmentPreview", ex);
            }
        }

        /// <summary>
        /// Ends the process only when this program started it: its parent id, the fourth field of
        /// /proc/[id]/stat, is this program's. Where that file is missing nothing shows the process
        /// as ours, so it is left. A failure is logged and the caller goes on with the next process.
        /// </summary>
        private void KillIfSubProcess(System.Diagnostics.Process p_process)
        {
            try
            {
                string l_strStatPath = "/proc/" + p_process.Id + "/stat";
                if (File.Exists(l_strStatPath))
                {
                    string l_strStat = File.ReadAllText(l_strStatPath);
                    // The name in parentheses may contain spaces or ')', so the text is cut after
                    // the last ')'. For a line '4321 (name) S 1000 ...', skipping ') ' leaves 'S
                    // 1000 ...'. The second space-separated item, '1000', is the parent id,
                    // compared as a string with this process's id.
                    if (l_strStat.Substring(l_strStat.LastIndexOf(')') + 2).Split(' ')[1] == System.Diagnostics.Process.GetCurrentProcess().Id.ToString())
                    {
                        p_process.Kill();
                    }
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "KillIfSubProcess", ex);
            }
        }

        #endregion

        #region Loading Saved Search Result

        /// <summary>
        /// Reset all the variable used for saving search results.
        /// </summary>
        /// <returns>Returns true on success.</returns>
        internal bool ResetAll()
        {
            bool breturnResult = false;

            try
            {
                // Drops the query builder, the highlighting tokens and the query builder list. The
                // processors and m_selectedMessagingItemType are kept. Afterwards
                // GetHighlightTokens finds no dictionary and returns an empty map.
                m_currentResultName = "";
                m_objQueryBuilder = null;
                m_highlightingTokensDictionary = null;
                m_QueryBuilders = null;

                breturnResult = true;
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "ResetAll", ex);
            }

            return breturnResult;
        }

        #endregion

        #region Search

        /// <summary>
        /// Stop searching engine.
        /// </summary>
        internal void StopSearch()
        {
            try
            {                
                SearchUserControl.LogInfo(CLASS_NAME, "StopSearch", "");
                // Cleared first because StartItemSearch and Start_ProcessingResult compare their
                // run's id with m_searchID before and after each engine call. From here on they
                // return -1 and skip result processing instead of showing late results.
                this.m_searchID = null;

                if (OnStopSearchEngine != null)
                {
                    this.OnStopSearchEngine.Invoke();
                }
                SearchUserControl.LogInfo(CLASS_NAME, "StopSearch", "Before: isSearchEngineBusy.WaitOne");
                // Blocks until isSearchEngineBusy is set, either at the end of a
                // StartSearch/StartRegularExprSearch stage or when StartItemSearch sees no engine
                // call in flight. Without this wait, the processors below could be stopped while a
                // search is still about to hand them new results.
                isSearchEngineBusy.WaitOne();
                SearchUserControl.LogInfo(CLASS_NAME, "StopSearch", "After: isSearchEngineBusy.WaitOne");            
                
                // Only processors that have found items are told to stop and waited on. Each one's
                // StopSearchManualResetEvent was reset in initCommon_ProcessResultItem, so the
                // wait lasts until that processor signals it.
                if (this.m_ProcessAttachmentResult != null && m_ProcessAttachmentResult.isItemFound == true)
                {
                    m_ProcessAttachmentResult.Stop = true;
                    m_ProcessAttachmentResult.StopSearchManualResetEvent.WaitOne();
                }

                if (this.m_ProcessMailResultItem != null && m_ProcessMailResultItem.isItemFound == true)
                {
                    m_ProcessMailResultItem.Stop = true;
                    m_ProcessMailResultItem.StopSearchManualResetEvent.WaitOne();
                }

                if (this.m_ProcessContactResult != null && m_ProcessContactResult.isItemFound == true)
                {
                    m_ProcessContactResult.Stop = true;
                    m_ProcessContactResult.StopSearchManualResetEvent.WaitOne();
                }
                m_currentResultName = "";

                // OnSearchStoped is raised only after all the waits above have returned.
                if (OnSearchStoped != null)
                {
                    this.OnSearchStoped.Invoke();
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "StopSearch", ex);
            }
        }

        /// <summary>
        /// Gives each run a new GUID in 'N' form: 32 hex digits without hyphens. It is only
        /// compared with m_searchID for equality, so all it must do is differ from earlier ids. On
        /// failure the empty string is returned.
        /// </summary>
        private string generateID()
        {
            try
            {
                return Guid.NewGuid().ToString("N");
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "generateID", ex);
            }
            return string.Empty;
        }

        internal void BuildSearchQuery(QueryBuilderClass p_objQueryBuilder)
        {
            
        }

        /// <summary>
        /// This stream will start the search regarding the search criteria.
        /// </summary>
        internal void StartSearch(object p_Params)
        {
            string strSearchID = string.Empty;
            SearchUserControl.StartSearchParams objStartSearchParams = null;            

            try
            {
                SearchUserControl.LogInfo(CLASS_NAME, "StartSearch", "Start");
                // p_Params must hold a SearchUserControl.StartSearchParams, or the cast throws and
                // the run ends after logging. Only the first query builder is used here;
                // StartRegularExprSearch walks all of them.
                objStartSearchParams = (SearchUserControl.StartSearchParams)p_Params;
                QueryBuilderClass objQueryBuilder = (QueryBuilderClass)objStartSearchParams.objQueryBuilders[0];
                this.m_objQueryBuilder = objQueryBuilder;
                // Nothing to search means no builder, no folder filters, or neither UI filters nor
                // a global filter. The run then ends at once with OnSearchCompleted and no count
                // update.
                if (objQueryBuilder == null || objQueryBuilder.m_FolderFilters == null || objQueryBuilder.m_FolderFilters.Count == 0 || ((objQueryBuilder.m_filtersFromUI == null) && (String.IsNullOrEmpty(objQueryBuilder.m_globalFilter))))
                {
                    if (OnSearchCompleted != null)
                    {
                        OnSearchCompleted.Invoke();
                    }
                }
                else
                {
                    if (this.OnSearchClick != null)
                    {                        
                        // The new id is stored before any query. A StopSearch that comes
                        // afterwards clears it, and the checks in StartItemSearch see the
                        // mismatch.
                        strSearchID = generateID();
                        this.m_searchID = strSearchID;
                        int iItemCount = 0;
                        int iTotalItemsCount = 0;
                        // Highlighting tokens are rebuilt from this builder. General searches
                        // split filter values into words; PreDefined filters become whole
                        // regular-expression tokens.
                        if (objStartSearchParams.searchType == SearchUserControl.SearchType.General)
                        {                            
                            this.m_highlightingTokensDictionary = createHighlightingTokens(objQueryBuilder, SearchUserControl.SearchType.General, null);                     
                        }
                        else if (objStartSearchParams.searchType == SearchUserControl.SearchType.PreDefined)
                        { 
                            this.m_highlightingTokensDictionary = createHighlightingTokensForRegexSearch(objQueryBuilder, objStartSearchParams.searchType); 
                        }
                        if (objQueryBuilder.m_FolderFilters != null || 0 < objQueryBuilder.m_FolderFilters.Count)
                        {
                            // Attachment results from the mail and contact passes are gathered
                            // here and processed together after both passes.
                            List<SearchEngineInterface.Result> processAsychSearchResultList = new List<SearchEngineInterface.Result>();
                            SearchEngineInterface.Result[] processAsychSearchResult = null;

                            try
                            {
                                // Marks the engine busy across the mail, contact and attachment
                                // stages below, so StopSearch waits for them.
                                this.isSearchEngineBusy.Reset();
                                // Mail pass: StartItemSearch queries the engine for mail, starts
                                // processing it and returns the mail count. When a global filter
                                // is set and attachments are selected, it also runs an attachment
                                // query and passes those results out unprocessed.
                                iItemCount = StartItemSearch(strSearchID, objQueryBuilder, MessagingItemType.MAIL, objStartSearchParams.objSearchMode, out processAsychSearchResult);
                                if (processAsychSearchResult != null && processAsychSearchResult.Length > 0)
                                {
                                    processAsychSearchResultList.AddRange(processAsychSearchResult);
                                }
                                processAsychSearchResult = null;
                                // StartItemSearch returns -1 for a stopped run, so only positive
                                // counts are added. For example, 12 mails followed by -1 for
                                // contacts still totals 12.
                                if (0 < iItemCount)
                                {
                                    iTotalItemsCount += iItemCount;
                                }

                                iItemCount = 0;

                                // Contact pass: works like the mail pass and may run the
                                // attachment query again; its attachment results join the same
                                // list.
                                iItemCount = StartItemSearch(strSearchID, objQueryBuilder, MessagingItemType.CONTACTITEM, objStartSearchParams.objSearchMode, out processAsychSearchResult);
                                if (processAsychSearchResult != null && processAsychSearchResult.Length > 0)
                                {
                                    processAsychSearchResultList.AddRange(processAsychSearchResult);
                                }
                                processAsychSearchResult = null;
                                if (0 < iItemCount)
                                {
                                    iTotalItemsCount += iItemCount;
                                }

                                iItemCount = 0;

                                // All attachment results from both passes are processed once here.
                                // Start_ProcessingResult keys them by ItemID, so an attachment
                                // returned by both passes with equal ItemIDs is shown and counted
                                // once: 5 results from the mail pass and the same 5 from the
                                // contact pass give 5.
                                iItemCount = Start_ProcessingResult(strSearchID, processAsychSearchResultList.ToArray(), MessagingItemType.ATTACHMENT);
                                if (0 < iItemCount)
                                {
                                    iTotalItemsCount += iItemCount;
                                }

                                iItemCount = 0;
                                this.isSearchEngineBusy.Set();                                
                            }
                            catch (Exception ex)
                            {
                                SearchUserControl.LogError(CLASS_NAME, "StartSearch", ex);                                
                            }
                            finally
                            {
                                processAsychSearchResult = null;
                                processAsychSearchResultList = null;
                            }
                        }

                        // The counts are those known when each processing job was queued. The
                        // processors may still be filling their tables when the count and
                        // OnSearchCompleted are raised.
                        if (this.OnUpdateFoundResultItemCount != null)
                        {
                            this.OnUpdateFoundResultItemCount.Invoke(iTotalItemsCount);
                        }
                        if (this.OnSearchCompleted != null)
                        {
                            this.OnSearchCompleted.Invoke();
                        }                        
                    }
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "StartSearch", ex);
            }
            finally
            {
                SearchUserControl.LogInfo(CLASS_NAME, "StartSearch", "End");
                objStartSearchParams = null;
                p_Params = null;
            }
        }        

        /// <summary>
        /// Runs every query builder in the parameters and collects each one's mail and attachment
        /// results without processing them, then merges the results and processes each type once.
        /// Mail from different builders is merged with MD5 de-duplication unless
        /// ShowRemoveDuplicatesButton is set. Attachments are merged without it and rely on
        /// Start_ProcessingResult's ItemID de-duplication.
        /// </summary>
        internal void StartRegularExprSearch(object p_Params)
        {
            string strSearchID = string.Empty;
            SearchUserControl.StartSearchParams objStartSearchParams = null;
            // One entry per builder, each holding that builder's Result[] array; MergeResults
            // flattens them later.
            ArrayList processAsychSearchResultList = new ArrayList();
            ArrayList processAsychSearchResultArrayList = new ArrayList();
            SearchEngineInterface.Result[] processAsychSearchItemResult = null;
            int iItemCount = 0;

            try
            {
                SearchUserControl.LogInfo(CLASS_NAME, "StartSearch", "Start");
                objStartSearchParams = (SearchUserControl.StartSearchParams)p_Params;

                int iTotalItemsCount = 0;

                // All builders of this run share one id, so a single StopSearch makes every
                // remaining builder return -1.
                strSearchID = generateID();
                this.m_searchID = strSearchID;

                for (int iQueryBuilderCounter = 0; iQueryBuilderCounter < objStartSearchParams.objQueryBuilders.Count; iQueryBuilderCounter++)
                {
                    QueryBuilderClass objQueryBuilder = (QueryBuilderClass)objStartSearchParams.objQueryBuilders[iQueryBuilderCounter];
                    // Folder and reader filters from folderIdArray are added to each builder
                    // before it is checked for folder filters below.
                    objQueryBuilder.AddFolderAndReaderFiltersToFiltersList(objStartSearchParams.folderIdArray);
                    this.m_objQueryBuilder = objQueryBuilder;
                    // A builder with nothing to search raises OnSearchCompleted and the loop moves
                    // to the next builder; completion is raised again after the merge.
                    if (objQueryBuilder == null || objQueryBuilder.m_FolderFilters == null || objQueryBuilder.m_FolderFilters.Count == 0 || ((objQueryBuilder.m_filtersFromUI == null) && (String.IsNullOrEmpty(objQueryBuilder.m_globalFilter))))
                    {
                        if (OnSearchCompleted != null)
                        {
                            OnSearchCompleted.Invoke();
                        }
                    }
                    else
                    {
                        if (this.OnSearchClick != null)
                        {
                            iItemCount = 0;

                            if (objQueryBuilder.m_FolderFilters != null || 0 < objQueryBuilder.m_FolderFilters.Count)
                            {
                                processAsychSearchItemResult = null;
                                SearchEngineInterface.Result[] processAsychSearchResult = null;
                                try
                                {
                                    // Busy is reset and set around each builder. Between builders
                                    // a StopSearch's wait can therefore return and clear
                                    // m_searchID, and the later builders then return -1 without
                                    // calling the engine.
                                    this.isSearchEngineBusy.Reset();
                                    // Each builder rebuilds the highlighting tokens, so after the
                                    // loop they reflect the last builder searched. A field listed
                                    // in RegexFieldNames gives one whole token instead of split
                                    // words.
                                    this.m_highlightingTokensDictionary = createHighlightingTokens(objQueryBuilder, SearchUserControl.SearchType.Advance, objStartSearchParams.RegexFieldNames);
                                    // The six-argument overload returns the item results through
                                    // processAsychSearchItemResult instead of processing them, so
                                    // mail from all builders can be merged first. Its return value
                                    // is 0 or -1.
                                    iItemCount = StartItemSearch(strSearchID, objQueryBuilder, MessagingItemType.MAIL, objStartSearchParams.objSearchMode, out processAsychSearchResult, out processAsychSearchItemResult);

                                    if (processAsychSearchItemResult != null)
                                    {
                                        processAsychSearchResultList.Add(processAsychSearchItemResult);
                                    }

                                    if (processAsychSearchResult != null && processAsychSearchResult.Length > 0)
                                    {
                                        processAsychSearchResultArrayList.Add(processAsychSearchResult);
                                    }
                                    processAsychSearchResult = null;

                                    if (0 < iItemCount)
                                    {
                                        iTotalItemsCount += iItemCount;
                                    }

                                    iItemCount = 0;

                                    this.isSearchEngineBusy.Set();
                                }
                                catch (Exception ex)
                                {
                                    SearchUserControl.LogError(CLASS_NAME, "StartSearch", ex);
                                }
                                finally
                                {
                                    processAsychSearchResult = null;                                    
                                }
                            }
                        }
                    }
                }

                // Merge-time duplicate removal follows the same rule as the engine request in
                // StartItemSearch: on, unless ShowRemoveDuplicatesButton is true.
                bool removeDuplicateResults = true;
                if (MessageClass.ShowRemoveDuplicatesButton == true)
                {
                    removeDuplicateResults = false;
                }

                // Mail is merged with the chosen duplicate rule. Attachments are merged with
                // IsAttachmentResult true, which keeps every attachment result. Each list is
                // released once merged.
                SearchEngineInterface.Result[] finalEmailResult = MergeResults(processAsychSearchResultList, removeDuplicateResults, false);
                processAsychSearchResultList = null;
                SearchEngineInterface.Result[] finalAttachmentResult = MergeResults(processAsychSearchResultArrayList, removeDuplicateResults, true);
                processAsychSearchResultArrayList = null;
                // Each merged set is processed once. A null merge result, when no builder returned
                // anything, still creates or resets the processor and counts 0.
                iItemCount += Start_ProcessingResult(strSearchID, finalEmailResult, MessagingItemType.MAIL);
                if (0 < iItemCount)
                {
                    iTotalItemsCount += iItemCount;
                }
                iItemCount = 0;
                iItemCount += Start_ProcessingResult(strSearchID, finalAttachmentResult, MessagingItemType.ATTACHMENT);
                if (0 < iItemCount)
                {
                    iTotalItemsCount += iItemCount;
                }
                iItemCount = 0;

                // As in StartSearch, the reported count is known when processing has only been
                // queued.
                if (this.OnUpdateFoundResultItemCount != null)
                {
                    this.OnUpdateFoundResultItemCount.Invoke(iTotalItemsCount);
                }
                if (this.OnSearchCompleted != null)
                {
                    this.OnSearchCompleted.Invoke();
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "StartSearch", ex);
            }
            finally
            {
                SearchUserControl.LogInfo(CLASS_NAME, "StartSearch", "End");
                objStartSearchParams = null;
                p_Params = null;
            }
        }

        /// <summary>
        /// Flattens a list of Result[] arrays into one array in list order. Mail results keep only
        /// the first result for each MD5 when RemoveDuplicates is true; attachment results are all
        /// kept. For example, [A(md5 x), B(md5 y)] and [C(md5 x)] give [A, B] with removal and [A,
        /// B, C] without. A null or empty list gives null, and so does an element that is not a
        /// Result[], after logging.
        /// </summary>
        private SearchEngineInterface.Result[] MergeResults(System.Collections.ArrayList TotalMailResults, bool RemoveDuplicates, bool IsAttachmentResult)
        {
            List<string> resultUniqueIdentify = new List<string>();
            SearchEngineInterface.Result[] mergedResults = null;
            List<ISearch.Result> resultList = new List<SearchEngineInterface.Result>();
            try
            {
                if (TotalMailResults != null && TotalMailResults.Count > 0)
                {
                    for (int iCounter = 0; iCounter < TotalMailResults.Count; iCounter++)
                    {
                        SearchEngineInterface.Result[] tempResult = (ISearch.Result[])TotalMailResults[iCounter];
                        foreach (SearchEngineInterface.Result currentResultItem in tempResult)
                        {
                            // A null MD5 is compared like any other value: the first result
                            // without an MD5 is kept and later ones are dropped when removing
                            // duplicates.
                            string md5 = currentResultItem.MD5;

                            if (IsAttachmentResult == false)
                            {
                                if (RemoveDuplicates)
                                {
                                    if (!resultUniqueIdentify.Contains(md5))
                                    {
                                        resultUniqueIdentify.Add(md5);
                                        resultList.Add(currentResultItem);
                                    }
                                }
                                else
                                {
                                    resultList.Add(currentResultItem);
                                }
                            }
                            else
                            {
                                resultList.Add(currentResultItem);
                            }
                        }
                    }
                    if (resultList != null)
                    {
                        mergedResults = new SearchEngineInterface.Result[resultList.Count];
                        resultList.CopyTo(mergedResults, 0);
                    }
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "MergeResults", ex);
            }
            finally
            {
                resultUniqueIdentify = null;
                resultList = null;                
            }
            return mergedResults;
        }

        private SearchEngineInterface.Result[] RemoveDuplicateResults(SearchEngineInterface.Result[] TotalResults)
        {
            List<string> uniqueIDstores = new List<string>();
            List<SearchEngineInterface.Result> resultList = new List<SearchEngineInterface.Result>();
            SearchEngineInterface.Result[] uniqueResults = null;
            try
            {
                foreach (SearchEngineInterface.Result currentResultItem in TotalResults)
                {
                    String md5 = currentResultItem.MD5;
                    if (uniqueIDstores.Contains(md5))
                        continue;

                    uniqueIDstores.Add(md5);
                    resultList.Add(currentResultItem);
                }
                if (resultList != null && 0 < resultList.Count)
                {
                    uniqueResults = new SearchEngineInterface.Result[resultList.Count];
                    resultList.CopyTo(uniqueResults, 0);
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "MergeResults", ex);
            }
            finally
            {
                uniqueIDstores = null;
                resultList = null;
            }
            return uniqueResults;
        }

        private string GetItemID(SearchEngineInterface.Result Item)
        {
            string uniqueString = null;
            try
            {
                if (Item.ItemID.GetType() == typeof(TORTEZA.SysMessagingItems.MailID))
                {
                    uniqueString = ((TORTEZA.SysMessagingItems.MailID)Item.ItemID).GetUniqueID();
                }
                else if (Item.ItemID.GetType() == typeof(TORTEZA.SysMessagingItems.AttachmentID))
                {
                    uniqueString = ((TORTEZA.SysMessagingItems.AttachmentID)Item.ItemID).GetUniqueID();
                }
                else if (Item.ItemID.GetType() == typeof(TORTEZA.SysMessagingItems.ContactID))
                {
                    uniqueString = ((TORTEZA.SysMessagingItems.ContactID)Item.ItemID).GetUniqueID();
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "GetItemID", ex);
            }
            finally
            {
                Item = null;
            }
            return uniqueString;
        }

        /// <summary>
        /// This function will do service call and get request from SearchEngine and start processing those results
        /// </summary>
        /// <param name="p_searchID">Unique searchid.</param>
        /// <param name="p_objQueryBuilder">It contains the user intended search criteria.</param>
        /// <param name="p_messagingItemType">MAIL, ATTACHMENT</param>
        /// <param name="p_SearchMode">User intended Search mode "ALL SEARCH WORDS" or "ANY OF THESE WORD".</param>
        /// <param name="p_AttachmentResultArray">Result of Attachment search on find email item.</param>
        private int StartItemSearch(string p_searchID, QueryBuilderClass p_objQueryBuilder, MessagingItemType p_messagingItemType, SearchEngineInterface.SearchMode p_SearchMode, out SearchEngineInterface.Result[] p_AttachmentResultArray)
        {
            // Returns the number of unique items of p_messagingItemType whose processing was
            // started. It returns 0 when that type is not selected or no query could be built, and
            // -1 when m_searchID changed during the call. Attachment results go back through
            // p_AttachmentResultArray unprocessed.
            int iResultItemCount = 0;
            SearchEngineInterface.Result[] resultArray = null;
            Dictionary<SearchEngineInterface.SearchFilterItem, SearchEngineInterface.Filter[]> attachmentQuery = null;
            Dictionary<SearchEngineInterface.SearchFilterItem, SearchEngineInterface.Filter[]> filtersDict = null;

            p_AttachmentResultArray = null;
            
            try
            {
                //Assumptuion: Attachment filter will always be global
                if (!String.IsNullOrEmpty(p_objQueryBuilder.m_globalFilter) && m_selectedMessagingItemType.ContainsKey(MessagingItemType.ATTACHMENT) && m_selectedMessagingItemType[MessagingItemType.ATTACHMENT] == true)
                {
                    // The attachment query runs only with a global filter and attachments
                    // selected. It is built with the ITEM_TYPE filter of the type being searched.
                    attachmentQuery = BuildAttachmentQueryForSearchEngine(p_objQueryBuilder, p_messagingItemType);
                    // Checked just before the engine call, so a StopSearch during query building
                    // skips the call.
                    if (p_searchID == m_searchID)
                    {
                        // Counted as in flight so that no finally block signals isSearchEngineBusy
                        // while this call runs.
                        System.Threading.Interlocked.Increment(ref m_searchEngineQueryCount);
                        SearchParams objSearchParams = new SearchParams();
                        objSearchParams.DicFilterObj = attachmentQuery;
                        objSearchParams.objSearchMode = p_SearchMode;
                        // The engine removes duplicates unless
                        // MessageClass.ShowRemoveDuplicatesButton is true.
                        objSearchParams.RemoveDuplicateResults = true;
                        if (MessageClass.ShowRemoveDuplicatesButton == true)
                        {
                            objSearchParams.RemoveDuplicateResults = false;
                        }

                        this.OnSearchClick(objSearchParams, out p_AttachmentResultArray);
                        System.Threading.Interlocked.Decrement(ref m_searchEngineQueryCount);
                    }
                    // When a StopSearch came during the attachment query, the result is dropped
                    // and -1 is returned before the item query starts.
                    if (p_searchID != m_searchID)
                    {
                        return -1;
                    }
                }
                else
                {
                    if (this.m_ProcessAttachmentResult != null)
                    {
                        // Without an attachment query, the attachment processor's m_ResultArray is
                        // cleared, so SaveSearchResult stores no attachment results from an
                        // earlier run.
                        m_ProcessAttachmentResult.m_ResultArray = null;
                    }
                }
                //Code for building query for messagin item...
                if (m_selectedMessagingItemType.ContainsKey(p_messagingItemType) && m_selectedMessagingItemType[p_messagingItemType] == true)
                {                    
                    // Null when the builder has no UI filters for this type, which skips the
                    // engine call below.
                    filtersDict = BuildItemQueryForSearchEngine(p_objQueryBuilder, p_messagingItemType);

                    if (filtersDict != null && 0 < filtersDict.Count)
                    {
                        try
                        {
                            System.Threading.Interlocked.Increment(ref m_searchEngineQueryCount);
                            Dictionary<SearchEngineInterface.SearchFilterItem, SearchEngineInterface.Filter[]> clonedFilters = null;
                            if (p_searchID == m_searchID)
                            {
                                // The engine gets the copy made by CloneSearchQuery, not the
                                // builder's own Filter objects. The id is checked before cloning
                                // and again before the call, since a stop can arrive while
                                // cloning.
                                clonedFilters = CloneSearchQuery(filtersDict);
                            }

                            if (p_searchID == m_searchID)
                            {
                                SearchParams objSearchParams = new SearchParams();
                                objSearchParams.DicFilterObj = clonedFilters;
                                objSearchParams.objSearchMode = p_SearchMode;
                                objSearchParams.RemoveDuplicateResults = true;
                                if (MessageClass.ShowRemoveDuplicatesButton == true)
                                {
                                    objSearchParams.RemoveDuplicateResults = false;
                                }

                                this.OnSearchClick(objSearchParams, out resultArray);
                            }
                        }
                        catch (Exception ex)
                        {
                            SearchUserControl.LogError(CLASS_NAME, "StartItemSearch", ex);
                        }
                        finally
                        {
                            // Decremented in finally so a throwing engine call still leaves the
                            // count balanced.
                            System.Threading.Interlocked.Decrement(ref m_searchEngineQueryCount);
                        }
                        // Results that arrive after a StopSearch are dropped here rather than
                        // shown.
                        if (p_searchID != m_searchID)
                        {
                            return -1;
                        }

                        // Mail and contact results are processed right away. The count is the
                        // number of unique ItemIDs and is known before the processor has finished.
                        iResultItemCount += this.Start_ProcessingResult(p_searchID, resultArray, p_messagingItemType);
                    }
                }             
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "StartItemSearch", ex);
            }
            finally
            {
                p_searchID = null;
                p_objQueryBuilder = null;
                attachmentQuery = null;
                filtersDict = null;
                resultArray = null;
                // The engine is marked idle only when no call is in flight. The counter is shared
                // by every run on this object, so overlapping runs keep it busy until all are
                // done.
                if (m_searchEngineQueryCount <= 0)
                {
                    this.isSearchEngineBusy.Set();
                }
            }
            return iResultItemCount;
        }

        /// <summary>
        /// Takes the same query steps as the five-argument overload, but hands the item results
        /// back through f_ItemsResultArray instead of processing them, so the caller can merge the
        /// results of several builders first. It therefore returns 0, or -1 when m_searchID changed
        /// during the call.
        /// </summary>
        private int StartItemSearch(string p_searchID, QueryBuilderClass p_objQueryBuilder, MessagingItemType p_messagingItemType, SearchEngineInterface.SearchMode p_SearchMode, out SearchEngineInterface.Result[] p_AttachmentResultArray, out SearchEngineInterface.Result[] f_ItemsResultArray)
        {
            int iResultItemCount = 0;

            f_ItemsResultArray = null;
            Dictionary<SearchEngineInterface.SearchFilterItem, SearchEngineInterface.Filter[]> attachmentQuery = null;
            Dictionary<SearchEngineInterface.SearchFilterItem, SearchEngineInterface.Filter[]> filtersDict = null;

            p_AttachmentResultArray = null;
            try
            {
                //Assumptuion: Attachment filter will always be global
                if (!String.IsNullOrEmpty(p_objQueryBuilder.m_globalFilter) && m_selectedMessagingItemType.ContainsKey(MessagingItemType.ATTACHMENT) && m_selectedMessagingItemType[MessagingItemType.ATTACHMENT] == true)
                {
                    attachmentQuery = BuildAttachmentQueryForSearchEngine(p_objQueryBuilder, p_messagingItemType);
                    if (p_searchID == m_searchID)
                    {
                        System.Threading.Interlocked.Increment(ref m_searchEngineQueryCount);
                        SearchParams objSearchParams = new SearchParams();
                        objSearchParams.DicFilterObj = attachmentQuery;
                        objSearchParams.objSearchMode = p_SearchMode;
                        objSearchParams.RemoveDuplicateResults = true;
                        if (MessageClass.ShowRemoveDuplicatesButton == true)
                        {
                            objSearchParams.RemoveDuplicateResults = false;
                        }

                        this.OnSearchClick(objSearchParams, out p_AttachmentResultArray);
                        System.Threading.Interlocked.Decrement(ref m_searchEngineQueryCount);
                    }
                    if (p_searchID != m_searchID)
                    {
                        return -1;
                    }
                }
                else
                {
                    if (this.m_ProcessAttachmentResult != null)
                    {
                        m_ProcessAttachmentResult.m_ResultArray = null;
                    }
                }
                //Code for building query for messagin item...
                if (m_selectedMessagingItemType.ContainsKey(p_messagingItemType) && m_selectedMessagingItemType[p_messagingItemType] == true)
                {
                    filtersDict = BuildItemQueryForSearchEngine(p_objQueryBuilder, p_messagingItemType);                    

                    if (filtersDict != null && 0 < filtersDict.Count)
                    {
                        try
                        {
                            System.Threading.Interlocked.Increment(ref m_searchEngineQueryCount);
                            Dictionary<SearchEngineInterface.SearchFilterItem, SearchEngineInterface.Filter[]> clonedFilters = null;
                            if (p_searchID == m_searchID)
                            {
                                clonedFilters = CloneSearchQuery(filtersDict);
                            }

                            if (p_searchID == m_searchID)
                            {
                                SearchParams objSearchParams = new SearchParams();
                                objSearchParams.DicFilterObj = clonedFilters;
                                objSearchParams.objSearchMode = p_SearchMode;
                                objSearchParams.RemoveDuplicateResults = true;
                                if (MessageClass.ShowRemoveDuplicatesButton == true)
                                {
                                    objSearchParams.RemoveDuplicateResults = false;
                                }

                                // The cloned query goes to the engine, and its results go back to
                                // the caller as returned.
                                this.OnSearchClick(objSearchParams, out f_ItemsResultArray);
                            }
                        }
                        catch (Exception ex)
                        {
                            SearchUserControl.LogError(CLASS_NAME, "StartItemSearch", ex);
                        }
                        finally
                        {
                            System.Threading.Interlocked.Decrement(ref m_searchEngineQueryCount);
                        }
                        if (p_searchID != m_searchID)
                        {
                            return -1;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "StartItemSearch", ex);
            }
            finally
            {
                p_searchID = null;
                p_objQueryBuilder = null;
                attachmentQuery = null;
                filtersDict = null;
                
                if (m_searchEngineQueryCount <= 0)
                {
                    this.isSearchEngineBusy.Set();
                }
            }
            return iResultItemCount;
        }

        /// <summary>
        /// Clones the query made in SearchEngine.
        /// </summary>
        private Dictionary<SearchEngineInterface.SearchFilterItem, SearchEngineInterface.Filter[]> CloneSearchQuery(Dictionary<SearchEngineInterface.SearchFilterItem, SearchEngineInterface.Filter[]> p_ItemFilters)
        {
            // Builds a new dictionary with the same keys. For each key it builds a new Filter
            // array whose entries copy Operand1-3, Type, Conjuntion and SeqNo from the source; any
            // other Filter field keeps its default in the copy. A filter whose copy throws is
            // logged and left out, and so is a key whose array cannot be built. A null source
            // returns the empty dictionary after logging.
            Dictionary<SearchEngineInterface.SearchFilterItem, SearchEngineInterface.Filter[]> OutputFilter = null;
            ArrayList listOfClonedFilters = null;            
            try
            {
                OutputFilter = new Dictionary<SearchEngineInterface.SearchFilterItem, SearchEngineInterface.Filter[]>();
                foreach (var item in p_ItemFilters)
                {
                    try
                    {
                        listOfClonedFilters = new ArrayList();
                        foreach (SearchEngineInterface.Filter currentFilter in item.Value)
                        {
                            SearchEngineInterface.Filter clonedFilter = new SearchEngineInterface.Filter();
                            try
                            {
                                clonedFilter.Operand1 = currentFilter.Operand1;
                                clonedFilter.Operand2 = currentFilter.Operand2;
                                clonedFilter.Operand3 = currentFilter.Operand3;
                                clonedFilter.Type = currentFilter.Type;
                                clonedFilter.Conjuntion = currentFilter.Conjuntion;
                                clonedFilter.SeqNo = currentFilter.SeqNo;
                                listOfClonedFilters.Add(clonedFilter);
                            }
                            catch (Exception ex)
                            {
                                SearchUserControl.LogError(CLASS_NAME, "CloneSearchQuery", ex);
                            }
                            finally
                            {
                                clonedFilter = null;
                            }
                        }
                        OutputFilter.Add(item.Key, (SearchEngineInterface.Filter[])listOfClonedFilters.ToArray(typeof(SearchEngineInterface.Filter)));
                    }
                    catch (Exception ex)
                    {
                        SearchUserControl.LogError(CLASS_NAME, "CloneSearchQuery", ex);
                    }
                    finally
                    {
                        listOfClonedFilters = null;
                    }
                }                
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "CloneSearchQuery", ex);
            }
            finally
            {
                p_ItemFilters = null;
                listOfClonedFilters = null;
            }
            return OutputFilter;
        }

        /// <summary>
        /// This function will start processing of each record found and result found.
        /// </summary>
        /// <param name="p_searchID">Unique id for request.</param>
        /// <param name="p_ResultArray">result of search found from SearchEngine.SearchEngineInterface "Key value pair filesnames and email metadata details".</param>
        /// <param name="p_messagingItemType">MAIL, ATTACHMENT</param>
        /// <returns>Total Item count which will be there after processing the result.</returns>
        private int Start_ProcessingResult(string p_searchID, SearchEngineInterface.Result[] p_ResultArray, MessagingItemType p_messagingItemType)
        {
            Dictionary<object, SearchEngineInterface.Result> uniqueResultItemDictionary = null;
            object objEntry = null;
            int iResultItemCount = 0;

            try
            {
                #region Initialize variables.
                // The processor for the type is created or reset even when p_ResultArray is null
                // or empty.
                switch (p_messagingItemType)
                {
                    case MessagingItemType.ATTACHMENT:
                        createObject_ProcessAttachmentResult();
                        break;
                    case MessagingItemType.MAIL:
                        createObject_ProcessMailResult();
                        break;
                    case MessagingItemType.CONTACTITEM:
                        createObject_ProcessContactResult();
                        break;
                }

                #endregion Initialize variables.

                #region Start Processing Result.
                if (p_ResultArray != null && 0 < p_ResultArray.Length)
                {
                    // Keyed by ItemID: null entries and later results with an equal ItemID are
                    // dropped, and the first one is kept. For example, [r1(id A), r2(id B), r3(id
                    // A)] leaves r1 and r2, so the method returns 2.
                    uniqueResultItemDictionary = createUniqueResultDictionary(p_ResultArray);
                    iResultItemCount = uniqueResultItemDictionary.Count;

                    if (0 < iResultItemCount)
                    {
                        // The values become a Result[] held as object, the form in which
                        // WaitCallback passes it to ProcessResult.
                        objEntry = new System.Collections.ArrayList(uniqueResultItemDictionary.Values).ToArray(typeof(SearchEngineInterface.Result));
                        // Checked after de-duplication and before queuing, so a run stopped in the
                        // meantime never starts processing and reports -1.
                        if (p_searchID != this.m_searchID)
                        {
                            return -1;
                        }
                        switch (p_messagingItemType)
                        {
                            case MessagingItemType.ATTACHMENT:
                                // Checked entries are cleared before ProcessResult is queued. The
                                // method returns without waiting for it, so the returned count is
                                // known before the table is filled.
                                m_ProcessAttachmentResult.ClearAllCheckedEntry(MessagingItemType.ATTACHMENT);
                                ThreadPool.QueueUserWorkItem(new WaitCallback(m_ProcessAttachmentResult.ProcessResult), objEntry);
                                break;

                            case MessagingItemType.MAIL:
                                m_ProcessMailResultItem.ClearAllCheckedEntry(MessagingItemType.MAIL);
                                ThreadPool.QueueUserWorkItem(new WaitCallback(m_ProcessMailResultItem.ProcessResult), objEntry);
                                break;

                            case MessagingItemType.CONTACTITEM:
                                m_ProcessContactResult.ClearAllCheckedEntry(MessagingItemType.CONTACTITEM);
                                ThreadPool.QueueUserWorkItem(new WaitCallback(m_ProcessContactResult.ProcessResult), objEntry);
                                break;
                        }
                    }
                }
                #endregion Start Processing Result.

            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "Start_ProcessingResult", ex);
            }
            finally
            {
                uniqueResultItemDictionary = null;
            }
            return iResultItemCount;
        }

        /// <summary>
        /// Creates the respective object for each result to be processed
        /// </summary>
        private void createObject_ProcessAttachmentResult()
        {
            // The first use builds the processor and attaches this class's handlers through
            // initProcessResultItemObject. Later uses only call Reset(), so each handler is
            // attached once per processor.
            if (this.m_ProcessAttachmentResult == null)
            {
                this.m_ProcessAttachmentResult = new SelriVel.Tools.SearchUI.ProcessResultItem.ProcessAttachmentResult();
                this.m_ProcessAttachmentResult = (SelriVel.Tools.SearchUI.ProcessResultItem.ProcessAttachmentResult)initProcessResultItemObject(this.m_ProcessAttachmentResult);
            }
            else
            {
                this.m_ProcessAttachmentResult.Reset();
            }
        }

        private void createObject_ProcessContactResult()
        {
            // Same pattern as for attachments. The ProcessContactResult argument selects the
            // contact overload of initProcessResultItemObject, which turns paging off.
            if (this.m_ProcessContactResult == null)
            {
                this.m_ProcessContactResult = new SelriVel.Tools.SearchUI.ProcessResultItem.ProcessContactResult();
                this.m_ProcessContactResult = initProcessResultItemObject(this.m_ProcessContactResult);
            }
            else
            {
                this.m_ProcessContactResult.Reset();
            }
        }

        private void createObject_ProcessMailResult()
        {
            // Same pattern; the mail processor goes through the object overload, which adds the
            // checkbox column and paging.
            if (this.m_ProcessMailResultItem == null)
            {
                this.m_ProcessMailResultItem = new SelriVel.Tools.SearchUI.ProcessResultItem.ProcessMailResult();
                this.m_ProcessMailResultItem = (SelriVel.Tools.SearchUI.ProcessResultItem.ProcessMailResult)initProcessResultItemObject(this.m_ProcessMailResultItem);
            }
            else
            {
                this.m_ProcessMailResultItem.Reset();
            }
        }
        /// <summary>
        /// Maps each ItemID to the first non-null result that has it. An entry whose ItemID is null
        /// makes ContainsKey throw; that entry is logged and skipped and the rest continue. A null
        /// array is logged and gives an empty dictionary.
        /// </summary>
        private Dictionary<object, SearchEngineInterface.Result> createUniqueResultDictionary(SearchEngineInterface.Result[] p_ResultArray)
        {
            Dictionary<object, SearchEngineInterface.Result> uniqueResultItemDictionary = new Dictionary<object, SearchEngineInterface.Result>();

            try
            {
                foreach (SearchEngineInterface.Result resultItem in p_ResultArray)
                {
                    try
                    {
                        if (resultItem != null && !uniqueResultItemDictionary.ContainsKey(resultItem.ItemID))
                        {
                            uniqueResultItemDictionary.Add(resultItem.ItemID, resultItem);
                        }
                    }
                    catch (Exception ex)
                    {
                        SearchUserControl.LogError(CLASS_NAME, "createUniqueResultDictionaryError while counting Attachment results", ex);
                    }
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "createUniqueResultDictionary", ex);
            }
            finally
            {
                p_ResultArray = null;
            }
            return uniqueResultItemDictionary;
        }

        /// <summary>
        /// This function will build the query for attachment for SearchEngine.
        /// </summary>
        /// <param name="p_objQueryBuilder">It contains the user intended search criteria.</param>
        /// <param name="p_messaingItemType">MAIL, ATTACHMENT</param>
        /// <returns>Search query to be fired in SearchEngine</returns>
        private Dictionary<SearchEngineInterface.SearchFilterItem, SearchEngineInterface.Filter[]> BuildAttachmentQueryForSearchEngine(QueryBuilderClass p_objQueryBuilder, MessagingItemType p_messaingItemType)
        {
            // Returns null for a null builder. Otherwise each part is added under its own key only
            // when the builder supplies it: attachment filters as ITEM_INCLUDE, the item-type
            // filter as ITEM_TYPE, folder filters as FOLDERNAME and reader filters as CUSTODIAN.
            // An exception part way through returns the keys added so far.
            Dictionary<SearchEngineInterface.SearchFilterItem, SearchEngineInterface.Filter[]> queryDict = null;
            System.Collections.ArrayList query = null;
            
            try
            {
                if (p_objQueryBuilder == null)
                {
                    return queryDict; ;
                }
                queryDict = new Dictionary<SearchEngineInterface.SearchFilterItem, SearchEngineInterface.Filter[]>();

                query = p_objQueryBuilder.GetAttachmentFilters();
                if (query != null)
                {
                    queryDict.Add(SearchEngineInterface.SearchFilterItem.ITEM_INCLUDE, (SearchEngineInterface.Filter[])query.ToArray(typeof(SearchEngineInterface.Filter)));
                }

                query = null;

                query = p_objQueryBuilder.GetItemTypeFilter(p_messaingItemType);
                if (query != null)
                {
                    queryDict.Add(SearchEngineInterface.SearchFilterItem.ITEM_TYPE, (SearchEngineInterface.Filter[])query.ToArray(typeof(SearchEngineInterface.Filter)));
                }

                query = null;

                if (p_objQueryBuilder.m_FolderFilters != null)
                {
                    queryDict.Add(SearchEngineInterface.SearchFilterItem.FOLDERNAME, p_objQueryBuilder.m_FolderFilters.ToArray());
                }
                if (p_objQueryBuilder.m_ReaderFilters != null)
                {
                    queryDict.Add(SearchEngineInterface.SearchFilterItem.CUSTODIAN, p_objQueryBuilder.m_ReaderFilters.ToArray());
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "BuildAttachmentQueryForSearchEngine", ex);
            }
            finally
            {
                query = null;
                p_objQueryBuilder = null;
            }
            return queryDict;
        }

        /// <summary>
        /// This function will build the Query for messageitem (currently MAIL) for SearchEngine.
        /// </summary>
        /// <param name="p_objQueryBuilder">It contains the user intended search criteria.</param>
        /// <param name="p_messaingItemType">MAIL, ATTACHMENT</param>
        /// <returns>Search query to be fired in SearchEngine</returns>
        private Dictionary<SearchEngineInterface.SearchFilterItem, SearchEngineInterface.Filter[]> BuildItemQueryForSearchEngine(QueryBuilderClass p_objQueryBuilder, MessagingItemType p_messaingItemType)
        {
            Dictionary<SearchEngineInterface.SearchFilterItem, SearchEngineInterface.Filter[]> queryDict = null;
            System.Collections.ArrayList query = null;
            
            try
            {
                if (p_objQueryBuilder == null)
                {
                    return queryDict; ;
                }

                #region Logic to add global filter
                // Called before m_filtersFromUI is read, so whatever AddGolobalFilter adds for
                // this type is part of the query.
                p_objQueryBuilder.AddGolobalFilter(p_messaingItemType);
                #endregion Logic to add global filter

                // No UI filters for this type means no query: null is returned and StartItemSearch
                // skips the engine call.
                if (p_objQueryBuilder.m_filtersFromUI == null || !p_objQueryBuilder.m_filtersFromUI.ContainsKey(p_messaingItemType))
                {
                    return queryDict;
                }

                queryDict = new Dictionary<SearchEngineInterface.SearchFilterItem, SearchEngineInterface.Filter[]>();

                query = new System.Collections.ArrayList();
                // ITEM_INCLUDE holds the Global filters followed by the None filters. With neither
                // present the array is empty, but the key is still added.
                if (p_objQueryBuilder.m_filtersFromUI[p_messaingItemType].ContainsKey(FilterType.Global))
                {
                    query.AddRange(p_objQueryBuilder.m_filtersFromUI[p_messaingItemType][FilterType.Global]);
                }
                

                if (p_objQueryBuilder.m_filtersFromUI[p_messaingItemType].ContainsKey(FilterType.None))
                {
                    query.AddRange(p_objQueryBuilder.m_filtersFromUI[p_messaingItemType][FilterType.None]);
                }
                queryDict.Add(SearchEngineInterface.SearchFilterItem.ITEM_INCLUDE, (SearchEngineInterface.Filter[])query.ToArray(typeof(SearchEngineInterface.Filter)));
                query = null;

                query = p_objQueryBuilder.GetItemTypeFilter(p_messaingItemType);

                // GetItemTypeFilter must return a list here. A null makes ToArray throw; the error
                // is logged and the keys added so far are returned.
                queryDict.Add(SearchEngineInterface.SearchFilterItem.ITEM_TYPE, (SearchEngineInterface.Filter[])query.ToArray(typeof(SearchEngineInterface.Filter)));
                query = null;

                if (p_objQueryBuilder.m_FolderFilters != null)
                {
                    queryDict.Add(SearchEngineInterface.SearchFilterItem.FOLDERNAME, p_objQueryBuilder.m_FolderFilters.ToArray());
                }
                
                if (p_objQueryBuilder.m_ReaderFilters != null)
                {
                    queryDict.Add(SearchEngineInterface.SearchFilterItem.CUSTODIAN, p_objQueryBuilder.m_ReaderFilters.ToArray());
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "BuildItemQueryForSearchEngine", ex);
            }
            finally
            {
                p_objQueryBuilder = null;
                query = null;
            }
            return queryDict;
        }

        #endregion

        #region HighlightingTokens
        /// <summary>
        /// Returns the mail body as HTML with search words wrapped in background-coloured spans.
        /// PreDefined and Advance searches go to the regex variant. General searches highlight the
        /// Body tokens, or the global tokens when Body has none, with one Regex.Replace per
        /// distinct matched text. A null or empty body gives an empty string.
        /// </summary>
        internal string displayHtmlBodyForEmailPreview(string p_bodyContent)
        {
            string htmlBody = "";
            HighlightTokens[] highlightTokenArray = null;
            try
            {
                {
                    if (MessageClass.m_SearchTypeWhenSearchWasClicked == SearchUserControl.SearchType.PreDefined || MessageClass.m_SearchTypeWhenSearchWasClicked == SearchUserControl.SearchType.Advance)
                    {
                        htmlBody = displayHtmlBodyForEmailPreview_ForRegexSearch(p_bodyContent);
                    }
                    else
                    {

                        highlightTokenArray = getTokenArray("Body", MessagingItemType.MAIL);
                        string pattern = @"</?[a-z][a-z0-9]*[^<>]*>";

                        Regex objRegex = new Regex(pattern, RegexOptions.IgnoreCase);
                        // A null or empty body returns the empty string set above.
                        if (!string.IsNullOrEmpty(p_bodyContent))
                        {

                            htmlBody = p_bodyContent;
                            int intNumberOfCharsRemoved = 0;
                            if (intNumberOfCharsRemoved != -1)
                            {
                                htmlBody = htmlBody.Substring(intNumberOfCharsRemoved, htmlBody.Length - intNumberOfCharsRemoved);
                            }

                            // Line breaks are removed and U+00A0 becomes '&nbsp;'. The words to
                            // highlight are taken below from the unmodified p_bodyContent, in the
                            // case found in the mail.
                            htmlBody = htmlBody.Replace("\r\n", "");
                            htmlBody = htmlBody.Replace("\u00A0", "&nbsp;");
                            
                            if (highlightTokenArray != null)
                            {
                                string searchString = "";
                                string[] arrMathcedStrings = null;
                                // Each distinct text matched by a token, in its original case; for
                                // example 'World' for the token 'world'. Each one is then replaced
                                // in turn.
                                arrMathcedStrings = getCaseSensitiveHighlightTokens(p_bodyContent, highlightTokenArray);
                                foreach (string strMatchedString in arrMathcedStrings)
                                {
                                    // Doubled apostrophes become single ones and angle brackets
                                    // are removed from the word. Backslashes are doubled before
                                    // espaceSpecialCharacters adds its escapes, so the backslashes
                                    // it adds are not doubled again.
                                    searchString = strMatchedString.Replace("''", "'");
                                    searchString = searchString.Replace("<", "");
                                    searchString = searchString.Replace(">", "");
                                    string replacementHead = searchString.Replace("\\", @"\\");
                                    replacementHead = espaceSpecialCharacters(replacementHead);
                                    try
                                    {
                                        // The look-behinds follow the word, so they test the text
                                        // before the end of each match: a match is skipped when an
                                        // unclosed '<' or '&' comes before it. In '<a
                                        // title="cat">cat</a>' only the second 'cat' is wrapped,
                                        // because the text before the first one ends in '<a
                                        // title="cat' with no '>'.
                                        string strNegativeLookBehindForTags = @"(?<!<[^>]*)";
                                        string strNegativeLookBehindForHtmlCode = @"(?<!&[^;]*)";
                                        string strNegativeLookBehindForHTMLHeader = @"(?<!<[Hh][Ee][Aa][Dd]*$[Hh][Ee][Aa][Dd]>*)";
                                        // The replacement is the unescaped word inside a span
                                        // coloured with
                                        // ColorTranslator.ToHtml(MessageClass.m_textHighlightColor).
                                        // A failing pattern is logged and the next word is tried.
                                        string searchStringHead = "<span style=background-color:" + System.Drawing.ColorTranslator.ToHtml(MessageClass.m_textHighlightColor) + ">" + searchString + "</span>";
                                        htmlBody = Regex.Replace(htmlBody, replacementHead + strNegativeLookBehindForTags + strNegativeLookBehindForHtmlCode + strNegativeLookBehindForHTMLHeader, searchStringHead);
                                    }
                                    catch (Exception ex)
                                    {
                                        SearchUserControl.LogError(CLASS_NAME, "displayHtmlBodyForEmailPreview", ex);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "displayHtmlBodyForEmailPreview", ex);
            }
            finally
            {
                highlightTokenArray = null;
                p_bodyContent = null;
            }

            return htmlBody;
        }

        /// <summary>
        /// Returns true when the text has no word character (a letter, digit or underscore in
        /// .NET's Unicode sense). '!?' gives true, 'a!' gives false, and an empty string gives
        /// true. A null string makes Regex.Match throw; the error is logged and false is returned.
        /// </summary>
        internal bool CheckWhetherStringContainsOnlySpecialChars(string searchString)
        {
            string METHOD_NAME = "CheckWhetherStringContainsOnlySpecialChars";
            string patternWordChar = @"\w";
            bool returnValue = false;
            
            try
            {
                Match matchWordChar = Regex.Match(searchString, patternWordChar, RegexOptions.IgnoreCase);
                if (matchWordChar.Success)
                {
                    returnValue = false;
                }
                else
                {
                    returnValue = true;
                }
            }
            catch(Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, METHOD_NAME, ex);
            }

            return returnValue;
        }

        /// <summary>
        /// Highlights regex-based tokens. The first token's value must be a valid pattern: if
        /// constructing it throws, an empty string is returned, and with no tokens the result is
        /// also empty. The cleaned body then goes to FindAndHighlightTokens with all tokens.
        /// </summary>
        internal string displayHtmlBodyForEmailPreview_ForRegexSearch(string p_bodyContent)
        {
            string htmlBody = "";
            HighlightTokens[] highlightTokenArray = null;
            try
            {
                highlightTokenArray = getTokenArray("Body", MessagingItemType.MAIL);
                if (highlightTokenArray != null)
                {
                    string pattern = highlightTokenArray[0].value;
                    Regex objRegex = new Regex(pattern, RegexOptions.IgnoreCase);

                    if (!string.IsNullOrEmpty(p_bodyContent))
                    {
                        htmlBody = p_bodyContent;
                        int intNumberOfCharsRemoved = 0;
                        
                        if (intNumberOfCharsRemoved != -1)
                        {
                            htmlBody = htmlBody.Substring(intNumberOfCharsRemoved, htmlBody.Length - intNumberOfCharsRemoved);
                        }

                        htmlBody = htmlBody.Replace("\r\n", "");
                        htmlBody = htmlBody.Replace("\u00A0", "&nbsp;");

                        if (highlightTokenArray != null)
                        {
                            htmlBody = FindAndHighlightTokens(htmlBody, highlightTokenArray);
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "displayHtmlBodyForEmailPreview_ForRegexSearch", ex);
            }
            finally
            {
                highlightTokenArray = null;
                p_bodyContent = null;
            }
            return htmlBody;
        }

        /// <summary>
        /// Puts a backslash before each listed character so Regex treats it literally; for example
        /// 'a+b(c)' becomes 'a\+b\(c\)'. Backslash is not in the list; callers double it first, and
        /// this order keeps the added backslashes single.
        /// </summary>
        private string espaceSpecialCharacters(string text)
        {
            try
            {
                char[] chars = { '?', '[', ']', '{', '}', '|', '&', '^', '%', '$', '+', '*', '(', ')', '<', '>' };
                for (int i = 0; i < chars.Length; i++)
                {
                    text = text.Replace(chars[i].ToString(), "\\" + chars[i].ToString());
                }
                return text;
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "espaceSpecialCharacters", ex);
                return text;
            }
        }

        /// <summary>
        /// Sets up the mail and attachment processors. After the common setup it turns on the
        /// checkbox column, sets the page size from MessageClass.m_ItemsPerPageCount, and forwards
        /// table creation and updates to this class. An object that is not a ProcessResultItem
        /// makes the cast throw, and null is returned after logging.
        /// </summary>
        private SelriVel.Tools.SearchUI.ProcessResultItem.ProcessResultItem initProcessResultItemObject(object p_object)
        {
            SelriVel.Tools.SearchUI.ProcessResultItem.ProcessResultItem processResultItem = null;
            try
            {
                processResultItem = initCommon_ProcessResultItem(p_object);

                processResultItem.AddCheckBoxColumn = true;
                processResultItem.PagingSize = MessageClass.m_ItemsPerPageCount;

                processResultItem.OnDataTableCreated += new SelriVel.Tools.SearchUI.ProcessResultItem.ProcessResultItem.DataTableCreated(ProcessResultItem_EventCreateDataTable);
                processResultItem.OnDataTableUpdated += new DataTableWithPaging.DataTableUpdated(ProcessResult_OnDataTableUpdated);
                return processResultItem;
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "initProcessResultItemObject", ex);
                return processResultItem;
            }
            finally
            {
                p_object = null;
            }
        }

        /// <summary>
        /// Chosen by overload resolution for a ProcessContactResult. It sets PagingSize to -1 and
        /// forwards the table through OnCreateView instead of OnDataTableCreated.
        /// </summary>
        private SelriVel.Tools.SearchUI.ProcessResultItem.ProcessContactResult initProcessResultItemObject(SelriVel.Tools.SearchUI.ProcessResultItem.ProcessContactResult p_object)
        {
            SelriVel.Tools.SearchUI.ProcessResultItem.ProcessContactResult processResultItem = null;
            try
            {
                processResultItem = (SelriVel.Tools.SearchUI.ProcessResultItem.ProcessContactResult)initCommon_ProcessResultItem(p_object);
                processResultItem.PagingSize = -1;
                processResultItem.OnCreateView += new SelriVel.Tools.SearchUI.ProcessResultItem.ProcessContactResult.CreateView(ProcessResult_OnCreateView);
                return processResultItem;
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "initProcessResultItemObject", ex);
                return processResultItem;
            }
            finally
            {
                p_object = null;
            }
        }

        /// <summary>
        /// Adapts the contact processor's OnCreateView to OnDataTableCreated, with no
        /// visible-column dictionary.
        /// </summary>
        private void ProcessResult_OnCreateView(DataTableWithPaging p_dataTableWithPaging)
        {
            try
            {
                ProcessResultItem_EventCreateDataTable(p_dataTableWithPaging, null);
            }
            catch(Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "ProcessResult_OnCreateView", ex);
            }
        }
             
        /// <summary>
        /// Setup shared by all processors: it clears isItemFound and Stop, resets
        /// StopSearchManualResetEvent, and attaches the result-object and processing show/hide
        /// handlers. The cast is outside the try, so a wrong type throws to the caller. StopSearch
        /// waits on that event, so after this it stays unsignaled until the processor signals it.
        /// </summary>
        private SelriVel.Tools.SearchUI.ProcessResultItem.ProcessResultItem initCommon_ProcessResultItem(object p_object)
        {
            SelriVel.Tools.SearchUI.ProcessResultItem.ProcessResultItem processResultItem = (SelriVel.Tools.SearchUI.ProcessResultItem.ProcessResultItem)p_object;
            try
            {
                processResultItem.isItemFound = false;
                processResultItem.Stop = false;
                processResultItem.HashCodeColumnName = MessageClass.HashCodeColumnName;

                processResultItem.StopSearchManualResetEvent.Reset();

                processResultItem.OnGetResultObject += new SelriVel.Tools.SearchUI.ProcessResultItem.ProcessResultItem.GetResultObject(ProcessResultItem_OnGetResultObject);
                processResultItem.OnShowProcessing += new SelriVel.Tools.SearchUI.ProcessResultItem.ProcessResultItem.ShowProcessing(ProcessResultItem_OnShowProcessing);
                processResultItem.OnHideProcessing += new SelriVel.Tools.SearchUI.ProcessResultItem.ProcessResultItem.HideProcessing(ProcessResultItem_OnHideProcessing);

                return processResultItem;
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "initCommon_ProcessResultItem", ex);
                return processResultItem;
            }
            finally
            {
                p_object = null;
            }
        }

        private void ProcessResult_OnDataTableUpdated(int p_start, int p_end)
        {
            try
            {
                if (OnDataTableUpdated != null)
                {
                    OnDataTableUpdated.Invoke(p_start, p_end);
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "ProcessResult_OnDataTableUpdated", ex);
            }
        }

        /// <summary>
        /// OnEnableResultSet is raised before OnHideDataTableProcessing for the same table.
        /// </summary>
        private void ProcessResultItem_OnHideProcessing(string p_tableName)
        {
            try
            {
                if (this.OnEnableResultSet != null)
                {
                    this.OnEnableResultSet.Invoke(p_tableName);
                }
                SearchUserControl.LogInfo(CLASS_NAME, "ProcessResultItem_OnHideProcessing", "p_tableName = : " + p_tableName);
                if (this.OnHideDataTableProcessing != null)
                {
                    this.OnHideDataTableProcessing.Invoke(p_tableName);
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "ProcessResultItem_OnHideProcessing", ex);
            }
        }

        private void ProcessResultItem_OnShowProcessing(string p_tableName)
        {
            try
            {
                SearchUserControl.LogInfo(CLASS_NAME, "ProcessResultItem_OnShowProcessing", "p_tableName = : " + p_tableName);
                if (OnShowDataTableProcessing != null)
                {
                    this.OnShowDataTableProcessing.Invoke(p_tableName);
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "ProcessResultItem_OnShowProcessing", ex);
            }
        }

        /// <summary>
        /// Returns the hosting control's object for p_ID, or null when no handler is attached or
        /// the handler throws.
        /// </summary>
        private object ProcessResultItem_OnGetResultObject(object p_ID)
        {
            object p_EmailResult = null;
            try
            {
                if (this.OnGetResultObject != null)
                {
                    return this.OnGetResultObject(p_ID);
                }
                return p_EmailResult;
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "ProcessResultItem_OnResultRequest", ex);
                return p_EmailResult;
            }
            finally
            {
                p_ID = null;
            }
        }

        private void ProcessResultItem_EventCreateDataTable(DataTableWithPaging p_dataTableWithPaging, Dictionary<string, ClassDataTable.GridViewHeaderDetails> visibleColumnsDictionary)
        {
            try
            {
                if (this.OnDataTableCreated != null)
                {
                    this.OnDataTableCreated.Invoke(p_dataTableWithPaging, visibleColumnsDictionary);
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "ProcessResultItem_EventCreateDataTable", ex);
            }
            finally
            {

                p_dataTableWithPaging = null;
                visibleColumnsDictionary = null;
            }
        }

        /// <summary>
        /// Builds, for one item type, a map from field name to the tokens to highlight in that
        /// field. The String.Empty key holds the global tokens; every field key holds the global
        /// tokens followed by the field's own. For example, global filter 'cat dog' and a Body
        /// filter 'fish' give {'': [cat, dog], 'Body': [cat, dog, fish]}.
        /// </summary>
        internal Dictionary<string, HighlightTokens[]> GetHighlightTokens(MessagingItemType p_itemType)
        {
            MultimapDictionary myobjMultiMap = null;
            List<HighlightTokens> currentMultiMapList = null;
            List<HighlightTokens> globalFilterHighlightTokens = null;
            System.Collections.ArrayList globalTokenValues = null;
            Dictionary<string, HighlightTokens[]> highlightTokens = new Dictionary<string, HighlightTokens[]>();
            try
            {
                // With no dictionary (after ResetAll or before any search) this lookup throws
                // NullReferenceException. The catch at the end swallows it, so the caller gets an
                // empty map.
                if (m_highlightingTokensDictionary.ContainsKey(p_itemType))
                {
                    myobjMultiMap = m_highlightingTokensDictionary[p_itemType];
                }

                if (m_highlightingTokensDictionary != null)
                {

                    globalFilterHighlightTokens = new List<HighlightTokens>();
                    // Global tokens are stored under MessagingItemType.NONE with the empty key,
                    // where createHighlightingTokens puts them.
                    if (m_highlightingTokensDictionary.ContainsKey(MessagingItemType.NONE))
                    {
                        if (m_highlightingTokensDictionary[MessagingItemType.NONE].ObjMultimapDictionary != null)
                        {
                            if (m_highlightingTokensDictionary[MessagingItemType.NONE].ObjMultimapDictionary.TryGetValue(string.Empty, out globalTokenValues))
                            {
                                foreach (HighlightTokens value in globalTokenValues)
                                {
                                    globalFilterHighlightTokens.Add(value);
                                }
                            }
                            // The String.Empty entry is added whenever the NONE entry has a
                            // dictionary, even with no tokens, so getTokenArray then returns an
                            // empty array rather than null.
                            highlightTokens.Add(String.Empty, globalFilterHighlightTokens.ToArray());
                        }
                        globalTokenValues = null;
                    }

                    // An item type without its own entry returns just the global tokens, or an
                    // empty map when there is no global filter either.
                    if (m_highlightingTokensDictionary.ContainsKey(p_itemType))
                    {
                        myobjMultiMap = m_highlightingTokensDictionary[p_itemType];
                    }
                    else
                    {
                        return highlightTokens;
                    }
                    foreach (KeyValuePair<string, System.Collections.ArrayList> entry in myobjMultiMap.ObjMultimapDictionary)
                    {
                        try
                        {
                            currentMultiMapList = new List<HighlightTokens>();

                            currentMultiMapList.AddRange(globalFilterHighlightTokens);
                            // An entry with an empty key adds no tokens beyond the globals.
                            if (!string.IsNullOrEmpty(entry.Key) && entry.Key != String.Empty)
                            {
                                foreach (HighlightTokens value in entry.Value)
                                {
                                    currentMultiMapList.Add(value);
                                }
                            }
                            highlightTokens.Add(entry.Key, currentMultiMapList.ToArray());
                        }
                        catch (Exception ex)
                        {
                            SearchUserControl.LogError(CLASS_NAME, "GetHighlightTokens", ex);
                        }
                        finally
                        {
                            globalTokenValues = null;
                            currentMultiMapList = null;
                        }
                    }
                }
            }
            catch (System.NullReferenceException)
            {
                // do nothing since this exception is not handled here.
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "GetHighlightTokens", ex);
            }
            finally
            {
                myobjMultiMap = null;
                currentMultiMapList = null;
                globalFilterHighlightTokens = null;
                globalTokenValues = null;
            }
            return highlightTokens;
        }

        /// <summary>
        /// Returns the tokens for p_tokenName, else the global tokens under String.Empty, else
        /// null. For a mail search with no Body filter, getTokenArray("Body", MAIL) gives the
        /// global filter's words.
        /// </summary>
        private HighlightTokens[] getTokenArray(string p_tokenName, MessagingItemType p_itemType)
        {
            try
            {
                Dictionary<string, HighlightTokens[]> tokenArrayDictionary = GetHighlightTokens(p_itemType);
                if (tokenArrayDictionary != null)
                {
                    if (tokenArrayDictionary.ContainsKey(p_tokenName))
                    {
                        return tokenArrayDictionary[p_tokenName];
                    }
                    if (tokenArrayDictionary.ContainsKey(string.Empty))
                    {
                        return tokenArrayDictionary[string.Empty];
                    }
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "getTokenArray", ex);
            }
            return null;
        }

        /// <summary>
        /// Splits search text into highlight words and keeps double-quoted phrases together.
        /// Unquoted words are cleaned by removeSpecialChars_forStandardAnalyzer and split again at
        /// the spaces it leaves; a phrase is cleaned and returned in quotes. For example, 'foo "bar
        /// baz" e-mail' gives foo, "bar baz", e and mail. A quote that is never closed leaves its
        /// words unquoted and separate.
        /// </summary>
        private List<string> SplitWordsBySpace(string p_value)
        {
            List<string> returnValue = new List<string>();
            try
            {

                string[] listWordsTemp = p_value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                bool isInQuotedPhrase = false;
                string actualWord = string.Empty;

                foreach (string currentWord in listWordsTemp)
                {
                    if (String.IsNullOrEmpty(currentWord))
                    {
                        continue;
                    }

                    // A word that opens a quote first flushes any phrase still being collected as
                    // a quoted token, then starts a new phrase.
                    if (currentWord.StartsWith("\""))
                    {
                        if (!String.IsNullOrEmpty(actualWord))
                        {
                            actualWord = removeSpecialChars_forStandardAnalyzer(actualWord);
                            actualWord = "\"" + actualWord + "\"";
                            returnValue.Add(actualWord);
                        }

                        if (!String.IsNullOrEmpty(currentWord))
                        {
                            actualWord = string.Empty;
                            isInQuotedPhrase = true;
                        }
                        else
                        {
                            actualWord = string.Empty;
                            isInQuotedPhrase = false;
                        }
                    }
                    if (isInQuotedPhrase == true)
                    {
                        if (!String.IsNullOrEmpty(currentWord.Trim(new char[] { '\"' })))
                        {
                            actualWord += currentWord.Trim(new char[] { '\"' }) + " ";
                        }
                    }
                    else
                    {
                        // Outside a phrase, each word is cleaned and may split into several; for
                        // example 'a.b' becomes a and b.
                        actualWord = removeSpecialChars_forStandardAnalyzer(currentWord);
                        
                        foreach (string currentAddedWord in actualWord.Split(' '))
                        {
                            if (!String.IsNullOrEmpty(currentAddedWord))
                            {
                                returnValue.Add(currentAddedWord);
                            }
                        }
                        actualWord = String.Empty;
                    }

                    // A word ending in a quote closes the phrase. A quote-wrapped single word such
                    // as '"x"' opens and closes on the same word and gives '"x"'.
                    if (currentWord.EndsWith("\""))
                    {
                        if (!String.IsNullOrEmpty(actualWord) || !currentWord.StartsWith("\""))
                        {
                            if (isInQuotedPhrase == true)
                            {
                                isInQuotedPhrase = false;
                                actualWord = actualWord.TrimEnd();
                                if (!String.IsNullOrEmpty(actualWord))
                                {
                                    actualWord = removeSpecialChars_forStandardAnalyzer(actualWord);
                                    actualWord = "\"" + actualWord + "\"";
                                    actualWord = actualWord.Trim();
                                    returnValue.Add(actualWord);
                                }
                                actualWord = string.Empty;
                            }
                        }
                    }
                }

                // Words left when the input ends inside an unclosed quote are added one by one.
                if (!String.IsNullOrEmpty(actualWord))
                {
                    actualWord = removeSpecialChars_forStandardAnalyzer(actualWord);
                    foreach (string currentAddedWord in actualWord.Split(' '))
                    {
                        if (!String.IsNullOrEmpty(currentAddedWord))
                        {
                            returnValue.Add(currentAddedWord);
                        }
                    }
                    actualWord = String.Empty;
                }

            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "SplitWordsBySpace", ex);
            }
            return returnValue;
        }

        /// <summary>
        /// Replaces each listed character with a space, so the length and every index stay the
        /// same: 'e-mail.' becomes 'e mail '. getCaseSensitiveHighlightTokens relies on this to
        /// read matches back from the unchanged text. Null input comes back null, since each
        /// Replace throws and the error is ignored.
        /// </summary>
        private string removeSpecialChars_forStandardAnalyzer(string p_stringToAdd)
        {
            string strValueToBeAdded = string.Empty;
            char[] specialChar = new[] { '\\', '+', '-', '!', '(', ')', ':', '^', '[', ']', '{', '}', '~', '*', '?', '#', '.', '$', ',' };
            try
            {
                strValueToBeAdded = p_stringToAdd;
                for (int iCounter = 0; iCounter < specialChar.Length; iCounter++)
                {
                    try
                    {
                        strValueToBeAdded = strValueToBeAdded.Replace(specialChar[iCounter], ' ');
                    }
                    catch (Exception)
                    { }
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "removeSpecialChars_forStandardAnalyzer", ex);
            }
            finally
            {
                specialChar = null;
            }
            return strValueToBeAdded;
        }

        /// <summary>
        /// Builds the tokens to highlight for each item type from a query builder. The global
        /// filter is split into words and stored under NONE with an empty field key. Each item
        /// type's None filters are split into words under the field name: Operand2 for non-Advance
        /// searches, Operand3 for Advance ones, where a field listed in RegexFieldNames keeps its
        /// value whole as one token. Item types without None filters get no entry.
        /// </summary>
        private Dictionary<MessagingItemType, MultimapDictionary> createHighlightingTokens(QueryBuilderClass p_objQueryBuilder, SearchUserControl.SearchType p_SearchType, List<string> RegexFieldNames)
        {
            Dictionary<MessagingItemType, MultimapDictionary> outputMap = new Dictionary<MessagingItemType, MultimapDictionary>();
            try
            {
                string globalFilter = p_objQueryBuilder.m_globalFilter;

                #region Creation for global filter highlighting tokens
                if (!string.IsNullOrEmpty(globalFilter))
                {
                    MultimapDictionary mapObject = null;
                    List<string> words = null;
                    try
                    {
                        mapObject = new MultimapDictionary();
                        // Special characters are removed before splitting. Double quotes are not
                        // among them, so quoted phrases reach SplitWordsBySpace intact.
                        globalFilter = removeSpecialChars_forStandardAnalyzer(globalFilter);
                        words = SplitWordsBySpace(globalFilter);
                        foreach (string word in words)
                        {
                            // Each global word gets the highlight colour and no regex template.
                            mapObject.Add("", new HighlightTokens(word, MessageClass.m_textHighlightColor));
                        }

                        outputMap.Add(MessagingItemType.NONE, mapObject);
                    }
                    finally
                    {
                        mapObject = null;
                        words = null;
                    }
                }
                #endregion

                if (p_objQueryBuilder.m_filtersFromUI != null)
                {
                    foreach (KeyValuePair<MessagingItemType, System.Collections.Generic.Dictionary<FilterType, System.Collections.ArrayList>> currentItemMessageTypeFilterDetails in p_objQueryBuilder.m_filtersFromUI)
                    {
                        System.Collections.ArrayList currentFilterList = null;
                        MultimapDictionary objMultimap = new MultimapDictionary();
                        try
                        {
                            // Only the FilterType.None filters of each item type produce tokens
                            // here.
                            if(currentItemMessageTypeFilterDetails.Value.ContainsKey(FilterType.None))
                            {
                                currentFilterList = currentItemMessageTypeFilterDetails.Value[FilterType.None];
                            }
                            
                            if (currentFilterList == null)
                            {
                                continue;
                            }

                            bool isRegularExpressionTokenFound = false;
                                foreach (object currentFilter in currentFilterList)
                                {
                                    isRegularExpressionTokenFound = false;
                                    if (!(currentFilter is ISearch.Filter))
                                    {
                                        continue;
                                    }
                                    ISearch.Filter currentFilterEntry = null;
                                    List<string> words = null;
                                    try
                                    {
                                        currentFilterEntry = (ISearch.Filter)currentFilter;
                                        string columnName = currentFilterEntry.Operand1;
                                        // Tokens are stored under the name this handler returns,
                                        // which is the key getTokenArray is later asked for, such
                                        // as "Body".
                                        if (GetActualFieldNameEvent != null)
                                        {
                                            columnName = GetActualFieldNameEvent(currentFilterEntry.Operand1);
                                        }

                                        if (p_SearchType != SearchUserControl.SearchType.Advance)
                                        {
                                            // Non-Advance searches split Operand2 into words.
                                            words = SplitWordsBySpace(currentFilterEntry.Operand2);
                                        }
                                        else if (p_SearchType == SearchUserControl.SearchType.Advance)
                                        {                                            
                                            bool isRegexField = IsRegexField(currentFilterEntry.Operand1, RegexFieldNames);
                                            if (isRegexField == false)
                                            {
                                                // Advance searches hold the value in Operand3;
                                                // fields not listed as regex fields are split like
                                                // General ones.
                                                words = SplitWordsBySpace(currentFilterEntry.Operand3);
                                            }
                                            else
                                            {
                                                isRegularExpressionTokenFound = true;
                                                RegularExpressionTemplate objRegexTemplateValue;
                                                // The field names 'Subject_StartsWith',
                                                // 'Body_StartsWith', 'Subject_EndsWith' and
                                                // 'Body_EndsWith' set the template that later limits
                                                // where the token may match.
                                                objRegexTemplateValue = GetRegexTemplateObject(currentFilterEntry.Operand1);
                                                objMultimap.Add(columnName, new HighlightTokens(currentFilterEntry.Operand3, MessageClass.m_textHighlightColor, objRegexTemplateValue));
                                            }
                                        }
                                        if (!isRegularExpressionTokenFound)
                                        {
                                            foreach (string currentWord in words)
                                            {
                                                RegularExpressionTemplate objRegexTemplateValue = GetRegexTemplateObject(currentFilterEntry.Operand1);
                                                // Every word of a filter gets its field's template,
                                                // so all the words of a Body_StartsWith filter carry
                                                // StartsWith.
                                                objMultimap.Add(columnName, new HighlightTokens(currentWord, MessageClass.m_textHighlightColor, objRegexTemplateValue));
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        SearchUserControl.LogError(CLASS_NAME, "createHighlightingTokens", ex);
                                    }
                                    finally
                                    {
                                        currentFilterEntry = null;
                                        words = null;
                                    }
                                }
                            outputMap.Add(currentItemMessageTypeFilterDetails.Key, objMultimap);
                        }
                        catch (Exception ex)
                        {
                            SearchUserControl.LogError(CLASS_NAME, "createHighlightingTokens", ex);
                        }
                        finally
                        {
                            currentFilterList = null;
                            objMultimap = null;
                        }
                    }
                }
                
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "createHighlightingTokens", ex);
            }

            return outputMap;
        }

        /// <summary>
        /// True only when RegexFieldNames is non-empty and contains FieldName exactly, which is a
        /// case-sensitive comparison.
        /// </summary>
        private bool IsRegexField(string FieldName, List<string> RegexFieldNames)
        {
            string METHOD_NAME = "IsRegexField";
            bool isRegexField = false;
            try
            {
                if (RegexFieldNames != null && RegexFieldNames.Count > 0)
                {
                    if (RegexFieldNames.Contains(FieldName))
                    {
                        isRegexField = true;
                    }
                }
            }
            catch(Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, METHOD_NAME, ex);
            }
            return isRegexField;
        }

        /// <summary>
        /// Maps the four field names to StartsWith or EndsWith by exact comparison. Any other name,
        /// including null, gives None.
        /// </summary>
        private RegularExpressionTemplate GetRegexTemplateObject(string RegexTemplate)
        {
            RegularExpressionTemplate objRegexTemplateValue = RegularExpressionTemplate.None;
            try
            {
                if (RegexTemplate == "Subject_StartsWith" || RegexTemplate == "Body_StartsWith")
                {
                    objRegexTemplateValue = RegularExpressionTemplate.StartsWith; 
                }
                else if (RegexTemplate == "Subject_EndsWith" || RegexTemplate == "Body_EndsWith")
                {
                    objRegexTemplateValue = RegularExpressionTemplate.EndsWith;
                }
            }
            catch (Exception)
            { }
            return objRegexTemplateValue;
        }

        /// <summary>
        /// Builds the tokens for PreDefined searches: one token per None filter, keyed by the raw
        /// Operand1 without GetActualFieldNameEvent. Each token holds Operand2 unsplit with the
        /// RegularExpression template, so it is used as a pattern. Any other search type gets the
        /// None template, and no global-filter entry is made.
        /// </summary>
        private Dictionary<MessagingItemType, MultimapDictionary> createHighlightingTokensForRegexSearch(QueryBuilderClass p_objQueryBuilder, SearchUserControl.SearchType p_SearchType)
        {
            Dictionary<MessagingItemType, MultimapDictionary> outputMap = new Dictionary<MessagingItemType, MultimapDictionary>();
            try
            {
                string globalFilter = p_objQueryBuilder.m_globalFilter;

                if (p_objQueryBuilder.m_filtersFromUI != null)
                {
                    foreach (KeyValuePair<MessagingItemType, System.Collections.Generic.Dictionary<FilterType, System.Collections.ArrayList>> currentItemMessageTypeFilterDetails in p_objQueryBuilder.m_filtersFromUI)
                    {
                        System.Collections.ArrayList currentFilterList = null;
                        MultimapDictionary objMultimap = new MultimapDictionary();
                        try
                        {
                            if (currentItemMessageTypeFilterDetails.Value.ContainsKey(FilterType.None))
                            {
                                currentFilterList = currentItemMessageTypeFilterDetails.Value[FilterType.None];
                            }

                            if (currentFilterList == null)
                            {
                                continue;
                            }

                            foreach (object currentFilter in currentFilterList)
                            {
                                if (!(currentFilter is ISearch.Filter))
                                {
                                    continue;
                                }
                                ISearch.Filter currentFilterEntry = null;
                                try
                                {
                                    currentFilterEntry = (ISearch.Filter)currentFilter;

                                    RegularExpressionTemplate objTemplate = RegularExpressionTemplate.None;
                                    if (p_SearchType == SearchUserControl.SearchType.PreDefined)
                                    {
                                        objTemplate = RegularExpressionTemplate.RegularExpression;
                                    }

                                    objMultimap.Add(currentFilterEntry.Operand1, new HighlightTokens(currentFilterEntry.Operand2, MessageClass.m_textHighlightColor, objTemplate));
                                }
                                catch (Exception ex)
                                {
                                    SearchUserControl.LogError(CLASS_NAME, "createHighlightingTokens", ex);
                                }
                                finally
                                {
                                    currentFilterEntry = null;
                                }
                            }
                            outputMap.Add(currentItemMessageTypeFilterDetails.Key, objMultimap);
                        }
                        catch (Exception ex)
                        {
                            SearchUserControl.LogError(CLASS_NAME, "createHighlightingTokens", ex);
                        }
                        finally
                        {
                            currentFilterList = null;
                            objMultimap = null;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "createHighlightingTokens", ex);
            }

            return outputMap;
        }

        /// <summary>
        /// This method will extract the HTML Body from the ByteArray
        /// </summary>
        internal string GetHtmlBodyFromByteArr(TORTEZA.SysMessagingItems.Mail objMail)
        {
            string strCharSet = "";
            string HtmlBody = null;
            try
            {
                // The bytes are first read as UTF-8 only to find a 'charset=' declaration. The
                // value runs from after '=' to the next double quote, or failing that the next ';'
                // or space, searched from one character after the value starts. For example,
                // 'content="text/html; charset=iso-8859-1"' gives 'iso-8859-1'.
                if (objMail != null && objMail.ByteArrHtmlBody != null && objMail.ByteArrHtmlBody.Length > 0)
                {
                    String strHtmlBody = new System.Text.UTF8Encoding().GetString(objMail.ByteArrHtmlBody);
                    string metaCharSetPattern = "charset=";
                    int charSetStartIndex = strHtmlBody.IndexOf(metaCharSetPattern, StringComparison.OrdinalIgnoreCase);
                    int LeftOutPartyStartInd = -1;
                    int charSetlength = 0;
                    if (charSetStartIndex != -1)
                    {
                        charSetStartIndex = charSetStartIndex + metaCharSetPattern.Length;

                        LeftOutPartyStartInd = strHtmlBody.IndexOf("\"", charSetStartIndex + 1);
                        if (LeftOutPartyStartInd == -1)
                        {
                            LeftOutPartyStartInd = strHtmlBody.IndexOf(";", charSetStartIndex + 1);
                        }
                        if (LeftOutPartyStartInd == -1)
                        {
                            LeftOutPartyStartInd = strHtmlBody.IndexOf(" ", charSetStartIndex + 1);
                        }
                        if (LeftOutPartyStartInd != -1 && LeftOutPartyStartInd > charSetStartIndex)
                        {
                            charSetlength = LeftOutPartyStartInd - charSetStartIndex;
                        }
                        if (charSetlength > 0)
                        {
                            strCharSet = strHtmlBody.Substring(charSetStartIndex, charSetlength);
                        }
                    }

                    Encoding objEncoding = null;
                    // The encoding is chosen in this order: the mail's InternetCodepage unless it
                    // is -1; then UTF-8 when no charset was found or it contains 'unicode' (lower
                    // case only); then the declared charset. An unknown name makes GetEncoding
                    // throw; the error is logged and null is returned.
                    if (objMail.InternetCodepage != -1)
                    {
                        objEncoding = Encoding.GetEncoding(objMail.InternetCodepage);
                    }
                    else if (strCharSet.Contains("unicode") || strCharSet.Trim() == "")
                    {
                        objEncoding = Encoding.GetEncoding("utf-8");
                    }
                    else
                    {
                        objEncoding = Encoding.GetEncoding(strCharSet);
                    }
                    // The whole byte array is decoded with the chosen encoding; the UTF-8 string
                    // above served only to find the charset.
                    HtmlBody = objEncoding.GetString(objMail.ByteArrHtmlBody);

                    strHtmlBody = null;
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "GetHtmlBody", ex);
            }
            finally
            {
                objMail = null;
            }
            return HtmlBody;

        }
         #endregion
        #region Tool strip progress bar

        /// <summary>
        /// Raises EnableLoadingToolStrip when a handler is attached; otherwise nothing happens.
        /// </summary>
        public void ShowToolStripProgressOnStatucStrip()
        {
            if (this.EnableLoadingToolStrip != null)
            {
                this.EnableLoadingToolStrip.Invoke();
            }
        }

        public void HideToolStripProgressOnStatucStrip()
        {
            if (this.DisableLoadingToolStrip != null)
            {
                this.DisableLoadingToolStrip.Invoke();
            }
        }
        #endregion

        #region Mail Preview box
        /// <summary>
        /// Convert.ToString turns a null argument into an empty string, so no single file is
        /// deleted for it. The given file is passed to DeleteFile only when its folder is exactly
        /// MessageClass.str_AppDestinationPath. Then every file in
        /// MessageClass.str_AppFilePreviewPath goes to DeleteFiles. Any exception ends the method
        /// quietly.
        /// </summary>
        internal void DeleteTemporaryCaseFiles(object p_strEmlPath)
        {
            FileInfo objInfo = null;
            try
            {
                string strpath = System.Convert.ToString(p_strEmlPath);
                if (!String.IsNullOrEmpty(strpath) && File.Exists(strpath))
                {
                    objInfo = new FileInfo(strpath);
                    //delete this file only when its in case folder, not for our EMl Base folder
                    if (objInfo.DirectoryName.Equals(MessageClass.str_AppDestinationPath))
                    {
                        DeleteFile(strpath);
                    }
                }
                //delete attachment folder
                if (Directory.Exists(MessageClass.str_AppFilePreviewPath))
                {                
                    // All files in the preview folder are listed, not only .eml ones; DeleteFiles
                    // applies the .eml rule.
                    String[] FilesPaths = Directory.GetFiles(MessageClass.str_AppFilePreviewPath, "*.*");
                    DeleteFiles(FilesPaths);
                }
            }
            catch (Exception)
            { 
            }
        }

        /// <summary>
        /// Deletes each existing path except an .eml file whose folder's parent is exactly
        /// MessageClass.str_DestinationPath. For example, with that path set to 'D:\out',
        /// 'D:\out\case1\a.eml' is kept and 'D:\out\case1\a.txt' is deleted. The folder comparison
        /// is exact and case-sensitive; an error on one file is ignored and the loop goes on.
        /// </summary>
        private void DeleteFiles(string[] FilesPaths)
        {
            FileInfo objInfo = null;
            try
            {
                if (FilesPaths != null && FilesPaths.Length > 0)
                {
                    for (int iCounter = 0; iCounter < FilesPaths.Length; iCounter++)
                    {
                        try
                        {
                            if (FilesPaths[iCounter] != null && File.Exists(FilesPaths[iCounter]))
                            {
                                objInfo = new FileInfo(FilesPaths[iCounter]);
                                if (objInfo.Extension.ToLower().Equals(".eml"))
                                {
                                    //Only delete with proper directory
                                    if (!objInfo.Directory.Parent.FullName.Equals(MessageClass.str_DestinationPath))
                                    {
                                        File.Delete(FilesPaths[iCounter]);
                                    }
                                }
                                else
                                {
                                    File.Delete(FilesPaths[iCounter]);
                                }
                            }
                        }
                        catch (Exception)
                        { }
                    }
                }
            }
            catch (Exception)
            {}
        }

        /// <summary>
        /// Applies the same rule as DeleteFiles to one path. The extension test ignores case; the
        /// folder test does not.
        /// </summary>
        internal void DeleteFile(string FilePath)
        {
            FileInfo objInfo = null;
            try
            {
                if (File.Exists(FilePath))
                {
                    objInfo = new FileInfo(FilePath);
                    //Only delete with proper directory
                    if (objInfo.Extension.ToLower().Equals(".eml"))
                    {
                        if (!objInfo.Directory.Parent.FullName.Equals(MessageClass.str_DestinationPath))
                        {
                            File.Delete(FilePath);
                        }
                    }
                    else
                    {
                        File.Delete(FilePath);
                    }
                }
            }
            catch (Exception)
            { }
        }

        #endregion Mail Preview Box

        #region Saved Search Results
        /// <summary>
        /// Stores the current results under p_name in the saved-results file, replacing any entry
        /// with that name, and returns whether the write succeeded. General searches store the
        /// query builder, from which opening rebuilds the tokens. PreDefined and Advance searches
        /// store the UI's filter details and the current highlighting tokens. Result arrays are
        /// taken from a processor only when it exists and its item type is selected.
        /// </summary>
        internal bool SaveSearchResult(string p_name, string p_Note)
        {
            System.Collections.ArrayList FilterDetails = null;
            List<string> RegexFieldNames = null;
            try
            {
                m_currentResultName = p_name;

                //Read the serialization file.
                SearchStore binaryContent = BinaryDesirialize(MessageClass.m_SavedResultsFileName);

                //Create appropriate complete search result.
                Dictionary<string, CompleteSearchResult> savedResult = binaryContent.completeSearchResultDictionary;

                #region Delete the older search content.
                
                // Removing the old entry first lets Add below succeed for a name already saved,
                // which overwrites it.
                if (savedResult.ContainsKey(p_name))
                {
                    savedResult.Remove(p_name);
                }
                #endregion

                CompleteSearchResult currentResultEntry = null;
                // The saved entry's shape follows the search type recorded when Search was
                // clicked, held in MessageClass.
                if (MessageClass.m_SearchTypeWhenSearchWasClicked == SearchUserControl.SearchType.General)
                {
                    currentResultEntry = new CompleteSearchResult(p_name, this.m_selectedMessagingItemType, MessageClass.m_SearchTypeWhenSearchWasClicked, this.m_objQueryBuilder);
                }
                else if (MessageClass.m_SearchTypeWhenSearchWasClicked == SearchUserControl.SearchType.PreDefined)
                {
                    FilterDetails = null;
                    if (this.GetPreDefinedFilterDetailsEvent != null)
                    {
                        FilterDetails = this.GetPreDefinedFilterDetailsEvent();
                    }
                    currentResultEntry = new CompleteSearchResult(p_name, this.m_selectedMessagingItemType, SearchUserControl.SearchType.PreDefined, FilterDetails, null, this.m_highlightingTokensDictionary);

                }
                else if (MessageClass.m_SearchTypeWhenSearchWasClicked == SearchUserControl.SearchType.Advance)
                {
                    FilterDetails = null;
                    if (this.GetDynamicFilterDetailsEvent != null)
                    {
                        FilterDetails = this.GetDynamicFilterDetailsEvent();
                    }
                    if (this.GetRegexColNamesForAdvanceSearchEvent != null)
                    {
                        RegexFieldNames = this.GetRegexColNamesForAdvanceSearchEvent();
                    }
                    currentResultEntry = new CompleteSearchResult(p_name, this.m_selectedMessagingItemType, SearchUserControl.SearchType.Advance, FilterDetails, RegexFieldNames, this.m_highlightingTokensDictionary);
                }

                //set the search result for each saved result
                if (this.m_ProcessMailResultItem != null && this.m_selectedMessagingItemType.ContainsKey(MessagingItemType.MAIL) && this.m_selectedMessagingItemType[MessagingItemType.MAIL])
                {
                    // An unselected type, or a processor never created, leaves that result field
                    // as the CompleteSearchResult constructor set it.
                    currentResultEntry.m_MailResult = this.m_ProcessMailResultItem.m_ResultArray;
                }
                if (this.m_ProcessAttachmentResult != null && this.m_selectedMessagingItemType.ContainsKey(MessagingItemType.ATTACHMENT) && this.m_selectedMessagingItemType[MessagingItemType.ATTACHMENT])
                {
                    currentResultEntry.m_AttachmentResult = this.m_ProcessAttachmentResult.m_ResultArray;
                }

                if (this.m_ProcessContactResult != null && this.m_selectedMessagingItemType.ContainsKey(MessagingItemType.CONTACTITEM) && this.m_selectedMessagingItemType[MessagingItemType.CONTACTITEM])
                {
                    currentResultEntry.m_ContactResult = this.m_ProcessContactResult.m_ResultArray;
                }

                if (currentResultEntry != null)
                {
                    currentResultEntry.SearchSave_Note = p_Note;
                }
                savedResult.Add(p_name, currentResultEntry);

                //Save the serialization file.
                this.m_savedResultNamesList = new List<string>(savedResult.Keys);

                // Writes the whole store back. The cached name list set just above already
                // includes p_name even if this write fails.
                return BinarySerializaltion(MessageClass.m_SavedResultsFileName, binaryContent);
            }
            catch(Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "SaveSearchResult", ex);
                return false;
            }
            finally
            {
                FilterDetails = null;
                RegexFieldNames = null;
            }
        }

        /// <summary>
        /// Writes the store to p_filePath with BinaryFormatter, creating or truncating the file.
        /// Returns false after logging on failure.
        /// </summary>
        private bool BinarySerializaltion(string p_filePath, SearchStore p_searchStore)
        {
            FileStream objFileStream = null;
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binaryFmt = null;
            try
            {
                #region Some logic for preprocessing

                // A store with no dictionary never overwrites an existing file, so writing an
                // empty store only takes effect when the file is missing.
                if (p_searchStore.completeSearchResultDictionary == null && File.Exists(p_filePath))
                {
                    return true;
                }
                #endregion Some logic for preprocessing

                FileInfo objFileInfo = null;
                if (File.Exists(p_filePath))
                {
                    objFileInfo = new FileInfo(p_filePath);
                    // An existing file in MessageClass.str_DestinationPath is deleted before
                    // writing; elsewhere FileMode.Create below truncates it.
                    if (objFileInfo.DirectoryName.Equals(MessageClass.str_DestinationPath))
                    {
                        File.Delete(p_filePath);
                    }
                    objFileInfo = null;
                }
                objFileStream = new FileStream(p_filePath,
                                    FileMode.Create, FileAccess.Write);
                binaryFmt = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    binaryFmt.Serialize(objFileStream, p_searchStore);
                    // Closed here and again in finally; closing a FileStream a second time has no
                    // further effect.
                    objFileStream.Close();
                return true;
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "BinarySerializaltion", ex);
                return false;
            }
            finally
            {
                if (objFileStream != null)
                {
                    objFileStream.Close();
                    objFileStream = null;
                }
                binaryFmt = null;
            }
        }

        /// <summary>
        /// Drops only the cached name list; the saved-results file is left as it is.
        /// </summary>
        internal void clearSavedResults()
        {
            try
            {
                this.m_savedResultNamesList = null;
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "clearSavedResults", ex);
            }
        }

        /// <summary>
        /// Loads a saved result by name and shows it again. It restores the search type, filters,
        /// item-type selection and highlighting tokens, then queues the saved mail, contact and
        /// attachment arrays to their processors. The finally block reports the count and raises
        /// OnSearchCompleted even when the name is missing; in that case the count is 0 and true is
        /// still returned.
        /// </summary>
        internal bool OpenSearchResult(string p_name)
        {
            int iTotalResultCount = 0;
            try
            {
                SearchStore searchStore = BinaryDesirialize(MessageClass.m_SavedResultsFileName);
                Dictionary<string, CompleteSearchResult> completeSearchResultDictionary = searchStore.completeSearchResultDictionary;

                if (completeSearchResultDictionary.Count > 0 && completeSearchResultDictionary.ContainsKey(p_name))
                {
                    // ResetAll runs only once the name is found, so a missing name leaves the
                    // current results as they are.
                    ResetAll();


                    this.m_savedResultNamesList = new System.Collections.Generic.List<string>(completeSearchResultDictionary.Keys);

                    // General results keep their query builder, so tokens are rebuilt from it.
                    // Other types restore saved tokens in OpenAdvanceOrPredefinedSearchResult.
                    if (completeSearchResultDictionary[p_name].m_SearchType == SearchUserControl.SearchType.General)
                    {
                        MessageClass.m_SearchTypeWhenSearchWasClicked = SearchUserControl.SearchType.General;
                        this.m_objQueryBuilder = completeSearchResultDictionary[p_name].m_objQueryBuilder;
                        this.m_highlightingTokensDictionary = createHighlightingTokens(this.m_objQueryBuilder, SearchUserControl.SearchType.General, null);

                        // The saved item-type selection replaces the current one, so the next live
                        // search uses it too.
                        m_selectedMessagingItemType = completeSearchResultDictionary[p_name].m_selectedMessagingItemType;

                        if (OnLoadFilters != null)
                        {
                            OnLoadFilters(p_name, this.m_objQueryBuilder);
                        }

                        #region Mail dictionary result
                        createObject_ProcessMailResult();

                        if (completeSearchResultDictionary[p_name].m_MailResult != null)
                        {
                            // The count is the sum of the raw saved array lengths, not
                            // de-duplicated: 3 mails, no contacts and 2 attachments give 5 and
                            // show the top checkbox.
                            iTotalResultCount += completeSearchResultDictionary[p_name].m_MailResult.Length;
                        }
                        m_ProcessMailResultItem.ClearAllCheckedEntry(MessagingItemType.MAIL);
                        // Queued even when the saved array is null, after the processor was
                        // created or reset.
                        ThreadPool.QueueUserWorkItem(new WaitCallback(m_ProcessMailResultItem.ProcessResult), completeSearchResultDictionary[p_name].m_MailResult);

                        createObject_ProcessContactResult();

                        if (completeSearchResultDictionary[p_name].m_ContactResult != null)
                        {
                            iTotalResultCount += completeSearchResultDictionary[p_name].m_ContactResult.Length;
                        }
                        m_ProcessContactResult.ClearAllCheckedEntry(MessagingItemType.CONTACTITEM);
                        ThreadPool.QueueUserWorkItem(new WaitCallback(m_ProcessContactResult.ProcessResult), completeSearchResultDictionary[p_name].m_ContactResult);


                        #endregion

                        #region Attachment dictionary result
                        createObject_ProcessAttachmentResult();
                        if (completeSearchResultDictionary[p_name].m_AttachmentResult != null)
                        {
                            iTotalResultCount += completeSearchResultDictionary[p_name].m_AttachmentResult.Length;
                        }
                        m_ProcessAttachmentResult.ClearAllCheckedEntry(MessagingItemType.ATTACHMENT);
                        ThreadPool.QueueUserWorkItem(new WaitCallback(m_ProcessAttachmentResult.ProcessResult), completeSearchResultDictionary[p_name].m_AttachmentResult);
                        #endregion

                        bool showTopCheckBox = false;
                        if (iTotalResultCount > 0)
                        {
                            showTopCheckBox = true;
                        }
                        else
                        {
                            showTopCheckBox = false;
                        }

                        if (ShowOrHideTopCheckBoxEvent != null)
                        {
                            ShowOrHideTopCheckBoxEvent(showTopCheckBox);
                        }
                    }
                    else
                    {
                        // Any other type goes to OpenAdvanceOrPredefinedSearchResult, which adds
                        // its counts to iTotalResultCount through ref so the finally block reports
                        // them.
                        OpenAdvanceOrPredefinedSearchResult(searchStore, p_name, ref iTotalResultCount);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "OpenSearchResult", ex);
                return false;
            }
            finally
            {
                if (OnUpdateFoundResultItemCount != null)
                {
                    this.OnUpdateFoundResultItemCount.Invoke(iTotalResultCount);
                }
                if (this.OnSearchCompleted != null)
                {
                    this.OnSearchCompleted.Invoke();
                }
            }
        }

        /// <summary>
        /// Restores an Advance or PreDefined saved result, using the saved highlighting tokens as
        /// they are instead of rebuilding them. When a load handler is attached, the first element
        /// of m_FilterDetails must be a DynamicFilterDetails for Advance or a
        /// PreDefinedFilterDetails for PreDefined. Otherwise the cast throws, the error is logged,
        /// and the remaining steps are left undone. The processors are then filled from the saved
        /// arrays and the counts are added through p_totalResultCount.
        /// </summary>
        private void OpenAdvanceOrPredefinedSearchResult(SearchStore p_searchStore, string p_Name, ref int p_totalResultCount)
        {
            try
            {
                Dictionary<string, CompleteSearchResult> completeSearchResultDictionary = p_searchStore.completeSearchResultDictionary;

                if (completeSearchResultDictionary.Count > 0 && completeSearchResultDictionary.ContainsKey(p_Name))
                {
                    ResetAll();
                    this.m_savedResultNamesList = new System.Collections.Generic.List<string>(completeSearchResultDictionary.Keys);
                    this.m_highlightingTokensDictionary = completeSearchResultDictionary[p_Name].m_HighlightingTokens;

                    m_selectedMessagingItemType = completeSearchResultDictionary[p_Name].m_selectedMessagingItemType;

                    if (completeSearchResultDictionary[p_Name].m_SearchType == SearchUserControl.SearchType.Advance)
                    {
                        MessageClass.m_SearchTypeWhenSearchWasClicked = SearchUserControl.SearchType.Advance;
                        if (this.LoadAdvanceSearchFiltersEvent != null)
                        {
                            LoadAdvanceSearchFiltersEvent(
                                                                    p_Name,
                                                                    ((DynamicFilterDetails)(completeSearchResultDictionary[p_Name].m_FilterDetails[0])).FolderFilters,
                                                                    completeSearchResultDictionary[p_Name].m_FilterDetails
                                                                );
                        }
                        if (SetRegexColNamesOnOpenSearchResultsForAdvanceSearchEvent != null)
                        {
                            SetRegexColNamesOnOpenSearchResultsForAdvanceSearchEvent(completeSearchResultDictionary[p_Name].m_RegexColumnNames);
                        }
                    }
                    else if (completeSearchResultDictionary[p_Name].m_SearchType == SearchUserControl.SearchType.PreDefined)
                    {
                        MessageClass.m_SearchTypeWhenSearchWasClicked = SearchUserControl.SearchType.PreDefined;
                        if (this.LoadPreDefinedSearchFiltersEvent != null)
                        {
                            this.LoadPreDefinedSearchFiltersEvent(
                                                                      p_Name,
                                                                      ((PreDefinedFilterDetails)(completeSearchResultDictionary[p_Name].m_FilterDetails[0])).FolderIDs,
                                                                      completeSearchResultDictionary[p_Name].m_FilterDetails
                                                                 );
                        }
                    }

                    #region Mail dictionary result
                    // Mail, contacts and attachments are queued the same way as for General
                    // results.
                    createObject_ProcessMailResult();

                    if (completeSearchResultDictionary[p_Name].m_MailResult != null)
                    {
                        p_totalResultCount = p_totalResultCount + completeSearchResultDictionary[p_Name].m_MailResult.Length;
                    }
                    m_ProcessMailResultItem.ClearAllCheckedEntry(MessagingItemType.MAIL);
                    ThreadPool.QueueUserWorkItem(new WaitCallback(m_ProcessMailResultItem.ProcessResult), completeSearchResultDictionary[p_Name].m_MailResult);

                    #endregion Mail dictionary result
                    createObject_ProcessContactResult();

                    if (completeSearchResultDictionary[p_Name].m_ContactResult != null)
                    {
                        p_totalResultCount = p_totalResultCount + completeSearchResultDictionary[p_Name].m_ContactResult.Length;
                    }
                    m_ProcessMailResultItem.ClearAllCheckedEntry(MessagingItemType.CONTACTITEM);
                    ThreadPool.QueueUserWorkItem(new WaitCallback(m_ProcessContactResult.ProcessResult), completeSearchResultDictionary[p_Name].m_ContactResult);

                    #region Attachment dictionary result
                    createObject_ProcessAttachmentResult();
                    if (completeSearchResultDictionary[p_Name].m_AttachmentResult != null)
                    {
                        p_totalResultCount = p_totalResultCount + completeSearchResultDictionary[p_Name].m_AttachmentResult.Length;
                    }
                    m_ProcessMailResultItem.ClearAllCheckedEntry(MessagingItemType.ATTACHMENT);
                    ThreadPool.QueueUserWorkItem(new WaitCallback(m_ProcessAttachmentResult.ProcessResult), completeSearchResultDictionary[p_Name].m_AttachmentResult);
                    #endregion

                    bool showTopCheckBox = false;
                    if (p_totalResultCount > 0)
                    {
                        showTopCheckBox = true;
                    }
                    else
                    {
                        showTopCheckBox = false;
                    }

                    if (ShowOrHideTopCheckBoxEvent != null)
                    {
                        ShowOrHideTopCheckBoxEvent(showTopCheckBox);
                    }
                }
            }
            catch(Exception ex)
            { 
                SearchUserControl.LogError(CLASS_NAME, "OpenAdvanceOrPredefinedSearchResult", ex);
            }
        }

        /// <summary>
        /// Create search result binary xml when form is loaded for the first time
        /// </summary>
        internal void CreateSearchResultFile(object sender)
        {
            // Writes an empty store only when the file does not exist yet, so existing saved
            // results are kept.
            try
            {
                //Create binary xml if not already present
                if (!File.Exists(MessageClass.m_SavedResultsFileName))
                {
                    //proper version of serialize function has to be invoked for the first time
                    BinarySerializaltion(MessageClass.m_SavedResultsFileName,new SearchStore(null));
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "CreateSearchResultFile", ex);
            }
        }

        /// <summary>
        /// Reads the SearchStore from p_filePath. A missing file is first created as an empty store
        /// written to MessageClass.m_SavedResultsFileName, and then p_filePath is opened again, so
        /// the two are expected to name the same file. On any other failure the error is logged and
        /// a new SearchStore(null) is returned, so callers get an object instead of null.
        /// </summary>
        private SearchStore BinaryDesirialize(string p_filePath)
        {
            SearchStore objDeserializeResult = new SearchStore(null);
            FileStream objFileStream = null;
            try
            {
                objFileStream = null;
                try
                {                                          

                    objFileStream = File.OpenRead(p_filePath);
                }
                catch (System.IO.FileNotFoundException)
                {
                    if (objFileStream != null)
                    {
                        objFileStream.Close();
                    }

                    BinarySerializaltion(MessageClass.m_SavedResultsFileName, new SearchStore(null));
                    //Open again
                    objFileStream = System.IO.File.OpenRead(p_filePath);
                }
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter objBinaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

                objDeserializeResult = (SearchStore)objBinaryFormatter.Deserialize(objFileStream);
                objFileStream.Close();
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "BinaryDesirialize", ex);
            }
            finally
            {
                if (objFileStream != null)
                {
                    objFileStream.Close();
                    objFileStream = null;
                }
            }
            return objDeserializeResult;
        }

        /// <summary>
        /// Re-reads the file on every call and refreshes the cached list; returns null after a
        /// logged failure.
        /// </summary>
        internal List<string> getSavedResultsNameList()
        {
            try
            {                
                //Read the serialization file.
                SearchStore searchStore = BinaryDesirialize(MessageClass.m_SavedResultsFileName);
                Dictionary<string, CompleteSearchResult> completeSearchResultDictionary = searchStore.completeSearchResultDictionary;
                m_savedResultNamesList = new List<string>(completeSearchResultDictionary.Keys);
                
                return m_savedResultNamesList;
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "getSavedResultsNameList", ex);
                return null;
            }
        }

        /// <summary>
        /// Maps each saved name to its note, reading the file each time; returns null after a
        /// logged failure.
        /// </summary>
        internal Dictionary<string, string> getSavedResultsNameDict()
        {
            Dictionary<string, string> dictReturnValue = null;
            try
            {
                dictReturnValue = new Dictionary<string, string>();
                //Read the serialization file.
                SearchStore searchStore = BinaryDesirialize(MessageClass.m_SavedResultsFileName);
                Dictionary<string, CompleteSearchResult> completeSearchResultDictionary = searchStore.completeSearchResultDictionary;
                foreach (string currentKeyValue in completeSearchResultDictionary.Keys)
                {
                    dictReturnValue.Add(currentKeyValue, completeSearchResultDictionary[currentKeyValue].SearchSave_Note);
                }
                return dictReturnValue;
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "getSavedResultsNameList", ex);
                return null;
            }
        }
        #endregion

        /// <summary>
        /// getAllFieldNames function gives all the column names
        /// </summary>
        /// <param name="result">result class object</param>
        /// <param name="p_fieldNames">p_fieldNames</param>
        private void getAllFieldNames(SearchEngineInterface.Result result, out string[] p_fieldNames)
        {
            List<string> p_colNames = new List<string>();

            try
            {

                System.Reflection.FieldInfo[] fieldDetails = result.GetType().GetFields();
                foreach (System.Reflection.FieldInfo field in fieldDetails)
                {
                    p_colNames.Add(field.Name);
                }
            }
            catch (System.Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "getAllFieldNames", ex);
            }
            p_fieldNames = p_colNames.ToArray();
        }

        /// <summary>
        /// Cuts a short preview from plain text as alternating plain and highlighted Tokens. Token
        /// positions come from the regex variant for PreDefined and Advance searches, otherwise
        /// from getHighlightTokenPositions, and are sorted by position. The walk stops once more
        /// than 100 characters have been taken. A final plain piece is added only while the count
        /// is under MessageClass.m_intAutoPreviewMaxChars, cut to what is left of that limit.
        /// </summary>
        internal Tokens[] GetFirstOccurrence(string p_CompleteString)
        {
            List<Tokens> listReturnValue = new List<Tokens>();
            try
            {
                // Empty text still yields one plain token holding a single space.
                if (string.IsNullOrEmpty(p_CompleteString))
                {
                    listReturnValue.Add(new Tokens(" ", false, MessageClass.m_textHighlightColor));
                    return listReturnValue.ToArray();
                }
                int iCounterSkipped= 0;

                // Uses the tokens for the Body field, or the global ones when Body has none.
                HighlightTokens[] highTokenArray = this.getTokenArray("Body", MessagingItemType.MAIL);

                SortedDictionary<int, string> listOfTokenPositions = null;
                if(MessageClass.m_SearchTypeWhenSearchWasClicked == SearchUserControl.SearchType.PreDefined || MessageClass.m_SearchTypeWhenSearchWasClicked == SearchUserControl.SearchType.Advance)
                {
                    
                    listOfTokenPositions = getHighlightTokenPositionsForRegexSearch(p_CompleteString, highTokenArray);
                }
                else
                {
                    listOfTokenPositions = getHighlightTokenPositions(p_CompleteString, highTokenArray);
                }

                int iTokenOccurence = 0;
                int iRemainingPartyIndex = 0;
                string strRemainingTextString = p_CompleteString;

                // SortedDictionary gives positions in ascending order, which the offset arithmetic
                // below depends on.
                foreach(var record in listOfTokenPositions)
                {
                    // The 100-character limit is checked before each hit, so the last piece taken
                    // can go past it.
                    if (iCounterSkipped > 100)
                    {
                        break;
                    }
                    string strHighLightPartString = "";
                    // Positions are absolute in p_CompleteString, while strRemainingTextString is
                    // what follows the previous token, so the offset into it is the position minus
                    // iRemainingPartyIndex.
                    int iOcurranceIndex = record.Key - iRemainingPartyIndex;

                    if (iOcurranceIndex > 0)
                    {
                        strHighLightPartString = strRemainingTextString.Substring(0, iOcurranceIndex);
                    }

                    
                    // Before the first hit, a lead-in longer than 20 characters is shortened to
                    // start at the last newline, carriage return or period before the hit. In
                    // 'First sentence here. Second part has cat' the hit is at 37 and the period
                    // at 19, so the plain piece is '. Second part has '.
                    if (iTokenOccurence == 0 && iOcurranceIndex > 20)
                    {                        
                        int iPositionOfLastNewLine = strRemainingTextString.LastIndexOfAny(new char[] { '\n', '\r', '.' }, iOcurranceIndex);
                        if (iPositionOfLastNewLine > 0)
                        {
                            strHighLightPartString = strRemainingTextString.Substring(iPositionOfLastNewLine, iOcurranceIndex - iPositionOfLastNewLine);
                        }
                        strHighLightPartString = strHighLightPartString.TrimEnd(new char[] { '\n', '.' });
                    }
                    // The count grows by the length actually kept (18 in that example), not by the
                    // 37 characters skipped.
                    iCounterSkipped += strHighLightPartString.Length;
                    // Control characters are removed only after the lengths are taken, so the
                    // positions stay in step with the original text.
                    strHighLightPartString = removeEscapeSequenceChars(strHighLightPartString);
                    listReturnValue.Add(new Tokens(strHighLightPartString, false, MessageClass.m_textHighlightColor));


                    // iRemainingPartyIndex and strRemainingTextString move together, so the index
                    // is where the remaining text starts in p_CompleteString.
                    iRemainingPartyIndex += iOcurranceIndex;
                    strRemainingTextString = strRemainingTextString.Substring(iOcurranceIndex);
                    iCounterSkipped += record.Value.Length;

                    // The highlighted piece is read from the text itself, for the stored match
                    // length, so it keeps the text's case.
                    strHighLightPartString = strRemainingTextString.Substring(0, record.Value.Length);
                    strHighLightPartString = removeEscapeSequenceChars(strHighLightPartString);
                    listReturnValue.Add(new Tokens(strHighLightPartString, true, MessageClass.m_textHighlightColor));

                    iRemainingPartyIndex += record.Value.Length;
                    strRemainingTextString = strRemainingTextString.Substring(record.Value.Length);

                    iTokenOccurence++;

                }

                // With 14 characters used and a limit of 200, up to 186 more characters are added
                // as plain text.
                if (!string.IsNullOrEmpty(strRemainingTextString) && iCounterSkipped < MessageClass.m_intAutoPreviewMaxChars)
                {
                    string strHighLightPartString = "";
                    if (strRemainingTextString.Length > (MessageClass.m_intAutoPreviewMaxChars-iCounterSkipped))
                    {
                        strHighLightPartString = strRemainingTextString.Substring(0, (MessageClass.m_intAutoPreviewMaxChars - iCounterSkipped));
                    }
                    else if (String.IsNullOrEmpty(strRemainingTextString))
                    {
                        strHighLightPartString = " ";
                    }
                    else
                    {
                        strHighLightPartString = strRemainingTextString;
                    }
                    strHighLightPartString = removeEscapeSequenceChars(strHighLightPartString);
                    listReturnValue.Add(new Tokens(strHighLightPartString, false, MessageClass.m_textHighlightColor));
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "GetFirstOccurrence", ex);
            }
            return listReturnValue.ToArray();
        }

        /// <summary>
        /// Deletes newline, carriage return, tab and backspace characters; a null string throws to
        /// the caller.
        /// </summary>
        private string removeEscapeSequenceChars(string p_string)
        {
            p_string = p_string.Replace("\n", "");
            p_string = p_string.Replace("\r", "");
            p_string = p_string.Replace("\t", "");
            p_string = p_string.Replace("\b", "");
            return p_string;
        }

        /// <summary>
        /// Maps each match start to the matched text for General tokens. StartsWith and EndsWith
        /// tokens are anchored with GetReqularExpression; others are used directly as
        /// case-insensitive patterns. The stored text is the token's length from the match start,
        /// so 'Cat cat' with the token 'cat' gives {0: 'Cat', 4: 'cat'}. A match at a start already
        /// taken is dropped, and a token that is not a valid pattern is skipped.
        /// </summary>
        private SortedDictionary<int, string> getHighlightTokenPositions(string p_CompleteString, HighlightTokens[] f_HighlightTokensArray)
        {
            SortedDictionary<int, string> dictReturnValue = new SortedDictionary<int, string>();
            if (f_HighlightTokensArray != null)
            {
                foreach (HighlightTokens highlightToken in f_HighlightTokensArray)
                {
                    try
                    {
                        string tokenValueRegularExprn = highlightToken.value;
                        if (highlightToken.objRegexTemplate == RegularExpressionTemplate.StartsWith)
                        {
                            tokenValueRegularExprn = GetReqularExpression(tokenValueRegularExprn, highlightToken.objRegexTemplate);
                        }
                        else if (highlightToken.objRegexTemplate == RegularExpressionTemplate.EndsWith)
                        {
                            tokenValueRegularExprn = GetReqularExpression(tokenValueRegularExprn, highlightToken.objRegexTemplate);
                        }
                        MatchCollection matchCollection = Regex.Matches(p_CompleteString, tokenValueRegularExprn, RegexOptions.IgnoreCase);
                        foreach (Match objMatch in matchCollection)
                        {
                            try
                            {
                                dictReturnValue.Add(objMatch.Index, p_CompleteString.Substring(objMatch.Index, highlightToken.value.Length));
                            }
                            catch (Exception)
                            { 
                            }
                        }
                    }
                    catch (Exception)
                    {}
                }                
            }
            return dictReturnValue;
        }

        /// <summary>
        /// Works like getHighlightTokenPositions, but every token value is used as a pattern as it
        /// stands, and the stored text is the whole match, whatever its length.
        /// </summary>
        private SortedDictionary<int, string> getHighlightTokenPositionsForRegexSearch(string p_CompleteString, HighlightTokens[] f_HighlightTokensArray)
        {
            SortedDictionary<int, string> dictReturnValue = new SortedDictionary<int, string>();
            try
            {
                if (f_HighlightTokensArray != null)
                {
                    foreach (HighlightTokens highlightToken in f_HighlightTokensArray)
                    {
                        try
                        {
                            MatchCollection matchCollection = Regex.Matches(p_CompleteString, highlightToken.value, RegexOptions.IgnoreCase);
                            foreach (Match objMatch in matchCollection)
                            {
                                try
                                {
                                    dictReturnValue.Add(objMatch.Index, p_CompleteString.Substring(objMatch.Index, objMatch.Value.Length));
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                        catch (Exception)
                        { 
                        }
                    }
                }
            }
            catch (Exception)
            { 
            }
            return dictReturnValue;
        }

        /// <summary>
        /// Returns each distinct piece of p_CompleteString that a token matches, in the text's own
        /// case. Matching runs on a copy with special characters turned into spaces, which keeps
        /// every index. The piece is read back from the original at the match index for the token's
        /// length: 'Hello World' with the token 'world' gives 'World'. Backslashes and double
        /// quotes are trimmed from the token's ends first, and the token array must not be null.
        /// </summary>
        internal string[] getCaseSensitiveHighlightTokens(string p_CompleteString, HighlightTokens[] f_HighlightTokensArray)
        {
            List<string> p_returnList = new List<string>();
            foreach (HighlightTokens highlightTokens in f_HighlightTokensArray)
            {
                try
                {
                    String strStandardAnalyzedValue = removeSpecialChars_forStandardAnalyzer(p_CompleteString);
                    MatchCollection matches = Regex.Matches(strStandardAnalyzedValue, highlightTokens.value.Trim(new char[] { '\\' }).Trim(new char[] { '"' }), RegexOptions.IgnoreCase);
                    foreach (Match objMatch in matches)
                    {
                        try
                        {
                            string value = p_CompleteString.Substring(objMatch.Index, highlightTokens.value.Trim(new char[] { '\\' }).Trim(new char[] { '"' }).Length);
                            // Distinct by exact text, so 'World' and 'world' are both kept.
                            if (!p_returnList.Contains(value))
                            {
                                p_returnList.Add(value);
                            }
                            value = null;
                        }
                        catch (Exception)
                        { 
                        }
                    }
                }
                catch (Exception)
                { 
                }
            }
            return p_returnList.ToArray();
        }

        #region Highlight Mail Preview Text Box Logic

        /// <summary>
        /// This Method will Highlight the tokens in the html body content
        /// </summary>
        internal string FindAndHighlightTokens(string p_CompleteString, HighlightTokens[] f_HighlightTokensArray)
        {
            // Wraps token matches in highlight spans. For None and RegularExpression tokens, every
            // occurrence of each distinct matched text is wrapped with String.Replace. StartsWith
            // tokens wrap only the first match and EndsWith tokens only the last, and only when
            // CheckIfMatchIsValid finds that match at the start or end of the visible text. Tokens
            // are applied in array order to the text already changed by earlier ones.
            string strModifiedOriginalText = p_CompleteString;
            string strRegex = null;
            string replacementHead = null;
            string strNegativeLookBehindForTags = null;
            string strNegativeLookBehindForHtmlCode = null;
            string strNegativeLookBehindForHTMLHeader = null;
            string strMatchedString = null;
            int intIndexOfMatchedString = -1;
            int lenghtOfMatchedString = -1;

            try
            {
                if (!string.IsNullOrEmpty(p_CompleteString))
                {
                    foreach (HighlightTokens highlightTokens in f_HighlightTokensArray)
                    {
                        try
                        {
                            #region For General HighlightTokens type
                            if (highlightTokens.objRegexTemplate == RegularExpressionTemplate.None ||
                                highlightTokens.objRegexTemplate == RegularExpressionTemplate.RegularExpression)
                            {
                                strNegativeLookBehindForTags = @"(?<!<[^>]*)";
                                strNegativeLookBehindForHtmlCode = @"(?<!&[^;]*)";
                                strNegativeLookBehindForHTMLHeader = @"(?<!<[Hh][Ee][Aa][Dd]*$[Hh][Ee][Aa][Dd]>*)";

                                // Backslashes and double quotes are trimmed from the token's ends,
                                // and the rest is used as a case-insensitive pattern.
                                MatchCollection matchCollection = Regex.Matches(strModifiedOriginalText, highlightTokens.value.Trim(new char[] { '\\' }).Trim(new char[] { '"' }), RegexOptions.IgnoreCase);
                                List<string> listReplacedHeads = new List<string>();
                                
                                foreach (Match objMatch in matchCollection)
                                {
                                    try
                                    {
                                        strMatchedString = objMatch.Value;

                                        strMatchedString = strMatchedString.Replace("''", "'");
                                        // Tags inside the matched text are removed and the text is
                                        // trimmed; the result is the literal text that
                                        // String.Replace looks for below.
                                        strMatchedString = RemoveUnwantedStringFromMatchedString(strMatchedString);
                                        strMatchedString = strMatchedString.Replace("</a>", " ");
                                        replacementHead = strMatchedString.Replace("\\", @"\\");
                                        replacementHead = replacementHead.Trim();
                                        // Replace wraps every occurrence, so a text that an earlier match wrapped is not wrapped again.
                                        if (listReplacedHeads.Contains(replacementHead))
                                        {
                                            continue;
                                        }
                                        listReplacedHeads.Add(replacementHead);
                                        string searchStringHead = "<span style=background-color:" + System.Drawing.ColorTranslator.ToHtml(MessageClass.m_textHighlightColor) + ">" + replacementHead + "</span>";
                                        strModifiedOriginalText = strModifiedOriginalText.Replace(replacementHead, searchStringHead);
                                        strMatchedString = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        SearchUserControl.LogError(CLASS_NAME, "FindAndHighlightTokens", ex);
                                    }
                                }
                                continue;
                            }
                            #endregion

                            #region For the HighlightTokens Starting with type
                            strNegativeLookBehindForTags = @"(?<!<[^>]*)";
                            strNegativeLookBehindForHtmlCode = @"(?<!&[^;]*)";
                            strNegativeLookBehindForHTMLHeader = @"(?<!<[Hh][Ee][Aa][Dd]*$[Hh][Ee][Aa][Dd]>*)";
                            bool boolDone = false;
                            if (highlightTokens.objRegexTemplate == RegularExpressionTemplate.StartsWith)
                            {
                                // '[^\w]*' lets leading punctuation or spaces join the match, and
                                // the look-behinds reject a start inside a tag or entity.
                                strRegex = "[^\\w]*" + highlightTokens.value.Trim(new char[] { '\\' }).Trim(new char[] { '"' });
                                Match objMatch = Regex.Match(strModifiedOriginalText, strNegativeLookBehindForTags + strNegativeLookBehindForHtmlCode + strNegativeLookBehindForHTMLHeader + strRegex, RegexOptions.IgnoreCase);
                                if (objMatch != null && objMatch.Success)
                                {
                                    // Example: with '<body>, hello there</body>' and a StartsWith
                                    // token 'hello', the match is ', hello' at 6, length 7. The
                                    // visible text up to its end is ', hello', so it counts as the
                                    // first word and is wrapped.
                                    if (CheckIfMatchIsValid(strModifiedOriginalText, highlightTokens.value.Trim(new char[] { '\\' }).Trim(new char[] { '"' }), objMatch.Index, objMatch.Length, highlightTokens.objRegexTemplate) == false)
                                    {
                                        continue;
                                    }
                                    strMatchedString = objMatch.Value;
                                    intIndexOfMatchedString = objMatch.Index;
                                    lenghtOfMatchedString = objMatch.Length;

                                    boolDone = true;
                                }
                            }
                            else if (highlightTokens.objRegexTemplate == RegularExpressionTemplate.EndsWith)
                            {
                                strRegex = "[^\\w]*" + highlightTokens.value.Trim(new char[] { '\\' }).Trim(new char[] { '"' });
                                MatchCollection objMatches = Regex.Matches(strModifiedOriginalText, strNegativeLookBehindForTags + strNegativeLookBehindForHtmlCode + strNegativeLookBehindForHTMLHeader + strRegex, RegexOptions.IgnoreCase);
                                if (objMatches != null && objMatches.Count > 0)
                                {
                                    // For EndsWith, the last match is the one checked.
                                    Match objMatch = objMatches[objMatches.Count - 1];
                                    if (CheckIfMatchIsValid(strModifiedOriginalText, highlightTokens.value.Trim(new char[] { '\\' }).Trim(new char[] { '"' }), objMatch.Index, objMatch.Length, highlightTokens.objRegexTemplate) == false)
                                    {
                                        continue;
                                    }

                                    strMatchedString = objMatch.Value;
                                    intIndexOfMatchedString = objMatch.Index;
                                    lenghtOfMatchedString = objMatch.Length;

                                    boolDone = true;
                                }
                            }

                            if (!string.IsNullOrEmpty(strMatchedString))
                            {
                                // boolDone is true only when this token found a valid match, so a
                                // value left in strMatchedString by an earlier token is not used.
                                if (boolDone == true)
                                {
                                    strMatchedString = strMatchedString.Replace("''", "'");
                                    strMatchedString = RemoveUnwantedStringFromMatchedString(strMatchedString);
                                    strMatchedString = strMatchedString.Replace("</a>", " ");
                                    replacementHead = strMatchedString.Replace("\\", @"\\");
                                    replacementHead = replacementHead.Trim();
                                    string searchStringHead = "<span style=background-color:" + System.Drawing.ColorTranslator.ToHtml(MessageClass.m_textHighlightColor) + ">" + replacementHead + "</span>";
                                    // Only the matched range is replaced; the example above
                                    // becomes '<body>' + span(', hello') + ' there</body>'.
                                    strModifiedOriginalText = ReplaceOneOccurance(strModifiedOriginalText, replacementHead, searchStringHead, intIndexOfMatchedString, lenghtOfMatchedString);
                                    strMatchedString = null;
                                }
                            }
                            #endregion
                        }
                        catch (Exception ex)
                        {
                            SearchUserControl.LogError(CLASS_NAME, "FindAndHighlightTokens", ex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "FindAndHighlightTokens", ex);
            }
            finally
            {
                p_CompleteString = null;
                f_HighlightTokensArray = null;
                strRegex = null;
                replacementHead = null;
                strNegativeLookBehindForTags = null;
                strNegativeLookBehindForHtmlCode = null;
                strNegativeLookBehindForHTMLHeader = null;
                strMatchedString = null;
            }
            return strModifiedOriginalText;
        }

        /// <summary>
        /// This method will replace the Title tag data with blank 
        /// Only if the Inital Text between HTML Starting Tag and Body Tag includes Title Tag
        /// </summary>
        private string ReplaceTitleTagWithBlank(string HtmlBody, out int NumberOfCharsRemoved)
        {
            string METHOD_NAME = "ReplaceTitleTagWithBlank";
            string orignalString = HtmlBody;
            string strTitleStartTag = "<title>";
            string strTitleEndTag = "</title>";
            string strBodyTag = "<body";
            string strHeadTag = "<head";
            string strHeadEndTag = "</head>";
            NumberOfCharsRemoved = -1;
            try
            {
                if (!string.IsNullOrEmpty(orignalString))
                {
                    int bodyTagStartPosition = -1;
                    if (orignalString.Contains("<body"))
                    {
                        bodyTagStartPosition = orignalString.IndexOf("<body");
                    }
                    if (bodyTagStartPosition == -1)
                    {
                        if (orignalString.Contains(strHeadTag))
                        {
                            int titleStartPosition = orignalString.IndexOf(strTitleStartTag);
                            int titleEndPosition = orignalString.IndexOf(strTitleEndTag);
                            if (titleStartPosition != -1)
                            {
                                orignalString = orignalString.Replace(orignalString.Substring(titleStartPosition, titleEndPosition + strTitleEndTag.Length), "");
                                NumberOfCharsRemoved = (titleStartPosition + titleEndPosition + strTitleEndTag.Length) + 1;
                            }
                        }
                    }
                    else
                    {
                        int htmlTagstartPosition = orignalString.IndexOf(strBodyTag);
                        int headStartPosition = -1;
                        int headLengthPosition = -1;
                        if (orignalString.Contains(strHeadTag))
                        {
                            headStartPosition = orignalString.IndexOf(strHeadTag);
                            headLengthPosition = orignalString.IndexOf(strHeadEndTag);
                            if (headStartPosition != -1)
                            {
                                int titleStartPosition = -1;
                                int titleEndPosition = -1;
                                titleStartPosition = orignalString.IndexOf(strTitleStartTag);
                                titleEndPosition = orignalString.IndexOf(strTitleEndTag);
                                if (titleStartPosition != -1 && titleStartPosition < headLengthPosition)
                                {
                                    orignalString = orignalString.Replace(orignalString.Substring(titleStartPosition, titleEndPosition + strTitleEndTag.Length), "");
                                    NumberOfCharsRemoved = (titleStartPosition + titleEndPosition + strTitleEndTag.Length) + 1;
                                }
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, METHOD_NAME, ex);
            }
            return orignalString;
        }

        /// <summary>
        /// Strips tag markup from a matched string and trims it. Each '&lt;...&gt;' span is
        /// removed, an unclosed '&lt;' removes the rest of the text, and stray '&gt;' characters
        /// are dropped. For example, 'he&lt;b&gt;llo' gives 'hello' and 'cat&lt;/' gives 'cat'.
        /// </summary>
        private string RemoveUnwantedStringFromMatchedString(string MatchedString)
        {
            string METHOD_NAME = "RemoveUnwantedStringFromMatchedString";
            string strReturnValue = MatchedString;
            try
            {   
                if (!string.IsNullOrEmpty(strReturnValue))
                {
                    while (strReturnValue.Contains("<") || strReturnValue.Contains(">"))
                    {
                        if (strReturnValue.Contains("<"))
                        {
                            if (strReturnValue.Contains(">"))
                            {
                                // Replace removes every copy of the span, not only the first, so
                                // '<b>a<b>' loses both tags in one step.
                                strReturnValue = strReturnValue.Replace(strReturnValue.Substring(strReturnValue.IndexOf("<"), strReturnValue.IndexOf(">") - strReturnValue.IndexOf("<") + 1), "");
                            }
                            else
                            {
                                strReturnValue = strReturnValue.Replace(strReturnValue.Substring(strReturnValue.IndexOf("<")), "");
                            }
                        }
                        else
                        {
                            strReturnValue = strReturnValue.Replace(">", "");
                        }
                    }
                }

                if (!string.IsNullOrEmpty(strReturnValue))
                {
                    strReturnValue = strReturnValue.Trim();
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, METHOD_NAME, ex);
            }
            finally
            {
                MatchedString = null;
                METHOD_NAME = null;
            }
            return strReturnValue;
        }

        /// <summary>
        /// Dispatches to the start or end check by template; any other template gives false.
        /// </summary>
        private bool CheckIfMatchIsValid(string OriginalText, string SearchToken, int TokenStartIndex, int Length, RegularExpressionTemplate p_Template)
        {
            bool blnReturnValue = false;
            if (p_Template == RegularExpressionTemplate.StartsWith)
            {
                blnReturnValue = CheckIfStringStartWithSearchToken(OriginalText, SearchToken, TokenStartIndex, Length);
            }
            else if (p_Template == RegularExpressionTemplate.EndsWith)
            {
                blnReturnValue = CheckIfStringEndsWithSearchToken(OriginalText, SearchToken, TokenStartIndex, Length);
            }
            OriginalText = null;
            SearchToken = null;
            return blnReturnValue;
        }

        /// <summary>
        /// This method helps to check whether the token occurence is the starting of a word or not.
        /// </summary>
        /// <param name="Length">Length of the word</param>
        private bool CheckIfStringStartWithSearchToken(string OriginalText, string SearchToken, int TokenStartIndex, int Length)
        {
            // Valid means the token begins the visible text up to the match. The prefix ending at
            // the match end has CR/LF, letter entities such as '&amp;' and tags removed, is
            // trimmed, and must match '^[^\w]*' + token. '<p>cat' passes; '<p>Hi cat' fails.
            string METHOD_NAME = "CheckIfStringStartWithSearchToken";
            string strTextUpToToken = null;
            string tagStartPattern = @"<";
            string tagEndPattern = @">";
            bool isMatch = false;
            string regexToCheckStartsWithMatch = null;
            string HtmlMatchingPattern = "&[A-za-zA-Z]+;";
            try
            {
                if (!string.IsNullOrEmpty(OriginalText))
                {
                    strTextUpToToken = OriginalText.Substring(0, TokenStartIndex + Length);
                    strTextUpToToken = strTextUpToToken.Replace("\r\n", "");
                    strTextUpToToken = Regex.Replace(strTextUpToToken, HtmlMatchingPattern, "");
                    // Looked up before the loop, so text without any '<' skips tag removal.
                    int tagStartPosition = strTextUpToToken.IndexOf(tagStartPattern);
                    while (!string.IsNullOrEmpty(strTextUpToToken))
                    {
                        if (tagStartPosition == -1)
                        {
                            break;
                        }
                        tagStartPosition = strTextUpToToken.IndexOf(tagStartPattern);
                        int tagEndPosition = strTextUpToToken.IndexOf(tagEndPattern);
                        if (tagStartPosition == -1 || tagEndPosition == -1)
                        {
                            break;
                        }
                        strTextUpToToken = strTextUpToToken.Replace(strTextUpToToken.Substring(tagStartPosition, tagEndPosition - tagStartPosition + 1), "");
                        strTextUpToToken = strTextUpToToken.TrimStart();
                    }
                    if (!string.IsNullOrEmpty(strTextUpToToken))
                    {
                        strTextUpToToken = strTextUpToToken.Trim();
                        regexToCheckStartsWithMatch = GetReqularExpression(SearchToken, RegularExpressionTemplate.StartsWith);
                        Match objMatch = Regex.Match(strTextUpToToken, regexToCheckStartsWithMatch, RegexOptions.IgnoreCase);
                        if (objMatch != null && objMatch.Success)
                        {
                            isMatch = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, METHOD_NAME, ex);
            }
            finally
            {
                HtmlMatchingPattern = null;
                OriginalText = null;
                SearchToken = null;
                regexToCheckStartsWithMatch = null;
                strTextUpToToken = null;
                tagStartPattern = null;
                tagEndPattern = null;
                METHOD_NAME = null;
            }
            return isMatch;
        }

        /// <summary>
        /// Mirrors the start check. The text from the match start to the end has CR/LF, letter
        /// entities and tags removed and must match token + '[^\w]*$', so only non-word characters
        /// may follow. 'cat.&lt;/p&gt;&lt;/body&gt;' passes; 'cat is here' fails.
        /// </summary>
        private bool CheckIfStringEndsWithSearchToken(string OriginalText, string SearchToken, int TokenStartIndex, int Length)
        {
            string METHOD_NAME = "CheckIfStringEndsWithSearchToken";
            string strTextFromToken = null;
            string tagStartPattern = @"<";
            string tagEndPattern = @">";
            bool isMatch = false;
            string regexToCheckEndsWithMatch = null;
            string HtmlMatchingPattern = "&[A-za-zA-Z]+;";
            try
            {
                if (!string.IsNullOrEmpty(OriginalText))
                {
                    strTextFromToken = OriginalText.Substring(TokenStartIndex);
                    strTextFromToken = strTextFromToken.Replace("\r\n", "");
                    strTextFromToken = Regex.Replace(strTextFromToken, HtmlMatchingPattern, "");
                    int tagStartPosition = strTextFromToken.IndexOf(tagStartPattern);
                    while (!string.IsNullOrEmpty(strTextFromToken))
                    {
                        if (tagStartPosition == -1)
                        {
                            break;
                        }
                        tagStartPosition = strTextFromToken.IndexOf(tagStartPattern);
                        int tagEndPosition = strTextFromToken.IndexOf(tagEndPattern);
                        if (tagStartPosition == -1 || tagEndPosition == -1)
                        {
                            break;
                        }
                        // A tag running to the very end is cut from its '<' to the end of the
                        // text.
                        if (strTextFromToken.Length - 1 == tagEndPosition)
                        {
                            strTextFromToken = strTextFromToken.Replace(strTextFromToken.Substring(tagStartPosition), "");
                            strTextFromToken = strTextFromToken.Trim();
                        }
                        else
                        {
                            strTextFromToken = strTextFromToken.Replace(strTextFromToken.Substring(tagStartPosition, tagEndPosition - tagStartPosition + 1), "");
                            strTextFromToken = strTextFromToken.Trim();
                        }
                    }
                    if (!string.IsNullOrEmpty(strTextFromToken))
                    {
                        strTextFromToken = strTextFromToken.Trim();
                        regexToCheckEndsWithMatch = GetReqularExpression(SearchToken, RegularExpressionTemplate.EndsWith);
                        Match objMatch = Regex.Match(strTextFromToken, regexToCheckEndsWithMatch, RegexOptions.IgnoreCase);
                        if (objMatch != null && objMatch.Success)
                        {
                            isMatch = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, METHOD_NAME, ex);
            }
            finally
            {
                HtmlMatchingPattern = null;
                OriginalText = null;
                SearchToken = null;
                regexToCheckEndsWithMatch = null;
                strTextFromToken = null;
                tagStartPattern = null;
                tagEndPattern = null;
                METHOD_NAME = null;
            }
            return isMatch;
        }

        private int FindOneOccuranceWithinBody(string OriginalText, string SearchToken, RegularExpressionTemplate p_template, out string MatchedString)
        {
            string METHOD_NAME = "FindOneOccurance";
            int intReturnValue = -1;
            string strModifiedHtmlContent = null;
            string BodyTagStart = "<body";
            string BodyTagEnd = "</body>";
            string strTagEndCharacter = ">";
            string strTagStartCharacter = "<";
            string strRegex = null;
            MatchedString = null;
            try
            {
                if (!string.IsNullOrEmpty(OriginalText) && OriginalText.ToLower().Contains(BodyTagStart))
                {
                    strModifiedHtmlContent = OriginalText.Substring(OriginalText.IndexOf(BodyTagStart), OriginalText.LastIndexOf(BodyTagEnd));
                    int iIndexOfBodyTagEndCharacter = strModifiedHtmlContent.IndexOf(strTagEndCharacter);
                    string strTextStringAfterBodyTag = strModifiedHtmlContent.Substring(iIndexOfBodyTagEndCharacter + 1);
                    if (!string.IsNullOrEmpty(strTextStringAfterBodyTag))
                    {
                        strTextStringAfterBodyTag = strTextStringAfterBodyTag.Trim();
                        if (p_template == RegularExpressionTemplate.StartsWith)
                        {
                            if (strTextStringAfterBodyTag.Contains(strTagStartCharacter))
                            {
                                int token = strTextStringAfterBodyTag.IndexOf(strTagStartCharacter);
                                int intDummyTokenVariable = token;
                                string strTxtStringAfterBodyTag = strTextStringAfterBodyTag;
                                bool boolFirstNoTagToken = true;
                                int extraLenghtDueTag = 0;
                                while (!string.IsNullOrEmpty(strTxtStringAfterBodyTag) && intDummyTokenVariable == 0)
                                {
                                    try
                                    {
                                        int iTempDummyTag = strTxtStringAfterBodyTag.IndexOf(strTagEndCharacter);
                                        if (iTempDummyTag != -1)
                                        {
                                            //Remove the Tag where HtmlTag is Starting and ends.
                                            strTxtStringAfterBodyTag = strTxtStringAfterBodyTag.Substring(strTxtStringAfterBodyTag.IndexOf(strTagEndCharacter) + 1);
                                            if (boolFirstNoTagToken)
                                            {
                                                boolFirstNoTagToken = false;
                                                intDummyTokenVariable = strTxtStringAfterBodyTag.IndexOf(strTagStartCharacter);
                                                extraLenghtDueTag = iTempDummyTag + intDummyTokenVariable + 1;
                                            }
                                            else
                                            {
                                                int tempIntDummyTokenVariable = intDummyTokenVariable;
                                                intDummyTokenVariable = strTxtStringAfterBodyTag.IndexOf(strTagStartCharacter);
                                                if (intDummyTokenVariable != -1)
                                                {
                                                    extraLenghtDueTag = extraLenghtDueTag + iTempDummyTag + 1;
                                                }
                                                else
                                                {
                                                    extraLenghtDueTag += iTempDummyTag;
                                                    intDummyTokenVariable = tempIntDummyTokenVariable;
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                                if (intDummyTokenVariable > 0)
                                {
                                    strRegex = GetReqularExpression(SearchToken, p_template);
                                    Match objMatch = Regex.Match(strTxtStringAfterBodyTag, strRegex, RegexOptions.IgnoreCase);
                                    if (objMatch != null && objMatch.Success)
                                    {
                                        int extraLenghtDueSpan = objMatch.Index;
                                        if (extraLenghtDueTag != 0)
                                        {
                                            extraLenghtDueSpan = extraLenghtDueTag;
                                        }

                                        MatchedString = objMatch.Value;
                                        int tokenOccurancePostion = iIndexOfBodyTagEndCharacter;
                                        tokenOccurancePostion = extraLenghtDueSpan + tokenOccurancePostion + 1;// +1 for remaining '>'
                                        int bodyTagStartPosition = OriginalText.IndexOf(BodyTagStart);
                                        intReturnValue = bodyTagStartPosition + tokenOccurancePostion + 1;
                                    }
                                }
                            }
                            else
                            {
                                strRegex = GetReqularExpression(SearchToken, p_template);
                                Match objMatch = Regex.Match(strTextStringAfterBodyTag, strRegex, RegexOptions.IgnoreCase);
                                if (objMatch != null && objMatch.Success)
                                {
                                    int extraLenghtDueSpan = objMatch.Index;
                                    MatchedString = objMatch.Value;
                                    int tokenOccurancePostion = iIndexOfBodyTagEndCharacter;
                                    tokenOccurancePostion = extraLenghtDueSpan + tokenOccurancePostion + 1;// +1 for remaining '>'
                                    int bodyTagStartPosition = OriginalText.IndexOf(BodyTagStart);
                                    intReturnValue = bodyTagStartPosition + tokenOccurancePostion + 1;
                                }
                            }
                        }
                        else if (p_template == RegularExpressionTemplate.EndsWith)
                        {
                            if (strTextStringAfterBodyTag.Contains(strTagEndCharacter))
                            {
                                int token = strTextStringAfterBodyTag.LastIndexOf(strTagEndCharacter);
                                int intDummyTokenVariable = token;
                                string strTxtStringAfterBodyTag = strTextStringAfterBodyTag;
                                bool boolFirstTag = true;
                                int intLastTagStartPosition = -1;
                                while (!string.IsNullOrEmpty(strTxtStringAfterBodyTag) && intDummyTokenVariable == strTxtStringAfterBodyTag.Length - 1)
                                {
                                    try
                                    {
                                        if (boolFirstTag)
                                        {
                                            boolFirstTag = false;
                                            intDummyTokenVariable = strTxtStringAfterBodyTag.IndexOf(strTagEndCharacter);
                                            intLastTagStartPosition = strTxtStringAfterBodyTag.LastIndexOf(strTagStartCharacter);
                                        }
                                        else
                                        {
                                            //Remove the Tag where HtmlTag is Starting.
                                            strTxtStringAfterBodyTag = strTxtStringAfterBodyTag.Substring(0, intLastTagStartPosition);
                                            intDummyTokenVariable = strTxtStringAfterBodyTag.IndexOf(strTagEndCharacter);
                                            intLastTagStartPosition = strTxtStringAfterBodyTag.LastIndexOf(strTagStartCharacter);
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                                if (token < strTxtStringAfterBodyTag.Length - 1)
                                {
                                    strRegex = GetReqularExpression(SearchToken, p_template);
                                    Match objMatch = Regex.Match(strTxtStringAfterBodyTag, strRegex, RegexOptions.IgnoreCase);
                                    if (objMatch != null && objMatch.Success)
                                    {
                                        int extraLenghtDueSpan = objMatch.Index;
                                        MatchedString = objMatch.Value;
                                        int tokenOccurancePostion = iIndexOfBodyTagEndCharacter;
                                        tokenOccurancePostion = extraLenghtDueSpan + tokenOccurancePostion + 1;// +1 for remaining '>'
                                        int bodyTagStartPosition = OriginalText.IndexOf(BodyTagStart);
                                        intReturnValue = bodyTagStartPosition + tokenOccurancePostion + 1;
                                    }
                                }
                            }
                            else
                            {
                                strRegex = GetReqularExpression(SearchToken, p_template);
                                Match objMatch = Regex.Match(strTextStringAfterBodyTag, strRegex, RegexOptions.IgnoreCase);
                                if (objMatch != null && objMatch.Success)
                                {
                                    int extraLenghtDueSpan = objMatch.Index;
                                    MatchedString = objMatch.Value;
                                    int tokenOccurancePostion = iIndexOfBodyTagEndCharacter;
                                    tokenOccurancePostion = extraLenghtDueSpan + tokenOccurancePostion + 1;// +1 for remaining '>'
                                    int bodyTagStartPosition = OriginalText.IndexOf(BodyTagStart);
                                    intReturnValue = bodyTagStartPosition + tokenOccurancePostion + 1;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, METHOD_NAME, ex);
            }
            return intReturnValue;
        }

        /// <summary>
        /// Replaces the length characters starting at Index with replace; search is only tested for
        /// being non-empty. For example, 'abcdef' with Index 2, length 2 and 'X' gives 'abXef'. A
        /// range past the end is logged and the text comes back unchanged.
        /// </summary>
        public string ReplaceOneOccurance(string text, string search, string replace, int Index, int length)
        {
            //replace the actual location

            string METHOD_NAME = "ReplaceOneOccurance";
            string returnValue = text;
            try
            {
                if (!String.IsNullOrEmpty(text) && !String.IsNullOrEmpty(search))
                {
                    returnValue = text.Substring(0, Index) + replace + text.Substring(Index+length);
                }
            }
            catch(Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, METHOD_NAME, ex);
            }
            finally
            {
                text = null;
                search = null;
                replace = null;
                METHOD_NAME = null;
            }
            return returnValue;
        }

        /// <summary>
        /// This method will give the Regular Expression String which could be matched with the token in the body content
        /// </summary>
        private string GetReqularExpression(string Token, RegularExpressionTemplate p_template)
        {
            // Anchors the raw token: StartsWith gives '^[^\w]*' + token and EndsWith gives token +
            // '[^\w]*$', such as '^[^\w]*cat' and 'cat[^\w]*$'. The token is not escaped, so its
            // own regex characters keep their meaning. Other templates give null.
            string METHOD_NAME = "GetReqularExpression";
            string returnValue = null;
            string htmlUsefulCharacters = @"[^\w]";
            try
            {
                if (p_template == RegularExpressionTemplate.StartsWith)
                {
                    returnValue = @"^" + htmlUsefulCharacters + @"*" + Token;
                }
                else if (p_template == RegularExpressionTemplate.EndsWith)
                {
                    returnValue = Token + htmlUsefulCharacters + @"*$";
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, METHOD_NAME, ex);
            }
            return returnValue;
        }
        #endregion

        #region TrimFile
        /// <summary>
        /// Builds preview tokens for a mail. The body is taken from HTMLBody, else from the HTML
        /// byte array, else from the RTF body through a RichTextBox, else from the plain Body, in
        /// that order. HTML is turned into plain text and carriage returns become newlines, which
        /// GetFirstOccurrence treats as places where the lead-in may start. A null mail is logged
        /// and gives null.
        /// </summary>
        internal Tokens[] GetTokensForAutoPreview(TORTEZA.SysMessagingItems.Mail p_objEmailItem)
        {
            string strBodyContentForPreview = string.Empty;
            Tokens[] arrTokensForPreview = null;
            try
            {
                if (p_objEmailItem == null)
                {
                    SearchUserControl.LogError(CLASS_NAME, "GetTokensForAutoPreview", new Exception("f_objEmailItem is null"));
                    return null;
                }
                if (!string.IsNullOrEmpty(p_objEmailItem.HTMLBody))
                {
                    strBodyContentForPreview = p_objEmailItem.HTMLBody;
                    strBodyContentForPreview = HTMLToPlainText(strBodyContentForPreview).Replace('\r', '\n');    
                }
                else if(p_objEmailItem.ByteArrHtmlBody != null && p_objEmailItem.ByteArrHtmlBody.Length > 0)
                {
                    strBodyContentForPreview = GetHtmlBodyFromByteArr(p_objEmailItem);
                    strBodyContentForPreview = HTMLToPlainText(strBodyContentForPreview).Replace('\r', '\n');  
                }
                else if (!string.IsNullOrEmpty(p_objEmailItem.RTFBody))
                {
                    // The RichTextBox is used only to turn RTF into its plain text and is disposed
                    // right after.
                    RichTextBox objRichText = new RichTextBox();
                    objRichText.Rtf = p_objEmailItem.RTFBody;
                    strBodyContentForPreview = objRichText.Text;
                    objRichText.Dispose();
                    objRichText = null;
                }
                else
                {
                    strBodyContentForPreview = p_objEmailItem.Body;
                }

                if (!string.IsNullOrEmpty(strBodyContentForPreview))
                {                    
                    strBodyContentForPreview = strBodyContentForPreview.Trim();
                }
                // The body is trimmed before this call, so leading blank lines do not count toward
                // the preview offsets.
                arrTokensForPreview = GetFirstOccurrence(strBodyContentForPreview);

                return arrTokensForPreview;
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "GetTokensForAutoPreview", ex);
            }
            finally
            {
                p_objEmailItem = null;
            }
            return arrTokensForPreview;
        }

        /// <summary>
        /// Turns HTML into one line of plain text. Line breaks become spaces and tabs are removed
        /// first, so the '.*' patterns below can span whole head, script and style blocks; the tags
        /// are normalised before those blocks are removed. All other tags are then dropped, a few
        /// named entities become text, and any remaining '&amp;...;' of 2 to 6 characters is
        /// removed: '&lt;p&gt;A &amp;amp; B&lt;/p&gt;' gives 'A  B'.
        /// </summary>
        private String HTMLToPlainText(string source)
        {
            string plainText = "";
            try
            {
                plainText = source.Replace("\r", " ");
                plainText = plainText.Replace("\n", " ");
                plainText = plainText.Replace("\t", string.Empty);

                plainText = System.Text.RegularExpressions.Regex.Replace(plainText, @"( )+", " ");
                plainText = System.Text.RegularExpressions.Regex.Replace(plainText, @"<( )*head([^>])*>", "<head>", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                plainText = System.Text.RegularExpressions.Regex.Replace(plainText, @"(<( )*(/)( )*head( )*>)", "</head>", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                // Greedy: everything from the first <head> to the last </head> is removed.
                plainText = System.Text.RegularExpressions.Regex.Replace(plainText, @"(<head>).*(</head>)", string.Empty, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                plainText = System.Text.RegularExpressions.Regex.Replace(plainText, @"<( )*script([^>])*>", "<script>", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                plainText = System.Text.RegularExpressions.Regex.Replace(plainText, @"(<( )*(/)( )*script( )*>)", "</script>", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                // Script and style blocks use the lazy '.*?', so each block is removed separately.
                plainText = System.Text.RegularExpressions.Regex.Replace(plainText, @"(<script>).*?(</script>)", string.Empty, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                plainText = System.Text.RegularExpressions.Regex.Replace(plainText, @"<( )*style([^>])*>", "<style>", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                plainText = System.Text.RegularExpressions.Regex.Replace(plainText, @"(<( )*(/)( )*style( )*>)", "</style>", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                plainText = System.Text.RegularExpressions.Regex.Replace(plainText, @"(<style>).*?(</style>)", string.Empty, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                plainText = System.Text.RegularExpressions.Regex.Replace(plainText, @"<( )*td([^>])*>", string.Empty, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                plainText = System.Text.RegularExpressions.Regex.Replace(plainText, @"<( )*br( )*>", string.Empty, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                plainText = System.Text.RegularExpressions.Regex.Replace(plainText, @"<( )*li( )*>", string.Empty, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                plainText = System.Text.RegularExpressions.Regex.Replace(plainText, @"<( )*div([^>])*>", string.Empty, System.Text.RegularExpressions.RegexOptions.IgnoreCase);


                plainText = System.Text.RegularExpressions.Regex.Replace(plainText, @"<( )*tr([^>])*>", string.Empty, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                plainText = System.Text.RegularExpressions.Regex.Replace(plainText, @"<( )*p([^>])*>", string.Empty, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                plainText = System.Text.RegularExpressions.Regex.Replace(plainText, @"<[^>]*>", string.Empty, System.Text.RegularExpressions.RegexOptions.IgnoreCase);

                plainText = System.Text.RegularExpressions.Regex.Replace(plainText, @" ", " ", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                plainText = System.Text.RegularExpressions.Regex.Replace(plainText, @"&bull;", " * ", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                plainText = System.Text.RegularExpressions.Regex.Replace(plainText, @"&lsaquo;", "<", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                plainText = System.Text.RegularExpressions.Regex.Replace(plainText, @"&rsaquo;", ">", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                plainText = System.Text.RegularExpressions.Regex.Replace(plainText, @"&trade;", "(tm)", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                plainText = System.Text.RegularExpressions.Regex.Replace(plainText, @"&frasl;", "/", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                plainText = System.Text.RegularExpressions.Regex.Replace(plainText, @"&lt;", "<", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                plainText = System.Text.RegularExpressions.Regex.Replace(plainText, @"&gt;", ">", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                plainText = System.Text.RegularExpressions.Regex.Replace(plainText, @"&copy;", "(c)", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                plainText = System.Text.RegularExpressions.Regex.Replace(plainText, @"&reg;", "(r)", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                plainText = System.Text.RegularExpressions.Regex.Replace(plainText, @"&(.{2,6});", string.Empty, System.Text.RegularExpressions.RegexOptions.IgnoreCase);

                plainText = plainText.Replace("\r", "\n");
                plainText = plainText.Replace("\r", " ");
                plainText = plainText.Replace("\t", string.Empty);
                plainText = System.Text.RegularExpressions.Regex.Replace(plainText, @"<!--([^>])*>*<([^>])*-->", " ");
                return System.Text.RegularExpressions.Regex.Replace(plainText, @"<(.|\n)*?>", " ");
            }
            catch (OutOfMemoryException ex)
            {
                // On OutOfMemoryException the input length is logged and the text converted so far
                // is returned.
                SearchUserControl.LogError(CLASS_NAME, "HTMLToPlainText(source.Length = " + source.Length + ")", ex);
                return plainText;
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "HTMLToPlainText", ex);
                return plainText;
            }
            finally
            {
                source = null;
            }
        }
        #endregion

        #region Keyword search result

        /// <summary>
        /// Reads a KeywordSearchResult written with BinaryFormatter. Returns null when the file is
        /// missing or reading fails, and closes the stream either way.
        /// </summary>
        public SearchEngineInterface.KeywordSearchResult DeSerialize(string p_strDeSerialiseFilePath)
        {
            string METHOD_NAME = "DeSerialize";
            FileStream objFileStream = null;
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter objBinaryFormatter = null;
            SearchEngineInterface.KeywordSearchResult objKeywordSearchResult = null;
            try
            {
                objBinaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                if (!File.Exists(p_strDeSerialiseFilePath))
                {
                    return objKeywordSearchResult;
                }
                objFileStream = File.Open(p_strDeSerialiseFilePath, FileMode.Open);
                objKeywordSearchResult = (SearchEngineInterface.KeywordSearchResult)objBinaryFormatter.Deserialize(objFileStream);
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, METHOD_NAME, ex);
            }
            finally
            {
                if (objFileStream != null)
                {
                    objFileStream.Close();
                }
                objFileStream = null;
                objBinaryFormatter = null;
            }
            METHOD_NAME = null;
            return objKeywordSearchResult;
        }

        /// <summary>
        /// Shows a keyword result file. The keyword becomes the global filter of a new query
        /// builder only to build highlighting tokens, the mail and attachment arrays are queued to
        /// their processors, and the method waits on MessageClass.KeywordLoadEvwnt before returning
        /// true. It returns false for a missing or unreadable file. The count and completion events
        /// are raised from finally in both cases.
        /// </summary>
        public bool ProcessKeyWordSearchResult(string Keyword, string path)
        {
            int iTotalResultCount = 0;
            SearchEngineInterface.KeywordSearchResult objKeywordSearchResult = null;
            try
            {
                ResetAll();
                this.m_objQueryBuilder = new QueryBuilderClass();
                this.m_objQueryBuilder.m_globalFilter = Keyword;
                // Built before loading, so the loaded mails' previews highlight the keyword.
                this.m_highlightingTokensDictionary = createHighlightingTokens(this.m_objQueryBuilder, SearchUserControl.SearchType.General, null);
                // The mail processor is created or reset before the file is read; the attachment
                // processor only when attachments are present.
                createObject_ProcessMailResult();
                objKeywordSearchResult = DeSerialize(path);
                if (objKeywordSearchResult == null)
                {
                    return false;
                }
                // Every ProcessResult counts down, so the count starts here: one for each load
                // queued below and one that this method holds until all are queued.
                MessageClass.KeywordLoadCount = 1;

                if (objKeywordSearchResult != null && objKeywordSearchResult.MailResult != null && objKeywordSearchResult.MailResult.Length > 0)
                {
                    // The count is the raw array lengths: 10 mails and 4 attachments give 14.
                    iTotalResultCount += objKeywordSearchResult.MailResult.Length;
                    if (m_ProcessMailResultItem != null)
                    {
                        m_ProcessMailResultItem.ClearAllCheckedEntry(MessagingItemType.MAIL);
                    }
                    // Counted before queuing, so a load that finishes at once cannot bring the
                    // count to zero while this method still holds its own share.
                    System.Threading.Interlocked.Increment(ref MessageClass.KeywordLoadCount);
                    ThreadPool.QueueUserWorkItem(new WaitCallback(m_ProcessMailResultItem.ProcessResult), objKeywordSearchResult.MailResult);
                }

                if (objKeywordSearchResult != null && objKeywordSearchResult.AttachmentResult != null && objKeywordSearchResult.AttachmentResult.Length > 0)
                {
                    createObject_ProcessAttachmentResult();
                    iTotalResultCount += objKeywordSearchResult.AttachmentResult.Length;
                    m_ProcessAttachmentResult.ClearAllCheckedEntry(MessagingItemType.ATTACHMENT);
                    System.Threading.Interlocked.Increment(ref MessageClass.KeywordLoadCount);
                    ThreadPool.QueueUserWorkItem(new WaitCallback(m_ProcessAttachmentResult.ProcessResult), objKeywordSearchResult.AttachmentResult);
                }

                // This method's own share is dropped last, so the count cannot reach zero while
                // loads are still being queued. With nothing queued it goes from 1 to 0 here and
                // the event is set at once, so the wait below returns.
                if (System.Threading.Interlocked.Decrement(ref MessageClass.KeywordLoadCount) == 0)
                {
                    MessageClass.KeywordLoadEvwnt.Set();
                }
                // Blocks the calling thread until the event is set.
                MessageClass.KeywordLoadEvwnt.WaitOne();
                return true;
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "OpenSearchResult", ex);
                return false;
            }
            finally
            {
                if (OnUpdateFoundResultItemCount != null)
                {
                    this.OnUpdateFoundResultItemCount.Invoke(iTotalResultCount);
                }
                if (this.OnSearchCompleted != null)
                {
                    this.OnSearchCompleted.Invoke();
                }
            }
        }

        /// <summary>
        /// Routes by tab name to the mail or attachment processor; other tab names change nothing.
        /// The chosen processor must already exist, or the null access is logged.
        /// </summary>
        internal void CheckOrUncheckedResults(TabPage p_TabPage, bool p_CheckState)
        {
            try
            {
                if (p_TabPage.Name == "tabPageMail")
                {
                    m_ProcessMailResultItem.CheckOrUncheckAll(p_TabPage, p_CheckState);
                }
                else if (p_TabPage.Name == "tabPageAttachment")
                {
                    m_ProcessAttachmentResult.CheckOrUncheckAll(p_TabPage, p_CheckState);
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "CheckOrUncheckedResults", ex);
            }
        }

        /// <summary>
        /// Formats with the currency pattern and an empty symbol to get grouping. Group sizes {3,
        /// 2} put a comma before the last three digits and then every two, so 1234567 gives
        /// '12,34,567'. A new NumberFormatInfo uses the invariant negative currency pattern, so
        /// -1234567 gives '(12,34,567)'.
        /// </summary>
        internal string GetNumberInFormat(long Number)
        {
            string METHOD_NAME = "GetNumberInFormat";
            string strFormattedNumber = null;
            System.Globalization.NumberFormatInfo objNumberFormatInfo = null;
            try
            {
                objNumberFormatInfo = new System.Globalization.NumberFormatInfo();
                objNumberFormatInfo.CurrencyGroupSeparator = ",";
                objNumberFormatInfo.CurrencyGroupSizes = new int[] { 3, 2 };
                objNumberFormatInfo.CurrencySymbol = "";
                strFormattedNumber = Number.ToString("c0", objNumberFormatInfo);
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, METHOD_NAME, ex);
            }
            objNumberFormatInfo = null;
            return strFormattedNumber;
        }
        #endregion
    }
}
