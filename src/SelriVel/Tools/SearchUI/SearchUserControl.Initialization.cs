/*
 * Sets up the search control, wires it to its business-logic layer and supplies the handlers that
 * layer calls back into. The five-argument init stores language, resources, storage path and file
 * names in the static MessageClass, then builds InitializeComponent, BusinessLogic, event
 * subscriptions, the filter control and localized text, in that order. The business layer's load
 * events push saved filters into the advanced or predefined search controls and hand folder
 * filters to a thread-pool worker. Its get events build filter details whose folder filters come
 * from the shared m_folderIdArray. Other members read and write cells across every result tab and
 * toggle toolbar items.
 */
using System;
using System.Windows.Forms;
using System.Configuration;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Threading;
using System.Data;
using SysFramework.Widgets.SysMessagingPreviewList.TabControls;
using TORTEZA.MailExaminerCommon;
using SysFramework.Tools.SysMVPCommon;
using PrinoVex.ISearch;
using SelriVel.Tools.SearchUI.UserControls;
namespace SelriVel.Tools.SearchUI
{
    public partial class SearchUserControl : MVPUserControlView
    {
        /// <summary>
        /// Builds the query for the predefined search tab. It fills m_folderIdArray on a worker
        /// thread while the predefined control builds its query, then merges the folder and reader
        /// filters into that query. Returns null if the predefined control is absent, if it returns
        /// no query, or if the control throws before a query exists; any exception is logged and
        /// not rethrown.
        /// </summary>
        private QueryBuilderClass GenerateQueryBuilderForPreDefinedSearch()
        {
            QueryBuilderClass l_objQueryBuilder = null;
            try
            {
                LogInfo(CLASS_NAME, "GenerateQueryBuilderForPreDefinedSearch", "Start");

                // GetFolderIDArray runs alongside GenerateQueryBuilderClass so the two slow steps
                // overlap. Both must finish before m_folderIdArray is read below.
                Thread objThreadGetFolderId = new Thread(new ThreadStart(GetFolderIDArray));
                objThreadGetFolderId.Name = "ThreadGetFolderId";
                objThreadGetFolderId.Start();

                if (PreDefinedSearchUserControl != null)
                {
                    l_objQueryBuilder = PreDefinedSearchUserControl.GenerateQueryBuilderClass();
                }

                // Join blocks until the folder IDs are ready; without it the filters below could
                // be built from a stale or partly filled m_folderIdArray. A thread that has
                // already ended reports IsAlive false, so the wait is skipped.
                if (objThreadGetFolderId.IsAlive)
                {
                    objThreadGetFolderId.Join();
                }

                if (l_objQueryBuilder != null)
                {
                    l_objQueryBuilder.AddFolderAndReaderFiltersToFiltersList(m_folderIdArray);
                }
            }
            catch (Exception e)
            {
                LogError(CLASS_NAME, "GenerateQueryBuilderForPreDefinedSearch", e);
            }
            return l_objQueryBuilder;
        }


        /// <summary>
        /// Applies one folder list to the query builder of every QueryDetails in QueryBuilders. A
        /// null or empty list does nothing.
        /// </summary>
        private void AddFolderAndReaderFiltersToFiltersList(ref ArrayList QueryBuilders, List<object> p_folderIdArray)
        {
            try
            {
                if (QueryBuilders != null && QueryBuilders.Count > 0)
                {
                    for (int i = 0; i < QueryBuilders.Count; i++)
                    {
                        // The try sits inside the loop so that an element that is not a
                        // QueryDetails, or has a null objQueryBuilder, is only logged; the
                        // remaining builders still get their filters.
                        try
                        {
                            QueryDetails qryDetails = (QueryDetails)QueryBuilders[i];
                            qryDetails.objQueryBuilder.AddFolderAndReaderFiltersToFiltersList(p_folderIdArray);
                        }
                        catch (Exception ex1)
                        {
                            LogError(CLASS_NAME, "AddFolderAndReaderFiltersToFiltersList", ex1);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "AddFolderAndReaderFiltersToFiltersList", ex);
            }
            finally
            {
                p_folderIdArray = null;
            }
        }
        /// <summary>
        /// Maps each flag of the display options onto toolbar visibility. A null options object
        /// throws on the first read, which is logged, so no visibility changes in that case.
        /// </summary>
        private void setDisplayOptions(SearchUserControlDisplayOptions searchUserControlDisplayOptions)
        {
            try
            {
                if (searchUserControlDisplayOptions.btnOpenSearchSavedResult)
                {
                    btnOpenSavedSearchResults.Visible = true;
                }
                else
                {
                    btnOpenSavedSearchResults.Visible = false;
                }

                if (searchUserControlDisplayOptions.btnSaveSearchResult)
                {
                    btnSaveSearchResult.Visible = true;
                }
                else
                {
                    btnSaveSearchResult.Visible = false;
                }

                if (searchUserControlDisplayOptions.btnCloseSearchResult)
                {
                    btnCloseSearchResults.Visible = true;
                }
                else
                {
                    btnCloseSearchResults.Visible = false;
                }

                // Auto-preview, look-for and add-keywords each have a separator beside them. The
                // separator is shown and hidden together with its button so the toolbar never
                // shows a separator next to nothing.
                if (searchUserControlDisplayOptions.btnAutoPreview)
                {
                    toolStripSeparator2.Visible = true;
                    toolStripButtonAutoPreview.Visible = true;
                }
                else
                {
                    toolStripSeparator2.Visible = false;
                    toolStripButtonAutoPreview.Visible = false;
                }

                if (searchUserControlDisplayOptions.btnLookFor)
                {
                    toolStripSeparator3.Visible = true;
                    toolStripButtonSearchSettings.Visible = true;
                }
                else
                {
                    toolStripSeparator3.Visible = false;
                    toolStripButtonSearchSettings.Visible = false;
                }

                if (searchUserControlDisplayOptions.btnAddKeywords)
                {
                    toolStripSeparator4.Visible = true;
                    toolStripBtn_AddKeywords.Visible = true;
                }
                else
                {
                    toolStripSeparator4.Visible = false;
                    toolStripBtn_AddKeywords.Visible = false;
                }

                // The remove-duplicates setting is kept on the static MessageClass, not on a
                // control of this form, so any code reading that flag sees the same value.
                if (searchUserControlDisplayOptions.btnRemoveDuplicates)
                {
                    MessageClass.ShowRemoveDuplicatesButton = true;
                }
                else
                {
                    MessageClass.ShowRemoveDuplicatesButton = false;
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "setDisplayOptions", ex);
            }
        }

        /// <summary>
        /// Collapses the filter area by giving layout rows 2 and 3 a height of 0. Passing true
        /// changes nothing, so rows that were already collapsed stay collapsed.
        /// </summary>
        private void visibleFilterControl(bool p_visible)
        {
            try
            {
                if (!p_visible)
                {
                    tableLayoutLeftPanel.RowStyles[2].Height = 0;
                    tableLayoutLeftPanel.RowStyles[3].Height = 0;
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Looks up one cell, by row tag and column name, in the result views. Each tab page's
        /// first control is taken as a TreeListViewForResults. The loop stops at the first page
        /// whose view reports the cell as found.
        /// </summary>
        public object GetCellValue(object TagValue, string ColumnName)
        {
            string strMethodName = "GetCellValue";
            object l_return = null;
            bool l_found = false;
            try
            {
                if (CustomTabSearchResult != null)
                {
                    if (CustomTabSearchResult.TabPages.Count > 0)
                    {
                        for (int i = 0; i < CustomTabSearchResult.TabPages.Count; i++)
                        {
                            if (CustomTabSearchResult.TabPages[i].Controls.Count > 0)
                            {
                                // The found check runs before the next page's lookup, so l_return
                                // keeps the value from the page that matched. Example: with three
                                // pages where page 2 matches, page 3 is never queried. If no page
                                // matches, the value from the last queried page is returned.
                                if (l_found)
                                {
                                    break;
                                }
                                TreeListViewForResults LstView = (TreeListViewForResults)CustomTabSearchResult.TabPages[i].Controls[0];
                                l_return = LstView.GetCellValue(TagValue, ColumnName, out l_found);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, strMethodName, ex);
            }
            finally
            {
                TagValue = null;
                ColumnName = null;
                strMethodName = null;
            }
            return l_return;
        }


        /// <summary>
        /// Unlike GetCellValue, this writes the value into every result tab's view and does not
        /// stop after the first match, so one row tag is updated on each tab that holds it.
        /// </summary>
        public void SetCellValue(object TagValue, string ColumnName, object ColumnValue)
        {
            try
            {
                if (CustomTabSearchResult != null)
                {
                    if (CustomTabSearchResult.TabPages.Count > 0)
                    {
                        for (int i = 0; i < CustomTabSearchResult.TabPages.Count; i++)
                        {
                            if (CustomTabSearchResult.TabPages[i].Controls.Count > 0)
                            {
                                // Assumes the first control on each result page is a
                                // TreeListViewForResults; any other type makes the cast throw, and
                                // the loop ends with a logged error.
                                TreeListViewForResults LstView = (TreeListViewForResults)CustomTabSearchResult.TabPages[i].Controls[0];
                                LstView.SetCellValue(TagValue, ColumnName, ColumnValue); ;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "SetCellValue", ex);
            }
        }


        /// <summary>
        /// Returns true when at least one result tab page exists. A null result tab control counts
        /// as no results, and so does an exception.
        /// </summary>
        public Boolean CheckIfSearchResultsArePresent()
        {
            bool l_bReturn = false;
            try
            {
                if (CustomTabSearchResult != null)
                {
                    if (CustomTabSearchResult.TabPages.Count > 0)
                    {
                        l_bReturn = true;
                    }
                    else
                    {
                        l_bReturn = false;
                    }
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "CheckIfSearchResultsArePresent", ex);
            }
            return l_bReturn;
        }

        /// <summary>
        /// Re-applies localized text to this control and pushes the language change down to child
        /// controls. Nothing happens unless p_bLangChanged is true, so init forces true to get the
        /// first localization done.
        /// </summary>
        public void initLocalizationStrings(String p_strSelectedLang, Boolean p_bLangChanged)
        {
            try
            {
                if (!p_bLangChanged)
                    return;

                // Language and tooltip are stored on the static MessageClass before any child is
                // refreshed, because the child OnLanguageChanged calls below are passed
                // MessageClass.SELECTED_LANGUAGE.
                MessageClass.SELECTED_LANGUAGE = p_strSelectedLang;
                MessageClass.m_objToolTip = toolTip;

                #region Localization For User Contols

                lblSearch.Text = ResourceFetcher.GetString("SEARCHUSERCONTROL_LABEL_SEARCH");
                lblResult.Text = ResourceFetcher.GetString("SEARCHUSERCONTROL_LABEL_RESULT");

                lblFoundItems_.Text = ResourceFetcher.GetString("SEARCHUSERCONTROL_LABEL_FOUNDITEMS");
                lblLoadingResultCount.Text = ResourceFetcher.GetString("SEARCHUSERCONTROL_LABEL_LOADING");
                lblProcessing.Text = ResourceFetcher.GetString("SEARCHUSERCONTROL_LABEL_PROCESSING");
                lblNoResult.Text = ResourceFetcher.GetString("SEARCHUSERCONTROL_LABEL_NORESULTFOUND");

                tabPage_GeneralSearch.Text = ResourceFetcher.GetString("SEARCHUSERCONTROL_TABCONTROL_GENERAL_SEARCH");
                tabPage_AdvanceSearch.Text = ResourceFetcher.GetString("SEARCHUSERCONTROL_TABCONTROL_ADVANCE_SEARCH");
                tabPage_PreDefined.Text = ResourceFetcher.GetString("SEARCHUSERCONTROL_TABCONTROL_PREDEFINED_SEARCH");
                btnOpenSavedSearchResults.Text = ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLTIP_OPENSAVESEARCHRESULT");
                btnSaveSearchResult.Text = ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLTIP_SAVESEARCHRESULT");
                checkAllItem.Text = ResourceFetcher.GetString("CHECKBOX_SELECT_ALL");

                // Re-applies the auto-preview button's current on/off state so its text follows
                // the new language. The Tag must already hold an enumOnOffState; init sets it
                // through setState_toolStripButtonAutoPreview(ON) before calling this method.
                setState_toolStripButtonAutoPreview((enumOnOffState)this.toolStripButtonAutoPreview.Tag);

                btnCloseSearchResults.Text = ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLTIP_CLOSESEARCHRESULT");
                toolStripButtonSearchSettings.Text = ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLTIP_LOOKFOR");
                toolStripBtn_AddKeywords.Text = ResourceFetcher.GetString("SEARCHUSERCONTROL_ADD_KEYWORD");

                // The query-builder button's tooltip depends on the state held in its Tag. One
                // text is used for the expand state and another for the minimize state; any other
                // Tag value leaves the tooltip unchanged.
                if (btnExpandQueryBuilder.Tag == MessageClass.m_expandQueryBuilder.ToString())
                {
                    toolTip.SetToolTip(btnExpandQueryBuilder, ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLTIP_MINMIZEQUERYBUILDER"));
                }
                else if (btnExpandQueryBuilder.Tag == MessageClass.m_minimizeQueryBuilder.ToString())
                {
                    toolTip.SetToolTip(btnExpandQueryBuilder, ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLTIP_EXPANDQUERYBUILDER"));
                }
                toolTip.SetToolTip(btnSearch, ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLTIP_STARTSEARCH"));

                startSearchToolStripMenuItem.Text = ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLSTRIPBUTTON_SEARCH");
                stopSearchToolStripMenuItem.Text = ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLSTRIPMENUITEM_STOPSEARCH");
                closeSearchResultsToolStripMenuItem.Text = ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLSTRIPMENUITEM_CLOSESEARCHRESULT");
                openSavedSearchResultsToolStripMenuItem.Text = ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLSTRIPMENUITEM_OPENSAVERESULT");
                saveSearchResultToolStripMenuItem.Text = ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLTIP_SAVESEARCHRESULT");

                if (m_filterUserControl != null)
                {
                    this.m_filterUserControl.initLocalizationStrings();
                }

                if (this.m_MailPreviewTabControl != null)
                {
                    this.m_MailPreviewTabControl.OnLanguageChanged(MessageClass.SELECTED_LANGUAGE);
                }

                if (this.m_AttachmentPreviewTabControl != null)
                {
                    this.m_AttachmentPreviewTabControl.OnLanguageChanged(MessageClass.SELECTED_LANGUAGE);
                }
                if (this.m_ContactPreviewTabControl != null)
                {
                    this.m_ContactPreviewTabControl.OnLanguageChanged(MessageClass.SELECTED_LANGUAGE);
                }

                // Each result page is renamed from its control name with the tabPage enum name
                // taken out; for example a page named "tabPageMail" is passed "Mail" to
                // GetTabPageText. Its ListViewForResults children then get the new language.
                if (m_resultTabPages != null && m_resultTabPages.Count > 0)
                {
                    foreach (TabPage objTabPage in m_resultTabPages.Values)
                    {
                        // The nested empty catches isolate failures, so one page or control that
                        // throws does not stop the remaining pages from being relabelled.
                        try
                        {
                            objTabPage.Text = GetTabPageText(objTabPage.Name.Replace(ControlNames.tabPage.ToString(), ""));
                            foreach (Control objControl in objTabPage.Controls)
                            {
                                try
                                {
                                    if (objControl is ListViewForResults)
                                    {
                                        (objControl as ListViewForResults).OnLanguageChanged(MessageClass.SELECTED_LANGUAGE);
                                    }
                                }
                                catch
                                {

                                }
                            }
                        }
                        catch
                        {

                        }
                    }
                }

                if (this.AdvanceSearchUserControl != null)
                {
                    this.AdvanceSearchUserControl.ChangeLanguage();
                }

                if (this.PreDefinedSearchUserControl != null)
                {
                    this.PreDefinedSearchUserControl.ChangeLanguage();
                }
                #endregion
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "initLocalizationStrings", ex);
            }
        }

        /// <summary>
        /// Makes sure the preview folder exists. Returns true if it already existed or was created,
        /// and false only if CreateDirectory throws, for example on an invalid path or missing
        /// rights.
        /// </summary>
        public bool CreateFolderForPreView(string Path)
        {
            try
            {
                if (!Directory.Exists(Path))
                {
                    Directory.CreateDirectory(Path);
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Full setup for a new instance. The language and resource library are stored before
        /// InitializeComponent, and the business layer is created before its events are registered;
        /// registering first would hit a null m_objBusinessLogicLayer.
        /// </summary>
        private void init(string p_Index_XMLFileName, string p_GridViewHeaders_XMLFileName, string p_savedResultFileName, ClassResourceManager p_objLocalLibrary, string p_strSelectedLang)
        {
            try
            {
                MessageClass.SELECTED_LANGUAGE = p_strSelectedLang;
                MessageClass.m_objLocalLibrary = p_objLocalLibrary;
                InitializeComponent();

                // AppStoragePath becomes the static destination path shared through MessageClass.
                MessageClass.str_DestinationPath = AppStoragePath;

                log4net.Config.XmlConfigurator.Configure();

                // An unreadable or missing DateTimeFormat setting is ignored, so
                // MessageClass.DateTimeFormat keeps its existing value.
                try
                {
                    String l_strFormat = System.Configuration.ConfigurationSettings.AppSettings["DateTimeFormat"];
                    if (!String.IsNullOrEmpty(l_strFormat))
                    {
                        MessageClass.DateTimeFormat = l_strFormat;
                    }
                }
                catch
                {

                }

                if (MessageClass.m_objLogFile != null)
                {
                    MessageClass.m_objLogFile.Info("=======================================================");
                    MessageClass.m_objLogFile.Info("Machine Name:" + Environment.MachineName);
                    MessageClass.m_objLogFile.Info("Date Of Execution:" + DateTime.Now.ToString());
                    MessageClass.m_objLogFile.Info("Search UI Instance Created.");
                }

                // The file names are stored only when given, so a null or empty argument leaves
                // any file name already on MessageClass untouched.
                if (!String.IsNullOrEmpty(p_Index_XMLFileName))
                {
                    MessageClass.m_FiltersXMLFileName = p_Index_XMLFileName;
                }

                if (!String.IsNullOrEmpty(p_GridViewHeaders_XMLFileName))
                {
                    MessageClass.m_gridViewHeadersXMLFileName = p_GridViewHeaders_XMLFileName;
                }

                // The language is written to MessageClass again, after the earlier steps, so that
                // initLocalizationStrings below reads p_strSelectedLang.
                MessageClass.SELECTED_LANGUAGE = p_strSelectedLang;

                setState_toolStripButtonAutoPreview(enumOnOffState.ON);
                SetDefaultColors();

                // With no saved result file a new search session starts; with a file name the
                // business layer is built around that saved result.
                if (String.IsNullOrEmpty(p_savedResultFileName))
                {
                    m_objBusinessLogicLayer = new BusinessLogic();
                }
                else
                {
                    m_objBusinessLogicLayer = new BusinessLogic(p_savedResultFileName);
                }
                RegisterBusinessLogicEvents();
                AddFilterUserControl(null);
                // init() then runs the control-level setup and initLocalizationStrings is called
                // with true, so every label gets text even though no language change took place.
                init();
                initLocalizationStrings(MessageClass.SELECTED_LANGUAGE, true);
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "init", ex);
            }
        }
        /// <summary>
        /// Starts the query builder minimized, disables saving and auto-preview until results
        /// exist, and hooks events for all child controls.
        /// </summary>
        private void init()
        {
            try
            {
                this.Name = CLASS_NAME;
                btnExpandQueryBuilder.Tag = MessageClass.m_minimizeQueryBuilder;
                displayQueryBuilder(btnExpandQueryBuilder.Tag.ToString());
                txtSearchString.Focus();
                btnSaveSearchResult.Enabled = false;
                toolStripButtonAutoPreview.Enabled = false;
                RegisterControlEvents(Controls);
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "init", ex);
            }
        }
        /// <summary>
        /// Subscribes this control's handlers to the business layer's events. The last call also
        /// adds the search-result events, which the bool overload can later remove and add again as
        /// a group.
        /// </summary>
        private void RegisterBusinessLogicEvents()
        {
            try
            {
                m_objBusinessLogicLayer.OnSearchClick += new BusinessLogic.StartSearchButtonClick(StartSearch_Click);
                m_objBusinessLogicLayer.OnLoadFilters += new BusinessLogic.LoadFilters(LoadFilters);
                m_objBusinessLogicLayer.LoadAdvanceSearchFiltersEvent += new BusinessLogic.LoadAdvanceSearchFiltersDelegate(m_objBusinessLogicLayer_LoadAdvanceSearchFiltersEvent);
                m_objBusinessLogicLayer.LoadPreDefinedSearchFiltersEvent += new BusinessLogic.LoadPreDefinedSearchFiltersDelegate(m_objBusinessLogicLayer_LoadPreDefinedSearchFiltersEvent);
                m_objBusinessLogicLayer.GetDynamicFilterDetailsEvent += new BusinessLogic.GetDynamicFilterDetailsDelegate(m_objBusinessLogicLayer_GetDynamicFilterDetailsEvent);
                m_objBusinessLogicLayer.OnShowDataTableProcessing += new BusinessLogic.ShowDataTableProcessing(BusinessLogic_OnShowProcessing);
                m_objBusinessLogicLayer.OnHideDataTableProcessing += new BusinessLogic.HideDataTableProcessing(BusinessLogic_OnHideProcessing);
                m_objBusinessLogicLayer.OnEnableResultSet += new BusinessLogic.delegate_enableResultSet(EnableResultSet);
                m_objBusinessLogicLayer.OnDataTableUpdated += new BusinessLogic.DataTableUpdated(DataTableUpdated);
                m_objBusinessLogicLayer.OnStopSearchEngine += new BusinessLogic.StopSearchEngine(BusinessLogicLayer_OnStopSearchEngine);
                m_objBusinessLogicLayer.GetPreDefinedFilterDetailsEvent += new BusinessLogic.GetPreDefinedFilterDetailsDelegate(m_objBusinessLogicLayer_GetPreDefinedFilterDetailsEvent);
                m_objBusinessLogicLayer.GetActualFieldNameEvent += new BusinessLogic.GetActualFieldNameDelegate(m_objBusinessLogicLayer_GetActualFieldNameEvent);
                m_objBusinessLogicLayer.ShowOrHideTopCheckBoxEvent += new BusinessLogic.ShowOrHideTopCheckBoxDelegate(m_objBusinessLogicLayer_ShowOrHideTopCheckBoxEvent);
                m_objBusinessLogicLayer.GetRegexColNamesForAdvanceSearchEvent += new BusinessLogic.GetRegexColNamesForAdvanceSearchDelegate(m_objBusinessLogicLayer_GetRegexColNamesForAdvanceSearchEvent);
                m_objBusinessLogicLayer.SetRegexColNamesOnOpenSearchResultsForAdvanceSearchEvent += new BusinessLogic.SetRegexColNamesOnOpenSearchResultsForAdvanceSearchDelegate(m_objBusinessLogicLayer_SetRegexColNamesOnOpenSearchResultsForAdvanceSearchEvent);
                RegisterBusinessLogicEvents(true);
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "RegisterBusinessLogicEvents", ex);
            }
        }

        /// <summary>
        /// Passes regex column names restored from a saved result to the advanced search control.
        /// They are dropped when that control does not exist.
        /// </summary>
        private void m_objBusinessLogicLayer_SetRegexColNamesOnOpenSearchResultsForAdvanceSearchEvent(List<string> RegexFieldNames)
        {
            string strMethodName = "m_objBusinessLogicLayer_SetRegexColNamesOnOpenSearchResultsForAdvanceSearchEvent";
            try
            {
                if (this.AdvanceSearchUserControl != null)
                {
                    this.AdvanceSearchUserControl.SetRegexColNames(RegexFieldNames);
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, strMethodName, ex);
            }
            finally
            {
                RegexFieldNames = null;
            }
        }

        /// <summary>
        /// Returns null when there is no advanced search control; the business layer receives that
        /// null as its answer.
        /// </summary>
        private List<string> m_objBusinessLogicLayer_GetRegexColNamesForAdvanceSearchEvent()
        {
            if (this.AdvanceSearchUserControl != null)
            {
                return this.AdvanceSearchUserControl.GetRegexFieldNames();
            }
            return null;
        }
        private void m_objBusinessLogicLayer_ShowOrHideTopCheckBoxEvent(bool Visible)
        {
            this.ShowOrHideTopCheckBox(Visible);
        }
        private String m_objBusinessLogicLayer_GetActualFieldNameEvent(String FieldName)
        {
            return GetOriginalFieldName(FieldName);
        }
        /// <summary>
        /// Restores a saved predefined search. It switches tabs, loads the filters, selects folders
        /// on a thread-pool thread and marks the state as Saved under the given name. There is no
        /// try here, so an exception goes back to the business layer that raised the event.
        /// </summary>
        private void m_objBusinessLogicLayer_LoadPreDefinedSearchFiltersEvent(String SavedResultName, List<ISearch.Filter> FolderFilters, ArrayList FilterDetails)
        {
            this.SelectSearchTab(tabPage_PreDefined);
            LoadSavedFilters(FilterDetails, SearchType.PreDefined);
            ThreadPool.QueueUserWorkItem(new WaitCallback(RaiseEventToSelectFolders), FolderFilters);
            m_searchState = enumSearchState.Saved;
            this.m_savedResult_name = SavedResultName;
        }
        /// <summary>
        /// Answers the business layer with a list of predefined filter details. The list is empty
        /// if there is no predefined control, otherwise it holds one entry, which is null when the
        /// control returns none.
        /// </summary>
        private ArrayList m_objBusinessLogicLayer_GetPreDefinedFilterDetailsEvent()
        {
            ArrayList l_return = new ArrayList();
            PreDefinedSearch.PreDefinedFilterDetails objFilter = null;
            QueryBuilderClass l_objQueryBuilder = new QueryBuilderClass();
            try
            {
                if (PreDefinedSearchUserControl != null)
                {
                    objFilter = this.PreDefinedSearchUserControl.GetPreDefinedFilterDetails();
                    if (objFilter != null)
                    {
                        // A fresh QueryBuilderClass is used only to turn m_folderIdArray into
                        // folder filters, which are then copied onto the filter details.
                        l_objQueryBuilder.AddFolderAndReaderFiltersToFiltersList(m_folderIdArray);
                        objFilter.FolderIDs = l_objQueryBuilder.m_FolderFilters;
                    }
                    l_return.Add(objFilter);
                }
            }
            catch (Exception)
            {
                objFilter = null;
            }
            finally
            {
                objFilter = null;
                l_objQueryBuilder = null;
            }
            return l_return;
        }
        /// <summary>
        /// Returns the advanced control's dynamic filter details, with the folder filters taken
        /// from m_folderIdArray set on the first entry only. The result is null if there is no
        /// advanced control or if it returns null.
        /// </summary>
        private ArrayList m_objBusinessLogicLayer_GetDynamicFilterDetailsEvent()
        {
            ArrayList objDynamic = null;
            QueryBuilderClass l_objQueryBuilder = new QueryBuilderClass();
            try
            {
                if (this.AdvanceSearchUserControl != null)
                {
                    objDynamic = this.AdvanceSearchUserControl.GetDynamicFilterDetails();
                    if (objDynamic != null && objDynamic.Count > 0)
                    {
                        AdvanceSearch.DynamicFilterDetails objFilter = (AdvanceSearch.DynamicFilterDetails)objDynamic[0];
                        l_objQueryBuilder.AddFolderAndReaderFiltersToFiltersList(m_folderIdArray);
                        objFilter.FolderFilters = l_objQueryBuilder.m_FolderFilters;
                        // Writing the cast value back keeps the folder filters in the list even if
                        // DynamicFilterDetails is a value type, whose cast would give only a copy.
                        objDynamic[0] = objFilter;
                    }
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "m_objBusinessLogicLayer_GetDynamicFilterDetailsEvent", ex);
            }
            finally
            {
                l_objQueryBuilder = null;
            }
            return objDynamic;
        }
        /// <summary>
        /// Same restore path as the predefined handler, but for the advanced search tab and its
        /// control, and with exceptions logged rather than passed to the caller.
        /// </summary>
        private void m_objBusinessLogicLayer_LoadAdvanceSearchFiltersEvent(String SavedResultName, List<ISearch.Filter> FolderFilters, ArrayList FilterDetails)
        {
            try
            {
                this.SelectSearchTab(tabPage_AdvanceSearch);
                LoadSavedFilters(FilterDetails, SearchType.Advance);
                // Folder selection is queued on the thread pool with FolderFilters as the state
                // object, so this handler returns without waiting for it.
                ThreadPool.QueueUserWorkItem(new WaitCallback(RaiseEventToSelectFolders), FolderFilters);
                m_searchState = enumSearchState.Saved;
                this.m_savedResult_name = SavedResultName;
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "m_objBusinessLogicLayer_LoadAdvanceSearchFiltersEvent", ex);
            }
        }
        /// <summary>
        /// Sends saved filter details to the control that matches the search type. Any other
        /// SearchType value, or a missing control, loads nothing.
        /// </summary>
        private void LoadSavedFilters(ArrayList Filters, SearchType p_SearchType)
        {
            try
            {
                if (p_SearchType == SearchType.Advance)
                {
                    if (this.AdvanceSearchUserControl != null)
                    {
                        this.AdvanceSearchUserControl.LoadGivenFilters(Filters);
                    }
                }
                else if (p_SearchType == SearchType.PreDefined)
                {
                    if (this.PreDefinedSearchUserControl != null)
                    {
                        this.PreDefinedSearchUserControl.LoadGivenFilters(Filters);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "LoadSavedFilters", ex);
            }
        }
        /// <summary>
        /// The business layer may raise its events off the UI thread. Invoke calls this method
        /// again on the UI thread and waits, because tab selection must happen on the thread that
        /// owns the control.
        /// </summary>
        private void SelectSearchTab(TabPage p_TabPage)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new SelectSearchTabDelegate(SelectSearchTab), p_TabPage);
                }
                else
                {
                    this.tabControl_Search.SelectedTab = p_TabPage;
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "SelectSearchTab", ex);
            }
        }
        /// <summary>
        /// Adds (true) or removes (false) the five search-result handlers. Removing with new
        /// delegate instances still works, because delegates pointing at the same method on the
        /// same object count as equal when removed.
        /// </summary>
        private void RegisterBusinessLogicEvents(bool p_register)
        {
            try
            {
                if (p_register)
                {
                    m_objBusinessLogicLayer.OnGetResultObject += new BusinessLogic.GetResultObject(Request_SearchResult);
                    m_objBusinessLogicLayer.OnDataTableCreated += new BusinessLogic.DataTableCreated(CreateDataTable);
                    m_objBusinessLogicLayer.OnSearchCompleted += new BusinessLogic.searchCompleted(SearchCompleted);
                    m_objBusinessLogicLayer.OnUpdateFoundResultItemCount += new BusinessLogic.UpdateFoundResultItemCount(UpdateFoundResultItemCount);
                    m_objBusinessLogicLayer.OnSearchStoped += new BusinessLogic.searchStoped(SearchStopped);
                }
                else
                {
                    m_objBusinessLogicLayer.OnGetResultObject -= new BusinessLogic.GetResultObject(Request_SearchResult);
                    m_objBusinessLogicLayer.OnDataTableCreated -= new BusinessLogic.DataTableCreated(CreateDataTable);
                    m_objBusinessLogicLayer.OnSearchCompleted -= new BusinessLogic.searchCompleted(SearchCompleted);
                    m_objBusinessLogicLayer.OnUpdateFoundResultItemCount -= new BusinessLogic.UpdateFoundResultItemCount(UpdateFoundResultItemCount);
                    m_objBusinessLogicLayer.OnSearchStoped -= new BusinessLogic.searchStoped(SearchStopped);
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "RegisterBusinessLogicEvents(bool)", ex);
            }
        }
        /// <summary>
        /// Restores a saved general search. It runs on the UI thread, putting the global filter
        /// text in the search box, rebuilding the filter control and selecting folders in the
        /// background.
        /// </summary>
        private void LoadFilters(String p_name, QueryBuilderClass p_objQueryBuilder)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new delegate_LoadFilters(LoadFilters), p_name, p_objQueryBuilder);
            }
            else
            {
                try
                {
                    // A null or empty global filter clears the search box so text from the
                    // previous search does not stay. A null p_objQueryBuilder throws here, and the
                    // exception is logged.
                    if (!String.IsNullOrEmpty(p_objQueryBuilder.m_globalFilter))
                    {
                        txtSearchString.Text = p_objQueryBuilder.m_globalFilter;
                    }
                    else
                    {
                        txtSearchString.Text = String.Empty;
                    }

                    // The filter control is rebuilt from the business layer's own
                    // m_objQueryBuilder, not from the p_objQueryBuilder argument.
                    AddFilterUserControl(m_objBusinessLogicLayer.m_objQueryBuilder);
                    ThreadPool.QueueUserWorkItem(new WaitCallback(RaiseEventToSelectFolders), p_objQueryBuilder.m_FolderFilters);
                    m_searchState = enumSearchState.Saved;
                    this.m_savedResult_name = p_name;
                }
                catch (Exception ex)
                {
                    LogError(CLASS_NAME, "m_objBusinessLogicLayer_OnLoadFilters", ex);
                }
            }
        }
        /// <summary>
        /// Replaces the filter control when a query builder is given. The old control is taken out
        /// of pnlFilter and its events are removed before the reference is dropped, so it no longer
        /// raises events into this form.
        /// </summary>
        private void CreateFiltersUserControl(QueryBuilderClass p_objQueryBuilder)
        {
            try
            {
                if (p_objQueryBuilder != null && m_filterUserControl != null)
                {
                    if (pnlFilter.Controls.Contains(m_filterUserControl))
                    {
                        pnlFilter.Controls.Remove(m_filterUserControl);
                    }
                    RegisterEvents_FiltersUserControl(false);
                    m_filterUserControl = null;
                }
                // With a null p_objQueryBuilder an existing control is kept; a new one is built
                // only when none exists yet, and its events are registered once it is created.
                if (m_filterUserControl == null)
                {
                    m_filterUserControl = new FiltersUserControl(p_objQueryBuilder);
                    m_filterUserControl.Dock = DockStyle.Fill;
                    RegisterEvents_FiltersUserControl(true);
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "CreateFiltersUserControl", ex);
            }
        }
    }
}
