/*
 * Connects the search result tabs to their preview panes, turns busy and ready signals from the
 * business logic and the preview controls into enabled or disabled result lists and a progress
 * image, and keeps the colours and layout of the search input tabs. Busy signals raise the host's
 * OnShowProcessing and disable the list panel of the named result tab. Ready signals re-enable it
 * and, through the business-logic path, step a shared reference count that decides when the
 * progress image shows or hides. Background callers reach the UI through Invoke, which waits, or
 * BeginInvoke, which only queues; several helpers call themselves back through Invoke when
 * InvokeRequired. Per-tab colours are stored with SaveCurrentTabColor and read back with
 * GetCurrentTabColor when a search tab is selected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.IO.IsolatedStorage;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Windows.Forms;
using SysFramework.Tools.SysMVPCommon;
using PrinoVex.ISearch;
using SelriVel.UI.MailPreview;
using SysFramework.Widgets.SysMessagingPreviewList.TabControls;

namespace SelriVel.Tools.SearchUI
{
    public partial class SearchUserControl : MVPUserControlView
    {
        #region Private Method
        /// <summary>
        /// Creates the contact preview on first use and reuses it afterwards. It then docks the
        /// preview into the right-hand panel only while the contact result tab is selected.
        /// </summary>
        private void ShowContactPreviewTabControl()
        {
            try
            {
                if (m_ContactPreviewTabControl == null)
                {
                    m_ContactPreviewTabControl = new SysContactPreviewTabControl();
                    // Contact previews load their items through the same handler as attachment
                    // previews, so both resolve IDs through m_OnResultRequest.
                    m_ContactPreviewTabControl.OnRequestItem += m_AttachmentPreviewTabControl_OnRequestItem;

                    //Highlight Word in preview
                    m_ContactPreviewTabControl.OnGetHighlightTokens += m_ContactPreviewTabControl_OnGetHighlightTokens;

                    m_ContactPreviewTabControl.OnHideProcessing += m_MailList_OnHideProcessing;
                    m_ContactPreviewTabControl.OnShowProcessing += m_MailList_OnShowProcessing;

                    // Runs only when the control is first created, so the shared preview paths are
                    // in place before it is used.
                    Preview_SetProperties();

                    m_ContactPreviewTabControl.OnLanguageChanged(MessageClass.SELECTED_LANGUAGE);
                }

                // The comparison ignores case, so a tab name that differs from
                // ControlNames.tabPage + "CONTACTITEM" only in letter case still matches. The
                // panel is cleared first so this preview is the only control it holds.
                if (string.Compare(CustomTabSearchResult.SelectedTab.Name, (ControlNames.tabPage + MessagingItemType.CONTACTITEM).ToUpper(), true) == 0)
                {
                    splitContainer1.Panel2.Controls.Clear();
                    splitContainer1.Panel2.Controls.Add(m_ContactPreviewTabControl);
                    m_ContactPreviewTabControl.Dock = DockStyle.Fill;
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "ShowContactPreviewTabControl", ex);
            }
        }
        /// <summary>
        /// Supplies the words to highlight in a contact preview, asking the business layer for the
        /// tokens of CONTACTITEM results only.
        /// </summary>
        private Dictionary<string, HighlightTokens[]> m_ContactPreviewTabControl_OnGetHighlightTokens()
        {
            return m_objBusinessLogicLayer.GetHighlightTokens(MessagingItemType.CONTACTITEM);
        }

        /// <summary>
        /// Copies four paths from this control into properties reached through the preview control
        /// types. Each copy happens only when this control's value is non-empty and the target is
        /// still empty. The first non-empty value that is set therefore stays, and later calls
        /// never overwrite it.
        /// </summary>
        private void Preview_SetProperties()
        {
            try
            {
                if (!string.IsNullOrEmpty(Image_NoPreviewAvailableFilePath))
                {
                    if (string.IsNullOrEmpty(SysPreviewTabControl.Image_NoPreviewAvailableFilePath))
                    {
                        SysPreviewTabControl.Image_NoPreviewAvailableFilePath = Image_NoPreviewAvailableFilePath;
                    }
                }

                if (!string.IsNullOrEmpty(AppStoragePath))
                {
                    if (string.IsNullOrEmpty(SysPreviewTabControl.AppDestinationPath))
                    {
                        SysPreviewTabControl.AppDestinationPath = AppStoragePath;
                    }
                }

                if (!string.IsNullOrEmpty(AttachmentIconPathXML))
                {
                    if (string.IsNullOrEmpty(SysMailPreviewTabControl.AttachmentIconPathXML))
                    {
                        SysMailPreviewTabControl.AttachmentIconPathXML = AttachmentIconPathXML;
                    }
                }

                if (!string.IsNullOrEmpty(PreviewFolderPath))
                {
                    if (string.IsNullOrEmpty(SysPreviewTabControl.PreviewFolderPath))
                    {
                        SysPreviewTabControl.PreviewFolderPath = PreviewFolderPath;
                    }
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "Preview_SetProperties", ex);
            }
        }

        /// <summary>
        /// Turns an item ID from a preview control into the item itself through the
        /// m_OnResultRequest delegate's out parameter. A null ID returns null without calling the
        /// delegate. If the delegate throws, the error is logged and the method returns whatever
        /// messagingItem held at that point.
        /// </summary>
        private object m_AttachmentPreviewTabControl_OnRequestItem(Object p_itemID)
        {
            Object messagingItem = null;
            try
            {
                if (p_itemID != null)
                {
                    m_OnResultRequest(p_itemID, out messagingItem);
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "m_AttachmentPreviewTabControl_OnRequestItem", ex);
            }
            finally
            {
                p_itemID = null;
            }
            return messagingItem;
        }

        private void m_MailList_OnHideProcessing(string p_itemType)
        {
            try
            {
                // True here means neither the mail preview nor the attachment preview is busy, or
                // is not created. Only then is the host told to leave the busy state, so a
                // still-running preview keeps it busy.
                bool isPreviewIdle = false;

                if ((m_MailPreviewTabControl == null || !m_MailPreviewTabControl.IsBusy))
                {
                    isPreviewIdle = true;
                }
                else
                {
                    isPreviewIdle = false;
                }

                // A busy attachment preview forces the flag to false; if it is idle or absent, the
                // value from the mail check stands.
                if ((m_AttachmentPreviewTabControl == null || !m_AttachmentPreviewTabControl.IsBusy))
                {
                    isPreviewIdle = isPreviewIdle;
                }
                else
                {
                    isPreviewIdle = false;
                }

                if (isPreviewIdle)
                {
                    if (OnHideProcessing != null)
                        OnHideProcessing();
                }

                // The list panel of the tab for p_itemType is re-enabled whether or not the host
                // was told to leave the busy state. Invoke makes the calling thread wait until the
                // UI thread has done this.
                this.Invoke(new delegate_enableResultSet(this.enableResultSet_UI), p_itemType);
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "m_MailList_OnHideProcessing", ex);
            }
            finally
            {
                p_itemType = null;
            }
        }

        /// <summary>
        /// Enters the busy state for a preview. Unlike BusinessLogic_OnShowProcessing, it does not
        /// touch the progress-indicator count, so the progress image is left as it is.
        /// </summary>
        private void m_MailList_OnShowProcessing(string p_itemType)
        {
            try
            {
                if (OnShowProcessing != null)
                    OnShowProcessing();

                // disableResultSet_UI fits delegate_enableResultSet because both take a single
                // table-name string.
                this.Invoke(new delegate_enableResultSet(this.disableResultSet_UI), p_itemType);
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "m_MailList_OnShowProcessing", ex);
            }
            finally
            {
                p_itemType = null;
            }
        }

        /// <summary>
        /// Maps the selected result tab to a MessagingItemType by dropping the ControlNames.tabPage
        /// prefix from its name. For example, the prefix followed by "Mail" leaves "Mail", which is
        /// upper-cased to "MAIL" and parsed. A name that does not parse makes Enum.Parse throw, and
        /// the error is logged. By then the preview panel has already been cleared, so it stays
        /// empty.
        /// </summary>
        private void CustomTabSearchResult_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (sender is TabControl)
                {
                    TabControl tabControl = sender as TabControl;
                    String selectedTabName = String.Empty;

                    if (tabControl.SelectedTab != null)
                    {
                        selectedTabName = tabControl.SelectedTab.Name;
                    }
                    else
                    {
                        return;
                    }

                    // Remove throws if the tab name is shorter than the prefix; the catch below
                    // logs it.
                    selectedTabName = selectedTabName.Remove(0, ControlNames.tabPage.Length);

                    // Clearing happens before the type is known. Item types without a case in the
                    // switch below therefore leave the preview area empty.
                    splitContainer1.Panel2.Controls.Clear();

                    if (string.IsNullOrEmpty(selectedTabName))
                    { return; }

                    MessagingItemType _mssgItemType = (MessagingItemType)Enum.Parse(typeof(MessagingItemType), selectedTabName.ToUpper());

                    switch (_mssgItemType)
                    {
                        case MessagingItemType.ATTACHMENT:
                            ShowAttachmentPreviewTabControl(null);
                            break;

                        case MessagingItemType.MAIL:
                            ShowMailPreviewTabControl();
                            break;

                        case MessagingItemType.CONTACTITEM:
                            ShowContactPreviewTabControl();
                            break;
                    }

                    selectedTabName = null;
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "CustomTabSearchResult_SelectedIndexChanged", ex);
            }
        }

        /// <summary>
        /// Prepares the preview folder, the tab colours and the visible search tabs when the
        /// control loads. MessageClass.str_AppFilePreviewPath is set only if the folder already
        /// exists or CreateFolderForPreView reports success; otherwise it keeps its earlier value.
        /// </summary>
        private void SearchUserControl_Load(object sender, EventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(m_PreviewFolderPath))
                {
                    if (Directory.Exists(m_PreviewFolderPath))
                    {
                        MessageClass.str_AppFilePreviewPath = m_PreviewFolderPath;
                    }
                    else
                    {
                        bool bCreatedPreviewFolder = CreateFolderForPreView(m_PreviewFolderPath);

                        if (bCreatedPreviewFolder == true)
                        {
                            MessageClass.str_AppFilePreviewPath = m_PreviewFolderPath;
                        }
                    }
                }

                // Initialisation of tabPages BackColor
                pnlFilter.BackColor = m_Control_Default_Color;
                pnlGlobalFilter.BackColor = m_Control_Default_Color;
                // Runs the expand button's click handler once at load, passing null for both
                // sender and event arguments.
                btnExpandQueryBuilder_Click(null, null);
                // The tab names are cached so the highlighting handlers can save colours for every
                // tab, including tabs removed just below.
                m_TabPage_GeneralSearch = tabPage_GeneralSearch.Name;
                m_TabPage_AdvanceSearch = tabPage_AdvanceSearch.Name;
                m_TabPage_PreDefinedSearch = tabPage_PreDefined.Name;

                #region Initialisation of tabPage Colors
                // All three tabs start with the default colour, so GetCurrentTabColor has an entry
                // for whichever tab is selected first.
                this.SaveCurrentTabColor(tabPage_GeneralSearch.Name, m_Control_Default_Color);
                this.SaveCurrentTabColor(tabPage_PreDefined.Name, m_Control_Default_Color);
                this.SaveCurrentTabColor(tabPage_AdvanceSearch.Name, m_Control_Default_Color);
                #endregion

                // Removing a page from TabPages does not destroy it. The tabPage_PreDefined and
                // tabPage_AdvanceSearch fields still refer to the pages, and the selection
                // handler's comparisons against them simply never match.
                if (m_ShowPreDefinedSearch == false)
                {
                    tabControl_Search.TabPages.Remove(tabPage_PreDefined);
                }

                if (m_ShowAdvanceSearch == false)
                {
                    tabControl_Search.TabPages.Remove(tabPage_AdvanceSearch);
                }

                this.ShowOrHideTopCheckBox(false);
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "SearchUserControl_Load", ex);
            }
        }

        public delegate void ShowOrHideTopCheckBoxDelegate(bool Visible);
        /// <summary>
        /// Sets the visibility of the check-all box. When called from a background thread it
        /// re-enters itself on the UI thread through Invoke and waits for that call to finish.
        /// </summary>
        private void ShowOrHideTopCheckBox(bool Visible)
        {
            string Func = "ShowOrHideTopCheckBox";
            try
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new ShowOrHideTopCheckBoxDelegate(this.ShowOrHideTopCheckBox), Visible);
                }
                else
                {
                    checkAllItem.Visible = Visible;
                }

            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, Func, ex);
            }
        }

        /// <summary>
        /// Unlike m_MailList_OnHideProcessing, this raises the host's ready event without checking
        /// whether a preview is still busy. It then goes through EnableResultSet, which also steps
        /// the progress count down.
        /// </summary>
        private void BusinessLogic_OnHideProcessing(string p_tableName)
        {
            try
            {
                //Leave busy state - i.e. go in ready state
                if (OnHideProcessing != null)
                    OnHideProcessing();

                EnableResultSet(p_tableName);
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "BusinessLogic_OnHideProcessing", ex);
            }
        }

        /// <summary>
        /// Both steps are queued with BeginInvoke, so the caller does not wait and the UI thread
        /// runs them in the order they were posted. The logged counter is read before the queued
        /// decrement has run.
        /// </summary>
        private void EnableResultSet(string p_tableName)
        {
            try
            {
                BeginInvoke(new delegate_enableResultSet(this.enableResultSet_UI), p_tableName);
                LogInfo(CLASS_NAME, "EnableResultSet", "p_tableName: " + p_tableName + ", m_referenceCountProgressIndicator = : " + m_referenceCountProgressIndicator);
                BeginInvoke(new delegate_showProgressIndicatorImage(this.showProgressIndicatorImage), false);
            }
            catch (Exception ex)
            {

                LogError(CLASS_NAME, "EnableResultSet", ex);
            }
        }

        /// <summary>
        /// Finds the result tab by the key ControlNames.tabPage + p_tableName. The null check
        /// covers a name with no matching tab, which leaves every control unchanged.
        /// </summary>
        private void enableResultSet_UI(string p_tableName)
        {
            try
            {
                TabPage tabPage = CustomTabSearchResult.TabPages[ControlNames.tabPage + p_tableName];

                if (tabPage != null)
                {
                    enableDisableControls(tabPage.Controls, true);
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "enableResultSet_UI", ex);
            }
        }

        /// <summary>
        /// Goes through only the direct children of the collection and changes only
        /// ListViewForResults controls whose panelListView is set. An exception from one control is
        /// swallowed so the loop still reaches the others.
        /// </summary>
        private void enableDisableControls(Control.ControlCollection p_controlCollection, bool p_enable)
        {
            try
            {
                foreach (Control control in p_controlCollection)
                {
                    try
                    {
                        if (control is ListViewForResults && (control as ListViewForResults).panelListView != null)
                        {
                            (control as ListViewForResults).panelListView.Enabled = p_enable;
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "enableDisableControls", ex);
            }
        }

        /// <summary>
        /// Keeps a count of running operations so the progress image changes only on the first show
        /// and the last hide. Starting at 0, a show makes it visible and raises the count to 1, and
        /// a second show raises it to 2 without changes. A hide lowers it to 1 without changes. A
        /// further hide lowers it to 0 and hides the image. An extra hide would give -1, which is
        /// reset to 0, and the image is hidden again.
        /// </summary>
        private void showProgressIndicatorImage(bool p_enable)
        {
            bool isVisible = false;

            try
            {
                if (p_enable == false)
                {
                    Interlocked.Decrement(ref m_referenceCountProgressIndicator);

                    if (0 >= m_referenceCountProgressIndicator)
                    {
                        isVisible = true;
                        lock (m_ProgressIndicatorLock)
                        {
                            m_referenceCountProgressIndicator = 0;
                        }
                    }
                    else
                    {
                        isVisible = false;
                    }
                }
                else
                {
                    if (0 >= m_referenceCountProgressIndicator)
                    {
                        isVisible = true;
                    }
                    else
                    {
                        isVisible = false;
                    }

                    // The visibility test uses the count before this increment, so only the call
                    // that starts from zero or below shows the image.
                    Interlocked.Increment(ref m_referenceCountProgressIndicator);
                }

                if (isVisible)
                {
                    pictureBoxProgressIndicator.Visible = p_enable;
                    pictureBoxProgressIndicator.BringToFront();
                }
                LogInfo(CLASS_NAME, "showProgressIndicatorImage", "m_referenceCountProgressIndicator = : " + m_referenceCountProgressIndicator);
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "showProgressIndicatorImage", ex);
            }
        }

        /// <summary>
        /// Enters the busy state for a business-logic operation. It raises the host's busy event,
        /// then disables that table's results and counts the operation in the progress indicator.
        /// </summary>
        private void BusinessLogic_OnShowProcessing(string p_tableName)
        {
            try
            {
                //Entering busy state - i.e. some operation is going on
                if (OnShowProcessing != null)
                    OnShowProcessing();

                DisableResultSet(p_tableName);
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "BusinessLogic_OnShowProcessing", ex);
            }
        }

        /// <summary>
        /// The disabling runs through Invoke, so the result list is disabled before this returns.
        /// The progress increment is only queued with BeginInvoke and runs later on the UI thread.
        /// </summary>
        private void DisableResultSet(string p_tableName)
        {
            try
            {
                this.Invoke(new delegate_enableResultSet(this.disableResultSet_UI), p_tableName);

                LogInfo(CLASS_NAME, "DisableResultSet", "p_tableName: " + p_tableName + ", m_referenceCountProgressIndicator = : " + m_referenceCountProgressIndicator);
                BeginInvoke(new delegate_showProgressIndicatorImage(this.showProgressIndicatorImage), true);
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "DisableResultSet", ex);
            }
        }

        private void disableResultSet_UI(string p_tableName)
        {
            try
            {
                TabPage tabPage = CustomTabSearchResult.TabPages[ControlNames.tabPage + p_tableName];

                if (tabPage != null)
                {
                    enableDisableControls(tabPage.Controls, false);
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "disableResultSet_UI", ex);
            }
        }

        /// <summary>
        /// Queues the label update on the UI thread so that callers on any thread return at once.
        /// </summary>
        private void DataTableUpdated(int p_start, int p_end)
        {
            try
            {
                BeginInvoke(new delegate_dataTableUpdated(dataTable_UpdateIndexPositions_UI), p_start, p_end);
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "DataTableUpdated", ex);
            }
        }

        /// <summary>
        /// Writes the first and last row positions of the shown page as text; for example, 1 and 50
        /// become "1" and "50".
        /// </summary>
        private void dataTable_UpdateIndexPositions_UI(int p_start, int p_end)
        {
            try
            {
                lblStartIndex.Text = Convert.ToString(p_start);
                lblEndIndex.Text = Convert.ToString(p_end);
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "dataTable_UpdateIndexPositions_UI", ex);
            }
        }

        /// <summary>
        /// Load search by keyword results
        /// </summary>
        public void LoadKeywordResults(String keyword, String path)
        {
            try
            {
                // Any running search is stopped before the keyword results are processed.
                StopSearch(false);

                // Without a business layer the start event and the processing are skipped, but
                // SearchCompleted and the finally block still run. OnProcessKeywordComplete can
                // therefore be raised without a matching OnProcessKeywordStart.
                if (m_objBusinessLogicLayer != null)
                {
                    if (OnProcessKeywordStart != null)
                        OnProcessKeywordStart();

                    EnableAddKeywordsButton(false);
                    m_objBusinessLogicLayer.ProcessKeyWordSearchResult(keyword, path);
                }

                SearchCompleted();
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "LoadKeywordResults", ex);
            }
            finally
            {
                // Runs even after an error, so the add-keywords button is never left disabled by
                // this method.
                EnableAddKeywordsButton(true);

                if (OnProcessKeywordComplete != null)
                    OnProcessKeywordComplete();
            }
        }

        public delegate void EnableAddKeywordsButtonDelegate(bool Enable);

        /// <summary>
        /// Enables or disables the add-keywords button, moving to the UI thread through Invoke when
        /// needed. Any exception is swallowed without logging.
        /// </summary>
        private void EnableAddKeywordsButton(bool Enable)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new EnableAddKeywordsButtonDelegate(EnableAddKeywordsButton), Enable);
                }
                else
                {
                    this.toolStripBtn_AddKeywords.Enabled = Enable;
                }
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Shows the keyword dialog modally, then passes its CSV file name and keyword list on when
        /// at least one is non-empty. The other value may be empty. A form shown with ShowDialog is
        /// not disposed when it closes, so it is disposed here.
        /// </summary>
        private void toolStripBtn_AddKeywords_Click(object sender, EventArgs e)
        {
            KeywordForm frmObj = new KeywordForm();
            frmObj.ShowDialog();
            if (!String.IsNullOrEmpty(frmObj.CSVFileName) || !String.IsNullOrEmpty(frmObj.KeywordList))
            {
                if (KeywordCSVNameAndKeywordList != null)
                {
                    KeywordCSVNameAndKeywordList(frmObj.CSVFileName, frmObj.KeywordList);
                }
            }
            frmObj.Dispose();
        }

        /// <summary>
        /// Applies the shared highlighting colour to the search tool strip and saves it for all
        /// three search tabs. Later tab switches then read this colour back in
        /// tabControl_Search_SelectedIndexChanged.
        /// </summary>
        private void AdvanceSearchUserControl_SetHighlightingColorToParentControlEvent()
        {
            try
            {
                SetColorToSearchToolStrip(MessageClass.m_ControlHighlightingColor);
                this.SaveCurrentTabColor(m_TabPage_GeneralSearch, MessageClass.m_ControlHighlightingColor);
                this.SaveCurrentTabColor(m_TabPage_PreDefinedSearch, MessageClass.m_ControlHighlightingColor);
                this.SaveCurrentTabColor(m_TabPage_AdvanceSearch, MessageClass.m_ControlHighlightingColor);
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "AdvanceSearchUserControl_SetHighlightingColorToParentControlEvent", ex);
            }
        }

        public delegate void SetColorToSearchToolStripDelegate(Color p_Color);
        /// <summary>
        /// Checks InvokeRequired on the tool strip itself and re-enters through that control's
        /// Invoke when needed.
        /// </summary>
        private void SetColorToSearchToolStrip(Color p_Color)
        {
            try
            {
                if (this.toolStripSearch.InvokeRequired)
                {
                    this.toolStripSearch.Invoke(new SetColorToSearchToolStripDelegate(SetColorToSearchToolStrip), p_Color);
                }
                else
                {
                    toolStripSearch.BackColor = p_Color;
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "SetColorToSearchToolStrip", ex);
            }
        }

        /// <summary>
        /// Saves the current height of row 2 before replacing it with ControlHeight as a
        /// percentage. AdvanceSearchUserControl_ControlExpandedEvent restores this saved value, so
        /// the collapse must come before the expand to give it a meaningful height.
        /// </summary>
        private void AdvanceSearchUserControl_ControlUnExpandedEvent(int ControlHeight)
        {
            try
            {
                m_Control_Prev_ExpansionHeight = tableLayoutLeftPanel.RowStyles[2].Height;
                SetHeight(ControlHeight, SizeType.Percent);
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "AdvanceSearchUserControl_ControlUnExpandedEvent", ex);
            }
        }

        private void AdvanceSearchUserControl_ControlExpandedEvent()
        {
            try
            {
                // The saved height is restored as an absolute size, whatever size type row 2 had
                // before the collapse.
                SetHeight(m_Control_Prev_ExpansionHeight, SizeType.Absolute);
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "AdvanceSearchUserControl_ControlExpandedEvent", ex);
            }
        }

        public delegate void SetHeightDelegate(float Height, SizeType sizeType);

        /// <summary>
        /// Applies one number both as the search tab control's pixel height and as row 2's height.
        /// Row 2 reads it as pixels in Absolute mode and as a percentage in Percent mode.
        /// Convert.ToInt32 rounds halves to even, so 12.5 becomes 12 and 13.5 becomes 14. Any other
        /// SizeType keeps the row's current type but still sets its height.
        /// </summary>
        private void SetHeight(float Height, SizeType sizeType)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new SetHeightDelegate(this.SetHeight), Height, sizeType);
                }
                else
                {
                    tabControl_Search.Height = Convert.ToInt32(Height);
                    if (sizeType == SizeType.Absolute)
                    {
                        tableLayoutLeftPanel.RowStyles[2].SizeType = System.Windows.Forms.SizeType.Absolute;
                    }
                    else if (sizeType == SizeType.Percent)
                    {
                        tableLayoutLeftPanel.RowStyles[2].SizeType = System.Windows.Forms.SizeType.Percent;
                    }
                    tableLayoutLeftPanel.RowStyles[2].Height = Height;
                }
            }
            catch (Exception ex)
            {
                // Errors here are logged under the name SetHeightToControl.
                LogError(CLASS_NAME, "SetHeightToControl", ex);
            }
        }

        private void btnSearchProgress_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Stopping from the advanced panel reuses the menu item's click handler, so both paths
        /// behave the same.
        /// </summary>
        private void AdvanceSearchUserControl_StopSearchClickedEvent()
        {
            stopSearchToolStripMenuItem_Click(null, null);
        }

        private void AdvanceSearchUserControl_StartSearchClickedEvent()
        {
            try
            {
                StartAdvanceSearch();
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "AdvanceSearchUserControl_StartSearchClickedEvent", ex);
            }
        }

        /// <summary>
        /// Does nothing unless SaveSearchBeforeNewSearch returns true. If the worker is still busy,
        /// the call only asks it to cancel and does not start a new search, so a later call is
        /// needed to start one.
        /// </summary>
        private void StartAdvanceSearch()
        {
            if (this.SaveSearchBeforeNewSearch())
            {
                if (m_AdvanceSearchBackGroundWorker.IsBusy)
                {
                    m_AdvanceSearchBackGroundWorker.CancelAsync();
                }
                else
                {
                    m_AdvanceSearchBackGroundWorker.RunWorkerAsync();
                }
            }
        }

        /// <summary>
        /// Follows the same save, cancel or start rule as StartAdvanceSearch, but uses the
        /// predefined-search worker.
        /// </summary>
        private void StartPreDefinedSearch()
        {
            if (this.SaveSearchBeforeNewSearch())
            {
                if (m_PreDefinedSearchBackGroundWorker.IsBusy)
                {
                    m_PreDefinedSearchBackGroundWorker.CancelAsync();
                }
                else
                {
                    m_PreDefinedSearchBackGroundWorker.RunWorkerAsync();
                }
            }
        }

        private void PreDefinedSearchUserControl_StartSearchClickedEvent()
        {
            StartPreDefinedSearch();
        }

        /// <summary>
        /// Builds the folder and reader filters for m_folderIdArray with a new QueryBuilderClass
        /// and returns its m_FolderFilters list. It returns null if building throws.
        /// </summary>
        private List<ISearch.Filter> PreDefinedSearchUserControl_GetSearchFolderIdsForPreDefinedSearchEvent()
        {
            QueryBuilderClass queryBuilder = new QueryBuilderClass();
            List<ISearch.Filter> filters = null;

            try
            {
                queryBuilder.AddFolderAndReaderFiltersToFiltersList(m_folderIdArray);
                filters = queryBuilder.m_FolderFilters;
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "PreDefinedSearchUserControl_GetSearchFolderIdsForPreDefinedSearchEvent", ex);
            }
            finally
            {
                queryBuilder = null;
            }

            return filters;
        }

        private void PreDefinedSearchUserControl_StopSearchClickedEvent()
        {
            stopSearchToolStripMenuItem_Click(null, null);
        }

        /// <summary>
        /// Reads the colour saved for the newly selected search tab and applies it to that tab's
        /// content. The tool strip then gets the same colour for every tab. A null SelectedTab
        /// throws on .Name, and the error is logged.
        /// </summary>
        private void tabControl_Search_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                {
                    Color curTabColor = GetCurrentTabColor(tabControl_Search.SelectedTab.Name);

                    if (tabControl_Search.SelectedTab == tabPage_PreDefined)
                    {
                        PreDefinedSearchUserControl.SetColor(curTabColor);
                    }
                    else if (tabControl_Search.SelectedTab == tabPage_AdvanceSearch)
                    {
                        AdvanceSearchUserControl.SetColor(curTabColor);
                    }
                    else if (tabControl_Search.SelectedTab == tabPage_GeneralSearch)
                    {
                        pnlFilter.BackColor = curTabColor;
                        pnlGlobalFilter.BackColor = curTabColor;
                        toolStripSearch.BackColor = curTabColor;
                    }

                    SetColorToSearchToolStrip(curTabColor);
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "tabControl_Search_SelectedIndexChanged", ex);
            }
        }

        /// <summary>
        /// Does the same as the advanced panel's highlighting handler: it colours the tool strip
        /// and saves the highlight colour for all three search tabs.
        /// </summary>
        private void PreDefinedSearchUserControl_SetHighlightingColorToParentControlEvent()
        {
            try
            {
                SetColorToSearchToolStrip(MessageClass.m_ControlHighlightingColor);
                this.SaveCurrentTabColor(m_TabPage_GeneralSearch, MessageClass.m_ControlHighlightingColor);
                this.SaveCurrentTabColor(m_TabPage_PreDefinedSearch, MessageClass.m_ControlHighlightingColor);
                this.SaveCurrentTabColor(m_TabPage_AdvanceSearch, MessageClass.m_ControlHighlightingColor);
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "PreDefinedSearchUserControl_SetHighlightingColorToParentControlEvent", ex);
            }
        }

        /// <summary>
        /// Builds the filters the same way as the predefined-search handler above, returning null
        /// if building throws.
        /// </summary>
        private List<ISearch.Filter> AdvanceSearchUserControl_GetSearchFolderIDsEvent()
        {
            List<ISearch.Filter> filters = null;
            QueryBuilderClass queryBuilder = null;

            try
            {
                queryBuilder = new QueryBuilderClass();
                queryBuilder.AddFolderAndReaderFiltersToFiltersList(m_folderIdArray);
                filters = queryBuilder.m_FolderFilters;
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "AdvanceSearchUserControl_GetSearchFolderIDsEvent", ex);
            }
            finally
            {
                queryBuilder = null;
            }

            return filters;
        }

        /// <summary>
        /// Get Original Field Name
        /// </summary>
        private string GetOriginalFieldName(string FieldName)
        {
            String ReturnFieldName = FieldName;
            try
            {
                // Maps the StartsWith and EndsWith variants to their base field; for example,
                // "Subject_EndsWith" becomes "Subject". Any other name, including null, is
                // returned unchanged. Matching is case-sensitive.
                switch (FieldName)
                {
                    case "Subject_StartsWith":
                    case "Subject_EndsWith":
                        ReturnFieldName = "Subject";
                        break;

                    case "Body_StartsWith":
                    case "Body_EndsWith":
                        ReturnFieldName = "Body";
                        break;
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "GetOriginalFieldName", ex);
            }
            return ReturnFieldName;
        }

        /// <summary>
        /// Stores the check-all state and applies it to the results under the keys "tabPageMail"
        /// and "tabPageAttachment" in m_resultTabPages. If a key is missing, TryGetValue leaves the
        /// page null and that null is still passed on.
        /// </summary>
        private void checkAllItem_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (checkAllItem.Checked)
                {
                    m_CheckAll = true;
                }
                else
                {
                    m_CheckAll = false;
                }
                TabPage mailPage = null;
                TabPage attachmentPage = null;
                m_resultTabPages.TryGetValue("tabPageMail", out mailPage);
                m_objBusinessLogicLayer.CheckOrUncheckedResults(mailPage, m_CheckAll);
                m_resultTabPages.TryGetValue("tabPageAttachment", out attachmentPage);
                m_objBusinessLogicLayer.CheckOrUncheckedResults(attachmentPage, m_CheckAll);
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "checkAllItem_CheckedChanged", ex);
            }
        }

        private void tabControl_Search_Resize(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Three flags, one per item kind, held in SearchDetails.objSearchIn.
        /// </summary>
        public class SearchIn
        {
            public Boolean Mails;
            public Boolean Attachments;
            public Boolean Contacts;
        }

        /// <summary>
        /// Holds the values for one field of a search, stored in
        /// SearchDetails.objDictFilterDetails. An unset objConjunction is NONE, because NONE is the
        /// enum's first value.
        /// </summary>
        public class FieldDetails
        {
            public string FieldName;
            public string SearchString;
            public Conjunction objConjunction;
            public string Category;
            public string SubCategory;
            public string RegexTemplate;
        }

        /// <summary>
        /// Used by StartSearchParams.searchType, SearchDetails.objSearchType and
        /// DisableControlsOnStartSearchDelegate.
        /// </summary>
        public enum SearchType
        {
            General,
            Advance,
            PreDefined,
            Both
        }

        public enum Conjunction
        {
            NONE,
            AND,
            OR
        }

        /// <summary>
        /// What BusinessLogic.StartSearch and StartRegularExprSearch run.
        /// </summary>
        public class StartSearchParams
        {
            /// <summary>
            /// An untyped ArrayList, so the type of its elements is not checked when items are
            /// added.
            /// </summary>
            public System.Collections.ArrayList objQueryBuilders;
            public ISearch.SearchMode objSearchMode;
            public SearchType searchType;
            public List<object> folderIdArray;
            public List<string> RegexFieldNames;
        }

        /// <summary>
        /// A search as AddLogEvent reports it: its fields and words, where and how it looked.
        /// </summary>
        public class SearchDetails
        {
            public Dictionary<string, FieldDetails> objDictFilterDetails;
            public SearchIn objSearchIn;
            public SearchType objSearchType;
        }

        /// <summary>
        /// Delegate types for passing calls to the UI thread through Invoke or BeginInvoke.
        /// delegate_enableResultSet serves both the enable and the disable methods because their
        /// signatures match.
        /// </summary>
        private delegate void delegate_update();
        private delegate string delegate_getGlobalFilter();
        private delegate void delegate_LoadFilters(string p_name, QueryBuilderClass p_objQueryBuilder);
        private delegate void delegate_createDataTable(DataTableWithPaging p_dataTableWithPaging, Dictionary<string, ClassDataTable.GridViewHeaderDetails> p_visibleColumnsDictionary);
        private delegate void delegate_RowSelectionChanged(object p_item);
        private delegate System.Collections.ArrayList delegate_getSelectedItem();
        private delegate void delegate_enableResultSet(string p_tableName);
        private delegate void delegate_showProgressIndicatorImage(bool p_enable);
        private delegate void delegate_dataTableUpdated(int p_start, int p_end);
        private delegate void DisableControlsOnStartSearchDelegate(SearchType p_searchType);
        private delegate void NoParamDelegate();
        private delegate void SelectSearchTabDelegate(TabPage p_TabPage);
        #endregion Private Methods

        #region Events
        /// <summary>
        /// Shows the check-all box and clears it. If it was checked, setting Checked to false
        /// raises CheckedChanged, which pushes the unchecked state to the mail and attachment
        /// results. The control is used directly, so this must run on the UI thread.
        /// </summary>
        private void ResetCheckAllItem()
        {
            checkAllItem.Visible = true;
            checkAllItem.Checked = false;
        }
        #endregion Events
    }
}
