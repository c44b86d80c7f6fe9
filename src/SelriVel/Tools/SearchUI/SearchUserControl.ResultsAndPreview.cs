/*
 * Drives the search screen's result side: it flips labels, buttons and input controls as a search
 * starts, stops and completes, builds one result tab per result table, and routes a chosen result
 * item to a mail, attachment or contact preview. Background callers reach it through the
 * InvokeRequired checks, which re-run each method on the UI thread. The found count is stored in
 * MessageClass.m_intFoundCount. It is reset to zero when a search starts and set when a count
 * arrives. Completion then reads it to choose between the result tabs and the no-result label, and
 * to decide whether the result buttons may be enabled. The mail and attachment preview controls
 * are built on first use and kept in fields for later items.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Resources;
using System.Threading;

using SysFramework.Tools.SysMVPCommon;
using SysFramework.Widgets.SysMessagingPreviewList.TabControls;
using TORTEZA.SysMessagingItems;
using SelriVel.UI.MailPreview;
using SelriVel.Tools.SearchUI;
using System.Security.Permissions;
using CG.Controls.Grid;

namespace SelriVel.Tools.SearchUI
{
    public partial class SearchUserControl : MVPUserControlView
    {
        #region FOUND RESULT COUNT

        /// <summary>
        /// Shows the final hit count and stores it as the shared found count. Any count above zero
        /// shows the top check box; zero or a negative count hides it.
        /// </summary>
        private void UpdateFoundResultItemCount(int p_resultCount)
        {
            try
            {
                // BeginInvoke queues the call and returns at once, so a background caller does not
                // wait for the labels to change.
                if (pnlSettings.InvokeRequired)
                {
                    BeginInvoke(new BusinessLogic.UpdateFoundResultItemCount(UpdateFoundResultItemCount), new object[] { p_resultCount });
                    return;
                }

                // The loading label and the found-count labels take the same place, so the loading
                // label is hidden before the count is shown.
                lblLoadingResultCount.Visible = false;

                lblFoundItems_.Visible = true;
                lblFoundItems.Visible = true;
                lblFoundItems.Text = m_objBusinessLogicLayer.GetNumberInFormat(p_resultCount);

                // enableSearchInputControls and updateUI_searchCompleted read this value later, so
                // it must be set here as well as shown in the label.
                MessageClass.m_intFoundCount = p_resultCount;

                if (p_resultCount > 0)
                {
                    ShowOrHideTopCheckBox(true);
                }
                else
                {
                    ShowOrHideTopCheckBox(false);
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "UpdateFoundResultItemCount", ex);
            }
        }

        #endregion

        #region SEARCH INPUT CONTROLS

        /// <summary>
        /// Runs the end-of-search steps in a fixed order: subscribers to OnSearchCompleted are
        /// notified first, then the labels and progress images are reset, then the inputs are
        /// enabled again.
        /// </summary>
        void SearchCompleted()
        {
            try
            {
                if (pnlSearchResult.InvokeRequired)
                {
                    // Invoke is synchronous, so a background caller is blocked until the UI thread
                    // has finished every completion step.
                    this.Invoke(new delegate_update(SearchCompleted));
                    return;
                }

                if (OnSearchCompleted != null)
                {
                    OnSearchCompleted();
                }

                updateUI_searchCompleted();
                EnableControlsOnStopSearch();
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "SearchCompleted", ex);
            }
        }

        /// <summary>
        /// Puts the screen back into its idle state once a search has ended and hands the
        /// completion on to the child control of the search tab that is selected.
        /// </summary>
        void updateUI_searchCompleted()
        {
            try
            {
                if (pnlSearchResult.InvokeRequired)
                {
                    this.Invoke(new delegate_update(updateUI_searchCompleted));
                    return;
                }

                // A search that was opened or saved as a saved result keeps its Saved state. Only
                // running or stopped searches become Completed.
                if (m_searchState != enumSearchState.Saved)
                {
                    m_searchState = enumSearchState.Completed;
                }

                pnlSearchResult.Enabled = true;
                // Inputs are enabled again here, but the result buttons follow only when the
                // stored found count is above zero.
                enableSearchInputControls(true);
                lblProcessing.Visible = false;
                lblLoadingResultCount.Visible = false;
                btnSearchProgress.Visible = false;
                btnStopCurrentSearch.Visible = false;
                LogInfo(CLASS_NAME, "updateUI_searchCompleted", "m_referenceCountProgressIndicator = : " + m_referenceCountProgressIndicator);
                showProgressIndicatorImage(false);

                // A count of zero or less puts the no-result label in front of the result tabs.
                // Any other count brings the result tabs to the front.
                if (MessageClass.m_intFoundCount <= 0)
                {
                    CustomTabSearchResult.SendToBack();
                    lblNoResult.Visible = true;
                    lblNoResult.Text = ResourceFetcher.GetString("SEARCHUSERCONTROL_LABEL_NORESULTFOUND");
                    lblNoResult.BringToFront();
                }
                else
                {
                    CustomTabSearchResult.BringToFront();
                }


                //Update ui of controls in predefine search tab
                if (tabControl_Search.SelectedTab.Name == m_TabPage_PreDefinedSearch)
                {
                    // Only the child control on the visible tab is told that the search is
                    // complete. A search started from the other tab gets no call here.
                    if (PreDefinedSearchUserControl != null)
                    {
                        PreDefinedSearchUserControl.SearchCompleted();
                    }
                }
                else if (tabControl_Search.SelectedTab.Name == m_TabPage_AdvanceSearch && AdvanceSearchUserControl != null)
                {
                    AdvanceSearchUserControl.SearchCompleted();
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "updateUI_searchCompleted", ex);
            }
        }

        /// <summary>
        /// Shows the stopping state while a cancel request is being handled: the count labels are
        /// hidden, the processing label and progress image are shown, and both results and inputs
        /// are locked until SearchCompleted enables them again.
        /// </summary>
        void UpdateUI_StoppingSearch()
        {
            try
            {
                if (tableLayoutLeftPanel.InvokeRequired)
                {
                    BeginInvoke(new delegate_update(UpdateUI_StoppingSearch));
                    return;
                }

                lblLoadingResultCount.Visible = false;
                lblFoundItems_.Visible = false;
                lblFoundItems.Visible = false;
                lblProcessing.Visible = true;
                LogInfo(CLASS_NAME, "UpdateUI_StoppingSearch", "m_referenceCountProgressIndicator = : " + m_referenceCountProgressIndicator);
                showProgressIndicatorImage(true);
                pnlSearchResult.Enabled = false;
                enableSearchInputControls(false);
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "UpdateUI_StoppingSearch", ex);
            }
        }

        /// <summary>
        /// Prepares the screen for a new search. OnSearchStarted is raised first, then the state
        /// becomes Running and the found count is reset. The progress and stop buttons appear last.
        /// </summary>
        void UpdateUI_SearchStarted()
        {
            try
            {
                if (tableLayoutLeftPanel.InvokeRequired)
                {
                    BeginInvoke(new delegate_update(UpdateUI_SearchStarted));
                    return;
                }

                LogInfo(CLASS_NAME, "UpdateUI_SearchStarted", "START");

                if (OnSearchStarted != null)
                {
                    OnSearchStarted();
                }

                m_searchState = enumSearchState.Running;

                // The count is reset before enableSearchInputControls(false) runs below, so the
                // save, auto-preview and close buttons are turned off for the new run even if the
                // previous search found items.
                MessageClass.m_intFoundCount = 0;
                lblProcessing.Visible = false;
                lblLoadingResultCount.Visible = true;
                lblNoResult.Visible = false;

                // Pumps pending window messages so the loading label is painted before the rest of
                // the setup runs.
                Application.DoEvents();

                btnSearchProgress.Visible = true;
                btnSearchProgress.BringToFront();
                LogInfo(CLASS_NAME, "UpdateUI_SearchStarted", "m_referenceCountProgressIndicator = : " + m_referenceCountProgressIndicator);
                // The progress indicator counter is shared with other threads through
                // m_ProgressIndicatorLock, so it is reset under that lock and only then is the
                // indicator shown.
                lock (m_ProgressIndicatorLock)
                {
                    m_referenceCountProgressIndicator = 0;
                }
                showProgressIndicatorImage(true);
                btnStopCurrentSearch.Visible = true;
                btnStopCurrentSearch.BringToFront();

                enableSearchInputControls(false);

                Application.DoEvents();

                LogInfo(CLASS_NAME, "UpdateUI_SearchStarted", "END");
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "UpdateUI_SearchStarted", ex);
            }
        }


        /// <summary>
        /// Turns the search inputs on or off together. The result buttons are only turned on when
        /// results exist. With a found count of zero or less, they are switched off whatever the
        /// argument is.
        /// </summary>
        private void enableSearchInputControls(bool enable)
        {
            try
            {
                if (MessageClass.m_intFoundCount > 0)
                {
                    // When a saved result name is set, the save button is left as it is. For
                    // example, during a search started from a saved result, enable=true does not
                    // switch the save button on.
                    if (string.IsNullOrEmpty(m_savedResult_name))
                    {
                        btnSaveSearchResult.Enabled = enable;
                    }
                    toolStripButtonAutoPreview.Enabled = enable;
                    btnCloseSearchResults.Enabled = enable;
                }
                else
                {
                    btnSaveSearchResult.Enabled = false;
                    toolStripButtonAutoPreview.Enabled = false;
                    btnCloseSearchResults.Enabled = false;
                }


                // These inputs follow the argument whatever the found count is.
                pnlFilter.Enabled = enable;
                txtSearchString.Enabled = enable;
                btnSearch.Enabled = enable;
                toolStripButtonSearchSettings.Enabled = enable;
                btnOpenSavedSearchResults.Enabled = enable;

                if (AdvanceSearchUserControl != null)
                {
                    AdvanceSearchUserControl.Enabled = enable;
                }

                // Pumps messages so the changed enabled states are painted at once, even while a
                // long search step is running on the UI thread.
                Application.DoEvents();
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "enableSearchInputControls", ex);
            }
        }

        #endregion

        #region SEARCH RESULT TAB HANDLING

        /// <summary>
        /// Makes sure one result tab exists for a result table, keyed in m_resultTabPages by
        /// ControlNames.tabPage plus the table name. A new table gets a new page with a list view
        /// chosen by item type. An existing page is put back into the tab control and keeps its
        /// list view.
        /// </summary>
        private void CreateDataTable(DataTableWithPaging p_dataTableWithPaging, Dictionary<string, ClassDataTable.GridViewHeaderDetails> p_visibleColumnsDictionary)
        {
            try
            {
                if (CustomTabSearchResult.InvokeRequired)
                {
                    // Invoke is synchronous here, so the caller continues only after the tab
                    // exists and its list view is wired up.
                    Invoke(new delegate_createDataTable(CreateDataTable), new object[] { p_dataTableWithPaging, p_visibleColumnsDictionary });
                    return;
                }

                string l_strTableName = p_dataTableWithPaging.TableName;

                ListViewForResults l_listViewForResults = null;
                TabPage l_objTabPage = null;

                if (m_resultTabPages != null && m_resultTabPages.ContainsKey(ControlNames.tabPage + l_strTableName))
                {
                    #region DataTable Already Exists

                    // The selected tab is saved first, so the user's selection can be restored
                    // after the pages are removed and added again.
                    l_objTabPage = m_resultTabPages[ControlNames.tabPage + l_strTableName];
                    TabPage l_objSelectedTabPage = null;
                    ArrayList l_objTabPageList = new ArrayList();
                    try
                    {
                        l_objSelectedTabPage = CustomTabSearchResult.SelectedTab;
                        int l_intIndex = -1;
                        // The existing page is taken out and put back so the tab control picks up
                        // its changes. When it sat in the tab control, it goes back to that same
                        // position.
                        if (CustomTabSearchResult.TabPages.Contains(l_objTabPage))
                        {
                            l_intIndex = CustomTabSearchResult.TabPages.IndexOf(l_objTabPage);
                            CustomTabSearchResult.TabPages.Remove(l_objTabPage);
                        }

                        //Make a local copy of the tabcontrol
                        foreach (TabPage l_objTempTabPage in CustomTabSearchResult.TabPages)
                        {
                            // The remaining pages are copied first, because clearing the tab
                            // control below would lose their order.
                            l_objTabPageList.Add(l_objTempTabPage);
                        }

                        if (l_objTabPageList != null)
                        {
                            CustomTabSearchResult.TabPages.Clear();
                            // Example: pages A, B, C with B the existing page at index 1. Removing
                            // B leaves the list [A, C]. The loop adds A, then B is added, and then
                            // the loop from index 1 adds C, which gives A, B, C again. When the
                            // page was not in the tab control (index -1), every listed page is
                            // added and the page goes last.
                            if (0 <= l_intIndex)
                            {
                                for (int i = 0; i < l_intIndex; i++)
                                {
                                    CustomTabSearchResult.TabPages.Add((TabPage)l_objTabPageList[i]);
                                }
                            }
                            else
                            {
                                for (int i = 0; i < l_objTabPageList.Count; i++)
                                {
                                    CustomTabSearchResult.TabPages.Add((TabPage)l_objTabPageList[i]);
                                }
                            }

                            CustomTabSearchResult.TabPages.Add(l_objTabPage);
                            if (0 <= l_intIndex)
                            {
                                for (int i = l_intIndex; i < l_objTabPageList.Count; i++)
                                {
                                    CustomTabSearchResult.TabPages.Add((TabPage)l_objTabPageList[i]);
                                }
                            }

                            if (l_objSelectedTabPage != null)
                            {
                                CustomTabSearchResult.SelectedTab = l_objSelectedTabPage;
                            }
                        }

                        // An existing page holds its list view as its first control. Only the
                        // remove-duplicates button is refreshed from the current MessageClass
                        // setting.
                        l_listViewForResults = (ListViewForResults)l_objTabPage.Controls[0];

                        if(l_listViewForResults!= null && l_listViewForResults.m_btnRemoveDuplicates !=null)
                        {
                            l_listViewForResults.m_btnRemoveDuplicates.Visible = MessageClass.ShowRemoveDuplicatesButton;
                        }
                    }
                    catch (Exception ex)
                    {
                        LogError(CLASS_NAME, "DataTableCreated", ex);
                    }

                    #endregion
                }
                else
                {
                    // The page is stored in the dictionary before a list view is chosen. A later
                    // call with the same table name therefore takes the existing-page branch
                    // above, even when the item type below gave no list view.
                    l_objTabPage = new TabPage(l_strTableName);
                    l_objTabPage.Name = ControlNames.tabPage + l_strTableName;
                    if (m_resultTabPages == null)
                    {
                        m_resultTabPages = new Dictionary<string, TabPage>();
                    }
                    m_resultTabPages.Add(l_objTabPage.Name, l_objTabPage);
                    l_objTabPage.BackColor = MessageClass.m_formBackColor;
                    l_objTabPage.Dock = DockStyle.Fill;
                    l_objTabPage.Text = GetTabPageText(l_strTableName);


                    // Mail and attachment results use the tree list view, with auto preview on for
                    // mail and off for attachments. Contacts get the contact list view. Any other
                    // item type leaves the list view null, and the page is never added to the tab
                    // control.
                    switch (p_dataTableWithPaging.ResultItemType)
                    {
                        case MessagingItemType.MAIL:
                            l_listViewForResults = new TreeListViewForResults(p_dataTableWithPaging);
                            (l_listViewForResults as TreeListViewForResults).IsAutoPreviewOn = true;
                            break;
                        case MessagingItemType.ATTACHMENT:
                            l_listViewForResults = new TreeListViewForResults(p_dataTableWithPaging);
                            (l_listViewForResults as TreeListViewForResults).IsAutoPreviewOn = false;
                            break;
                        case MessagingItemType.CONTACTITEM:
                            l_listViewForResults = new ListViewForContactResults(p_dataTableWithPaging);
                            break;

                    }

                    if (l_listViewForResults != null)
                    {
                        l_listViewForResults.m_GridViewContextMenu = GridViewContextMenu;
                        l_objTabPage.Controls.Add(l_listViewForResults);
                        // The page is added to the tab control before RegisterControlEvents, so
                        // handlers are attached to controls that are already placed on the page.
                        CustomTabSearchResult.TabPages.Add(l_objTabPage);

                        RegisterControlEvents(l_objTabPage.Controls);

                        // The binding and auto-preview token source are set only on tree list
                        // views, so contact results get neither.
                        switch (p_dataTableWithPaging.ResultItemType)
                        {
                            case MessagingItemType.MAIL:
                                (l_listViewForResults as TreeListViewForResults).SetBindingDataSource(p_visibleColumnsDictionary);
                                (l_listViewForResults as TreeListViewForResults).OnGetTokensForAutoPreview += new TreeListViewForResults.GetTokensForAutoPreview(m_objBusinessLogicLayer.GetTokensForAutoPreview);
                                break;
                            case MessagingItemType.ATTACHMENT:
                                (l_listViewForResults as TreeListViewForResults).SetBindingDataSource(p_visibleColumnsDictionary);
                                (l_listViewForResults as TreeListViewForResults).OnGetTokensForAutoPreview += new TreeListViewForResults.GetTokensForAutoPreview(m_objBusinessLogicLayer.GetTokensForAutoPreview);
                                break;
                        }

                        // Each list view reports processing, result requests, preview starts and
                        // context menu requests back to this control. Its language is set to the
                        // current selection before it is first shown.
                        l_listViewForResults.OnHideProcessing += new ListViewForResults.HideProcessing(BusinessLogic_OnHideProcessing);
                        l_listViewForResults.OnShowProcessing += new ListViewForResults.ShowProcessing(BusinessLogic_OnShowProcessing);
                        l_listViewForResults.OnResultRequest += new ListViewForResults.requestResultObjectEventHandler(m_OnResultRequest);
                        l_listViewForResults.OnStartItemPreview += new ListViewForResults.StartItemPreview(ListViewForResults_OnStartItemPreview);
                        l_listViewForResults.OnContextMenuRequest += new ListViewForResults.requestContextMenuObjEventHandler(f_listViewForResults_OnContextMenuRequest);
                        l_listViewForResults.OnLanguageChanged(MessageClass.SELECTED_LANGUAGE);
                    }
                }
                CustomTabSearchResult.BringToFront();

                // With a single result page, the selection handler is called directly for that
                // page, because no tab switch will run it.
                if (CustomTabSearchResult.TabPages.Count == 1)
                {
                    CustomTabSearchResult_SelectedIndexChanged(CustomTabSearchResult, null);
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "DataTableCreated", ex);
            }
        }

        /// <summary>
        /// Turns a table name into the text of its tab by looking up a resource key. For example,
        /// "mail" becomes the key "COMMON_TABPAGE_MAIL". A name that already begins with the prefix
        /// is used as the key unchanged, and is not upper-cased.
        /// </summary>
        private string GetTabPageText(string tableName)
        {
            string prefix = "COMMON_TABPAGE_";
            try
            {
                if (!(tableName.StartsWith(prefix)))
                    tableName = prefix + tableName.ToUpper();
                return ResourceFetcher.GetStringValue(tableName);
            }
            catch (Exception ex)
            {
                // Any failure, such as a null table name, is logged and gives an empty tab text
                // rather than an exception.
                LogError(CLASS_NAME, "GetTabPageText", ex);
                return string.Empty;
            }
            finally
            {
                prefix = null;
            }
        }

        /// <summary>
        /// Passes a list view's request for a context menu on to the OngettingContextMenuObj
        /// subscriber. With no subscriber the list view gets null.
        /// </summary>
        ContextMenuStrip f_listViewForResults_OnContextMenuRequest()
        {
            if (OngettingContextMenuObj != null)
            {
                return OngettingContextMenuObj();
            }

            return null;
        }

        /// <summary>
        /// List views raise this event from their own context. Invoke runs StartItemPreview on the
        /// UI thread and blocks the caller until the preview has been set up.
        /// </summary>
        void ListViewForResults_OnStartItemPreview(object p_item)
        {
            try
            {
                this.Invoke(new delegate_RowSelectionChanged(StartItemPreview), new object[] { p_item });
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "ListViewForResults_OnStartItemPreview", ex);
            }
            finally
            {
                p_item = null;
            }
        }

        #endregion

        #region HELPER METHODS

        /// <summary>
        /// Gives a grid column filter the highlight colour for both trace colours and sets the
        /// filter mode to BOTH. Errors are logged and the filter is left as it was.
        /// </summary>
        void SetColumnFilterBackColor(CG.Controls.Grid.Filter.FilterBase filter)
        {
            try
            {
                filter.TraceSettings.BackColor1 = MessageClass.m_textHighlightColor;
                filter.TraceSettings.BackColor2 = MessageClass.m_textHighlightColor;
                filter.FilterMode = CG.Controls.Grid.Filter.EnFiltermode.BOTH;
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "SetColumnFilterBackColor", ex);
            }
        }
        #endregion


        #region OWNERDRAW HELPER METHODS

        /// <summary>
        /// Adds one to the number shown in a label. For example, "12" becomes "13". Text that does
        /// not parse as an integer, such as an empty label, restarts the count at 1.
        /// </summary>
        private void IncreaseFoundCount(Label p_lblFound)
        {
            try
            {
                int l_intFound;
                if (int.TryParse(p_lblFound.Text, out l_intFound))
                {
                    l_intFound++;
                }
                else
                {
                    l_intFound = 1;
                }

                p_lblFound.Text = l_intFound.ToString();
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "IncreaseFoundCount", ex);
            }
        }
        #endregion


        #region GET SELECTED OBJECT
        /// <summary>
        /// Gathers the selected item objects from every result tab, not only the visible one. Pages
        /// whose first control is not a ListViewForResults are skipped.
        /// </summary>
        private ArrayList getSelectedItemObjects()
        {
            ArrayList l_alSelectedIDs = null;
            try
            {
                if (CustomTabSearchResult.InvokeRequired)
                {
                    // Off the UI thread, the same method runs through Invoke, and its list is cast
                    // back and returned.
                    l_alSelectedIDs = (ArrayList)this.Invoke(new delegate_getSelectedItem(getSelectedItemObjects));
                }
                else
                {
                    l_alSelectedIDs = new ArrayList();
                    Control ctl;
                    foreach (TabPage l_ResultTab in CustomTabSearchResult.TabPages)
                    {
                        ctl = l_ResultTab.Controls[0];
                        if (ctl is ListViewForResults)
                        {
                            l_alSelectedIDs.AddRange((ctl as ListViewForResults).GetSelectedItemObjects());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "addTreeListRow", ex);
            }

            // The list is created only on the UI path. If an exception is thrown first, the result
            // can be null or can hold only the tabs read before the error.
            return l_alSelectedIDs;
        }

        /// <summary>
        /// Returns the current selection of the visible result tab only. The list starts empty, so
        /// the caller gets an empty list when the visible page holds no result list view, or when
        /// an error such as a missing selected tab is logged.
        /// </summary>
        private ArrayList getCurrentSelectedItemObject()
        {
            ArrayList l_lstSelectedIDs = new ArrayList();
            try
            {
                if (CustomTabSearchResult.InvokeRequired)
                {
                    l_lstSelectedIDs = (ArrayList)this.Invoke(new delegate_getSelectedItem(getCurrentSelectedItemObject));
                }
                else
                {
                    Control ctl = CustomTabSearchResult.SelectedTab.Controls[0];
                    if (ctl is ListViewForResults)
                    {
                        l_lstSelectedIDs = (ctl as ListViewForResults).GetCurrentSelectedItemObject();
                    }
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "getCurrentSelectedItemObject", ex);
            }

            return l_lstSelectedIDs;
        }
        #endregion

        #region ATTACHMENT PREVIEW HANDLING

        /// <summary>
        /// Shows the preview for one result item. The type of item chooses the mail, attachment or
        /// contact preview. A null item clears the preview panel.
        /// </summary>
        private void StartItemPreview(object p_item)
        {
            string l_strItemTypeName = null;
            try
            {
                // The temporary files of the previously previewed mail are deleted on a
                // thread-pool thread before anything else. This also happens for a null item or a
                // non-mail item.
                ThreadPool.QueueUserWorkItem(new WaitCallback(m_objBusinessLogicLayer.DeleteTemporaryCaseFiles), m_PreviouslySelectedMailsEmlFilePath);

                if (null == p_item)
                {
                    splitContainer1.Panel2.Controls.Clear();
                    return;
                }
                // The type name is kept for the hide-processing call in finally. It stays null
                // when the item is null or the method fails before this line.
                l_strItemTypeName = p_item.GetType().Name;

                if (p_item is Mail)
                {
                    Mail l_objMail = null;
                    l_objMail = p_item as Mail;
                    // Records this mail's EML path, so the next call to StartItemPreview deletes
                    // its temporary files.
                    m_PreviouslySelectedMailsEmlFilePath = l_objMail.m_strEMLFilePath;
                    try
                    {
                        ShowMailPreviewTabControl();
                        m_MailPreviewTabControl.SetObjectToView(l_objMail);
                        l_objMail = null;
                    }
                    catch (Exception ex)
                    {
                        LogError(CLASS_NAME, "StartItemPreview", ex);
                    }
                    finally
                    {
                        l_objMail = null;
                    }
                }

                // Each type test is separate. An item object that matched no test leaves the
                // preview panel unchanged, but the hide-processing call still runs.
                if (p_item is Attachment)
                {
                    Attachment l_objAttachment = null;
                    try
                    {
                        l_objAttachment = p_item as Attachment;
                        ShowAttachmentPreviewTabControl(l_objAttachment);
                    }
                    catch (Exception ex)
                    {
                        LogError(CLASS_NAME, "StartItemPreview", ex);
                    }
                    finally
                    {
                        l_objAttachment = null;
                    }
                }

                if (p_item is ContactItem)
                {
                    ContactItem l_objContactItem = null;
                    l_objContactItem = p_item as ContactItem;
                    try
                    {
                        ShowContactPreviewTabControl();
                        m_ContactPreviewTabControl.SetObjectToView(l_objContactItem);
                        l_objContactItem = null;
                    }
                    catch (Exception ex)
                    {
                        LogError(CLASS_NAME, "StartItemPreview", ex);
                    }
                    finally
                    {
                        l_objContactItem = null;
                    }
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "StartItemPreview", ex);
            }
            finally
            {
                p_item = null;
                // Runs on every path, including the early return for a null item, so the
                // processing indicator started for the preview is always hidden.
                BusinessLogic_OnHideProcessing(l_strItemTypeName);
            }
        }

        /// <summary>
        /// Builds the mail preview control on first use and wires it up once. After that the same
        /// instance is reused, and only its placement in the preview panel is checked again.
        /// </summary>
        private void ShowMailPreviewTabControl()
        {
            try
            {
                if (null == m_MailPreviewTabControl)
                {
                    m_MailPreviewTabControl = new SysMailPreviewTabControl(AppStoragePath, PreviewFolderPath);
                    m_MailPreviewTabControl.TabsVisibility = m_MailTabsVisibility;
                    m_MailPreviewTabControl.SplitterOrientation = Orientation.Horizontal;
                    // The request-item handler is shared with the attachment preview control.
                    // Highlighted HTML and highlight tokens both come from the business layer.
                    m_MailPreviewTabControl.OnRequestItem += new SysPreviewTabControl.RequestItem(m_AttachmentPreviewTabControl_OnRequestItem);
                    m_MailPreviewTabControl.OnGetHighlightedHtmlBody += new SysPreviewTabControl.GetHighlightedHtmlBody(m_objBusinessLogicLayer.displayHtmlBodyForEmailPreview);
                    m_MailPreviewTabControl.OnGetHighlightTokens += m_MailPreviewTabControl_OnGetHighlightTokens;
                    m_MailPreviewTabControl.OnHideProcessing += new SysPreviewTabControl.HideProcessing(m_MailList_OnHideProcessing);
                    m_MailPreviewTabControl.OnShowProcessing += new SysPreviewTabControl.ShowProcessing(m_MailList_OnShowProcessing);
                    Preview_SetProperties();
                    m_MailPreviewTabControl.OnLanguageChanged(MessageClass.SELECTED_LANGUAGE);
                }
                // The comparison ignores case. The preview is placed in the panel only while the
                // mail result tab is selected, so a mail item sent while another tab is visible
                // updates the control without showing it.
                if (string.Compare(CustomTabSearchResult.SelectedTab.Name, (ControlNames.tabPage + MessagingItemType.MAIL).ToUpper(),true) == 0)
                {
                    splitContainer1.Panel2.Controls.Clear();
                    splitContainer1.Panel2.Controls.Add(m_MailPreviewTabControl);
                    m_MailPreviewTabControl.Dock = DockStyle.Fill;
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "ShowMailPreviewTabControl", ex);
            }
        }

        /// <summary>
        /// Gives the mail preview the highlight tokens for mail results, so matches are marked in
        /// the preview.
        /// </summary>
        private Dictionary<string, HighlightTokens[]> m_MailPreviewTabControl_OnGetHighlightTokens()
        {
            return m_objBusinessLogicLayer.GetHighlightTokens(MessagingItemType.MAIL);
        }

        /// <summary>
        /// Creates and wires the attachment preview control. It starts with the mail tab
        /// visibility, which ShowAttachmentPreviewTabControl replaces for each item type it
        /// handles.
        /// </summary>
        private void CreateAttachmentPreviewTabControl()
        {
            try
            {
                m_AttachmentPreviewTabControl = new SysAttachmentPreviewTabControl(AppStoragePath, PreviewFolderPath);
                m_AttachmentPreviewTabControl.TabsVisibility = m_MailTabsVisibility;
                m_AttachmentPreviewTabControl.OnRequestItem += new SysPreviewTabControl.RequestItem(m_AttachmentPreviewTabControl_OnRequestItem);
                m_AttachmentPreviewTabControl.OnGetHighlightedHtmlBody += new SysPreviewTabControl.GetHighlightedHtmlBody(m_objBusinessLogicLayer.displayHtmlBodyForEmailPreview);
                m_AttachmentPreviewTabControl.OnGetHighlightTokens += m_AttachmentPreviewTabControl_OnGetHighlightTokens;
                m_AttachmentPreviewTabControl.OnHideProcessing += new SysPreviewTabControl.HideProcessing(m_MailList_OnHideProcessing);
                m_AttachmentPreviewTabControl.OnShowProcessing += new SysPreviewTabControl.ShowProcessing(m_MailList_OnShowProcessing);
                Preview_SetProperties();
                m_AttachmentPreviewTabControl.OnLanguageChanged(MessageClass.SELECTED_LANGUAGE);
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "CreateAttachmentPreviewTabControl", ex);
            }
        }


        /// <summary>
        /// Gives the attachment preview the highlight tokens for attachment results rather than
        /// those for mails.
        /// </summary>
        private Dictionary<string, HighlightTokens[]> m_AttachmentPreviewTabControl_OnGetHighlightTokens()
        {
            return m_objBusinessLogicLayer.GetHighlightTokens(MessagingItemType.ATTACHMENT);
        }

        /// <summary>
        /// Shows one attachment in the attachment preview, first setting which preview tabs are
        /// visible for the kind of item inside it.
        /// </summary>
        private void ShowAttachmentPreviewTabControl(Attachment p_objAttachment)
        {
            try
            {
                if (null == m_AttachmentPreviewTabControl)
                {
                    CreateAttachmentPreviewTabControl();
                }
                // If construction threw before the field was assigned, the field is still null.
                // The error has already been logged, so the method returns without showing
                // anything.
                if (null == m_AttachmentPreviewTabControl)
                {
                    return;
                }
                if (p_objAttachment != null)
                {
                    // The visible tabs depend on the kind of item inside the attachment. Embedded
                    // messages use the attachment tab settings, contacts these with the contact
                    // tabs added, and other types use the mail tab settings.
                    switch (p_objAttachment.Attachment_ID.m_objItemType)
                    {
                        case IPMClassType.ContactItem:
                            // The contact layout copies every attachment tab setting and also
                            // switches on both contact views.
                            SysPreviewTabControl.TabsVisibilityDetails l_contactTabsVisibility = new SysPreviewTabControl.TabsVisibilityDetails();
                            l_contactTabsVisibility.ContactView = true;
                            l_contactTabsVisibility.ContactPropertyView = true;
                            l_contactTabsVisibility.AttachmentPropertiesView = m_AttachmentTabsVisibility.AttachmentPropertiesView;
                            l_contactTabsVisibility.AttachmentView = m_AttachmentTabsVisibility.AttachmentView;
                            l_contactTabsVisibility.CommentsView = m_AttachmentTabsVisibility.CommentsView;
                            l_contactTabsVisibility.EmailHopView = m_AttachmentTabsVisibility.EmailHopView;
                            l_contactTabsVisibility.HexView = m_AttachmentTabsVisibility.HexView;
                            l_contactTabsVisibility.HTMLView = m_AttachmentTabsVisibility.HTMLView;
                            l_contactTabsVisibility.MailPropertiesView = m_AttachmentTabsVisibility.MailPropertiesView;
                            l_contactTabsVisibility.MessageHeaderView = m_AttachmentTabsVisibility.MessageHeaderView;
                            l_contactTabsVisibility.MIMEView = m_AttachmentTabsVisibility.MIMEView;
                            l_contactTabsVisibility.NormalMailView = m_AttachmentTabsVisibility.NormalMailView;
                            l_contactTabsVisibility.RTFView = m_AttachmentTabsVisibility.RTFView;
                            m_AttachmentPreviewTabControl.ShowTabs(l_contactTabsVisibility);
                            break;
                        case IPMClassType.EmbeddedMsg:
                            m_AttachmentPreviewTabControl.ShowTabs(m_AttachmentTabsVisibility);
                            break;
                        // Ink notes and mobile messages do not call ShowTabs, so the tab layout
                        // set for the previous attachment stays in place.
                        case IPMClassType.InkNote:
                            break;
                        case IPMClassType.MobileMessage:
                            break;
                        default:
                            m_AttachmentPreviewTabControl.ShowTabs(m_MailTabsVisibility);
                            break;
                    }

                    m_AttachmentPreviewTabControl.SetObjectToView(p_objAttachment);
                }
                // The panel is switched only while the attachment result tab is selected. This
                // also happens for a null attachment, which shows the control without giving it a
                // new object.
                if (string.Compare(CustomTabSearchResult.SelectedTab.Name, (ControlNames.tabPage + MessagingItemType.ATTACHMENT).ToUpper(), true) == 0)
                {
                    splitContainer1.Panel2.Controls.Clear();
                    splitContainer1.Panel2.Controls.Add(m_AttachmentPreviewTabControl);
                    m_AttachmentPreviewTabControl.Dock = DockStyle.Fill;
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "ShowAttachmentPreviewTabControl", ex);
            }
            finally
            {
                p_objAttachment = null;
            }
        }


        #endregion
    }
}
