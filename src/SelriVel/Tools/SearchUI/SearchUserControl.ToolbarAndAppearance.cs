/*
 * Handles the search control's toolbar actions, dialogs and look. When a saved result is picked,
 * the saved-results form is detached, closed and disposed, and the close event fires. The name
 * then goes to a BackgroundWorker, which stops the running search, records the name and the Saved
 * state, and starts a thread that asks the business layer to open the result. The settings dialog
 * is created, has its handlers attached, and is shown modally; whichever path closes it detaches
 * and disposes it and clears the field. The rest handles query-builder toggling, highlight
 * colours, recursive font and hover/focus wiring, auto preview, cross-thread reads of the selected
 * items, and passing a search request to the OnSearchClick subscriber.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Threading;
using System.Text;
using PrinoVex;
using SysFramework.Tools;
using SysFramework.Tools.SysMVPCommon;
using log4net;
using SelriVel.Tools.SearchUI;
using PrinoVex.ISearch;

namespace SelriVel.Tools.SearchUI
{
    /// <summary>
    /// User control for searching messaging items
    /// </summary>
    public partial class SearchUserControl : MVPUserControlView
    {
        /// <summary>
        /// Event handler for SavedSearchResult 
        /// </summary>
        private void m_SavedSearchResultsForm_OpenResultClickEvent(string p_name)
        {
            // Runs when the saved-results form asks to open a result by name. That form is torn
            // down first, then the name goes to the background worker; any exception is logged and
            // not rethrown.
            try
            {                
                // Handlers are detached before Close, so nothing the form raises while closing
                // reaches this control; the field is then nulled so later code sees no open form.
                registerEvents_SavedSearchResultsForm(false);
                m_SavedSearchResultsForm.Close();
                m_SavedSearchResultsForm.Dispose();
                m_SavedSearchResultsForm = null;
                if (this.OnCloseSearchEvent_SavedResults != null)
                    this.OnCloseSearchEvent_SavedResults();

                // A BackgroundWorker runs one job at a time and RunWorkerAsync throws
                // InvalidOperationException while it is busy. In that case the request is logged
                // and dropped instead.
                if (!bgWorkerOpenSavedResult.IsBusy)
                    bgWorkerOpenSavedResult.RunWorkerAsync(p_name);
                else
                {
                    Exception exp = new Exception("BackgroundWorker for OpenSavedResult is busy");
                    LogError(CLASS_NAME, "m_SavedSearchResultsForm_OpenResultClickEvent", exp);
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "m_SavedSearchResultsForm_OpenResultClickEvent", ex);
            }
        }

        /// <summary>
        /// Background Worker for Opening Saved result after search completion.
        /// </summary>
        private void bgWorkerOpenSavedResult_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // DoWork returns as soon as it has started the opening thread, so this completion
            // handler runs without waiting for OpenSearchResult to finish.
            try
            {
                if (this.OnOpenSearchEvent_SavedResults != null)
                    this.OnOpenSearchEvent_SavedResults();
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "bgWorkerOpenSavedResult_RunWorkerCompleted", ex);
            }
        }

        /// <summary>
        /// Backgrround Worker for Opening Saved Search.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bgWorkerOpenSavedResult_DoWork(object sender, DoWorkEventArgs e)
        {
            String result_name = null;
            try
            {
                // The current search is stopped before the saved name and the Saved state are
                // recorded, so the state set here is not mixed with a running search.
                StopSearch(false);
                // Convert.ToString gives an empty string for a null argument, so result_name is
                // never null past this line.
                result_name = Convert.ToString(e.Argument);
                m_savedResult_name = result_name;
                m_searchState = enumSearchState.Saved;

                // The opening runs on its own named thread, not the worker thread. The lambda
                // captures result_name, which is assigned once before the thread starts.
                ThreadStart t = new ThreadStart(() =>
                {
                    displaySavedResult(result_name); 
                });
                (new Thread(t) 
                { 
                    Name = "openResultThread" }).Start();

            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "bgWorkerOpenSavedResult_DoWork", ex);
            }

        }

        /// <summary>
        /// Opens the saved search: its filters come back and its results fill the result tabs.
        /// </summary>
        private void displaySavedResult(string p_name)
        {
            try
            {
                // This runs on a plain thread, where an unhandled exception would end the process,
                // so failures from the business layer are caught and logged here.
                m_objBusinessLogicLayer.OpenSearchResult(p_name);
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "displaySavedResult", ex);
            }
        }

        /// <summary>
        /// Event Handler for Search Settings button. 
        /// </summary>
        private void toolStripButtonSearchSettings_Click(System.Object sender, System.EventArgs e)
        {
            // Settings dialog lifecycle: the form is built from the business layer's current
            // item-type selection, its handlers are attached, and ShowDialog blocks until it
            // closes. The Save and Cancel handlers detach, dispose and null the field themselves,
            // so the null check afterwards only does cleanup when neither of them ran.
            try
            {
                //Create Object of Search Settings Form
                m_searchSettingsForm = new SearchSettingsForm( m_objBusinessLogicLayer.m_selectedMessagingItemType);

                //register Events 
                registerEvents_SearchSettingsForm(true);

                //DisPlay Search Settings Form
                m_searchSettingsForm.ShowDialog();
                // Closed with the window box, the form is still set and its handlers attached.
                if (m_searchSettingsForm != null)
                {
                    // Detaching before Dispose keeps the attach and detach counts equal, so the
                    // next settings form starts with no stale subscriptions.
                    registerEvents_SearchSettingsForm(false);
                    m_searchSettingsForm.Dispose();
                    m_searchSettingsForm = null;
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "toolStripButtonSearchSettings_Click", ex);
            }
        }

        /// <summary>
        /// Register events for SearchSettings Form;
        /// </summary>
        /// <param name="p_register"></param>
        private void registerEvents_SearchSettingsForm(bool p_register)
        {
            try
            {
                // Each true call must be matched by one false call before the form is dropped.
                // Calling with true twice would make each handler run twice per click.
                if (p_register)
                {
                    this.m_searchSettingsForm.OnSaveSettingsClick += new SearchSettingsForm.SaveSettingsClick(m_searchSettingsForm_OnSaveSettingsClick);
                    this.m_searchSettingsForm.OnCancelButtonClickEvent += new SearchSettingsForm.CancelClick(m_searchSettingsForm_OnCancelButtonClickEvent);                        
                }
                else
                {
                    // A new delegate with the same target and method equals the one added earlier,
                    // so -= removes that earlier subscription.
                    this.m_searchSettingsForm.OnSaveSettingsClick -= new SearchSettingsForm.SaveSettingsClick(m_searchSettingsForm_OnSaveSettingsClick);
                    this.m_searchSettingsForm.OnCancelButtonClickEvent -= new SearchSettingsForm.CancelClick(m_searchSettingsForm_OnCancelButtonClickEvent);                        
                }
                
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "registerEvents_SearchSettingsForm", ex);
            }
        }

        /// <summary>
        /// Event handler for SearchSettings cancel click
        /// </summary>
        private void m_searchSettingsForm_OnCancelButtonClickEvent()
        {
            try
            {
                //unregister events.
                registerEvents_SearchSettingsForm(false);
                // After Cancel the field is null, so the click handler skips its own cleanup when
                // ShowDialog returns.
                m_searchSettingsForm.Close();
                m_searchSettingsForm.Dispose();
                m_searchSettingsForm = null;

            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "m_searchSettingsForm_OnCancelButtonClickEvent", ex);
            }
        }

        /// <summary>
        /// Event handler for SearchSettings OK click.
        /// </summary>
        private void m_searchSettingsForm_OnSaveSettingsClick(Dictionary<MessagingItemType, bool> p_selectedMessagingItemType)         
        {
            try
            {
                // The chosen map replaces the business layer's selection. The next settings form
                // is constructed from this same value, so it opens showing these choices.
                m_objBusinessLogicLayer.m_selectedMessagingItemType = p_selectedMessagingItemType;

                registerEvents_SearchSettingsForm(false);
                // The confirmation is shown while the settings form is still open; it is closed
                // and disposed only after the user dismisses the alert.
                SysUtil.ShowAlert(MessageClass.PRODUCT_NAME, MessageClass.UTIL_MSG_SAVED_SUCCESSFULLY, Choice.OK, IconType.Information);
                m_searchSettingsForm.Close();
                m_searchSettingsForm.Dispose();
                m_searchSettingsForm = null;
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "m_searchSettingsForm_OnCancelButtonClickEvent", ex);
            }
        }

        /// <summary>
        /// To Set search tab control name.
        /// </summary>
        /// <remarks>
        /// Used to set the search tab name as a proper name instead of display capability budges 
        /// information as a 'Search Control Name'
        /// </remarks>
        /// <param name="SearchControlCaption">Required tab caption name</param>
        /// <returns>void</returns>
        public void SetSearchControlCaption(string SearchControlCaption)
        {
            string METHOD_NAME = "SetSearchControlCaption";
            try
            {
                // A non-empty caption is shown in bold. A null or empty one falls back to
                // "Search", but that branch changes only the text, so a font made bold by an
                // earlier call stays bold.
                if (!string.IsNullOrEmpty(SearchControlCaption))
                {
                    lblSearch.Text = SearchControlCaption;
                    // The new Font copies the family and size of the current label font and
                    // changes only the style.
                    lblSearch.Font = new System.Drawing.Font(lblSearch.Font, System.Drawing.FontStyle.Bold);
                }
                else
                {
                    lblSearch.Text = "Search";
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, METHOD_NAME, ex);
            }
        }

        #region Query Builder Button Events

        private void btnExpandQueryBuilder_Click(object sender, EventArgs e)
        {
            try
            {
                // The button's Tag holds the action the next click will perform. A null Tag throws
                // here and the click is only logged.
                displayQueryBuilder(btnExpandQueryBuilder.Tag.ToString());
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "btnExpandQueryBuilder_Click", ex);
            }
        }

        private void displayQueryBuilder(string text)
        {
            try
            {
                Cursor.Current = System.Windows.Forms.Cursors.Default;

                bool expand = false;
                // Toggle trace: when Tag equals the expand marker, row 3 becomes AutoSize, the
                // filter panel is shown and Tag switches to the minimize marker, so the next click
                // takes the other branch. A Tag that matches neither marker leaves expand false,
                // which hides the panel and changes nothing else.
                if (text == MessageClass.m_expandQueryBuilder)
                {
                    expand = true;
                    btnExpandQueryBuilder.Tag = MessageClass.m_minimizeQueryBuilder;
                    tableLayoutLeftPanel.RowStyles[3] = new RowStyle(SizeType.AutoSize);
                    btnExpandQueryBuilder.Image = MessageClass.m_minimizeQueryBuilderImage;
                    this.toolTip.SetToolTip(btnExpandQueryBuilder, ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLTIP_MINMIZEQUERYBUILDER"));
                }
                else if (text == MessageClass.m_minimizeQueryBuilder)
                {
                    expand = false;
                    btnExpandQueryBuilder.Tag = MessageClass.m_expandQueryBuilder;
                    tableLayoutLeftPanel.RowStyles[3] = new RowStyle(SizeType.Percent);
                    btnExpandQueryBuilder.Image = MessageClass.m_expandQueryBuilderImage;
                    this.toolTip.SetToolTip(btnExpandQueryBuilder, ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLTIP_EXPANDQUERYBUILDER"));
                }
                // Visibility follows the branch taken. The row style swap above and this line
                // together decide whether row 3 gives the filter panel its own size or a
                // percentage share.
                pnlFilter.Visible = expand;
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "displayQueryBuilder", ex);
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }

        #endregion //end of Query Builder Button Events

        private void pnlSearchResult_SizeChanged(object sender, EventArgs e)
        {
            try
            {
                // Centres the no-result label horizontally. For example, a 400-wide panel and a
                // 100-wide label give Left = 150; a label wider than the panel gets a negative
                // Left.
                lblNoResult.Left = (this.pnlSearchResult.Width - lblNoResult.Width) / 2;
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "pnlSearchResult_SizeChanged", ex);
            }
        }

        /// <summary>
        /// Recursively set the font for all controls.
        /// </summary>
        /// <param name="f_objFont">font object to be set to all the controls</param>
        /// <param name="f_objControls">Control Colleciton to recursively iterate and set the font.</param>
        internal void SetFont(System.Drawing.Font f_objFont, System.Windows.Forms.Control.ControlCollection f_objControls)
        {
            try
            {
                // Walks the tree depth-first. Each control's own font is set and then the method
                // recurses into its children. A failure on one control is swallowed so the rest of
                // the tree is still processed.
                foreach (System.Windows.Forms.Control c in f_objControls)
                {
                    try
                    {
                        // The exact type comparison matches ToolStrip itself only. Derived strips
                        // such as MenuStrip skip the item loop, and only their own Font property
                        // is set.
                        if (c.GetType() == typeof(System.Windows.Forms.ToolStrip))
                        {
                            System.Windows.Forms.ToolStrip ts = (System.Windows.Forms.ToolStrip)c;
                            foreach (ToolStripItem item in ts.Items)
                            {
                                // ToolStrip items with an empty Name keep their font; only named
                                // items take the new one.
                                if (!item.Name.Equals(""))
                                {
                                    item.Font = f_objFont;
                                }
                            }
                        }

                        c.Font = f_objFont;
                        if (c.Controls.Count > 0)
                            this.SetFont(f_objFont, c.Controls);
                    }
                    catch (System.Exception) { }
                }
            }
            catch (System.Exception) { }
        }

        /// <summary>
        /// Called when searchPanel is Selected
        /// </summary>
        /// <param name="sender">Parameter list</param>
        /// <param name="e">Parameter list</param>
        private void SearchPanel_Select(object sender, EventArgs e)
        {
            try
            {
                // Selection paints the filter panels and the Add Criteria button in the highlight
                // colour, sets the highlight image on the toolbar, and records that colour for the
                // three search tabs so GetCurrentTabColor can return it later.
                pnlFilter.BackColor = MessageClass.m_ControlHighlightingColor;
                this.SaveCurrentTabColor(this.m_TabPage_GeneralSearch, MessageClass.m_ControlHighlightingColor);
                this.SaveCurrentTabColor(this.m_TabPage_PreDefinedSearch, MessageClass.m_ControlHighlightingColor);
                this.SaveCurrentTabColor(this.m_TabPage_AdvanceSearch, MessageClass.m_ControlHighlightingColor);
                if(m_filterUserControl != null)
                    m_filterUserControl.BtnAddCriteria.BackColor = MessageClass.m_ControlHighlightingColor;
                 pnlGlobalFilter.BackColor = MessageClass.m_ControlHighlightingColor;
                toolStripSearch.BackgroundImage = MessageClass.m_ControlHighlightingImage;
                toolStripSearch.BackgroundImageLayout = ImageLayout.Stretch;
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "SearchPanel_Select", ex);
            }
        }

        /// <summary>
        /// Saves Current Tab(Panel) by name and its previous state color in a Dictionary.
        /// </summary>
        /// <param name="p_TabName">Tab Name</param>
        /// <param name="p_color">Tab Color</param>
        private void SaveCurrentTabColor(string p_TabName, System.Drawing.Color p_color)
        {
            try
            {
                // The dictionary is created on first use. An existing key is overwritten and a new
                // key is added, so repeated selections keep exactly one entry per tab name.
                if (m_TabNameAndBackColor == null)
                {
                    m_TabNameAndBackColor = new Dictionary<string, System.Drawing.Color>();
                }
                if (m_TabNameAndBackColor.ContainsKey(p_TabName))
                {
                    m_TabNameAndBackColor[p_TabName] = p_color;
                }
                else
                {
                    m_TabNameAndBackColor.Add(p_TabName, p_color);
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "SaveCurrentTabColor", ex);
            }
        }

        /// <summary>
        /// Retrives the state of the Panel(Tab) from the Dictionary.
        /// </summary>
        /// <param name="p_TabName">Tab(Panel) Name.</param>
        /// <returns>Tab State in Color</returns>
        private System.Drawing.Color GetCurrentTabColor(string p_TabName)
        {
            // Falls back to m_Control_Default_Color when the dictionary is missing or empty, or
            // when the tab name was never saved.
            System.Drawing.Color returnValue = m_Control_Default_Color;
            try
            {
                if (m_TabNameAndBackColor != null
                      && m_TabNameAndBackColor.Count > 0
                      && m_TabNameAndBackColor.ContainsKey(p_TabName))
                {
                    returnValue = m_TabNameAndBackColor[p_TabName];
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "GetCurrentTabColor", ex);
            }
            return returnValue;
        }

        /// <summary>
        /// Called when searchPanel Loses focus.
        /// </summary>
        /// <param name="sender">Parameter list</param>
        /// <param name="e">Parameter list</param>
        private void SearchPanel_DeSelect(object sender, EventArgs e)
        {
            try
            {
                // Deselecting restores the header image and the form back colour. The tab colours
                // saved in the dictionary are left as they were.
                toolStripSearch.BackgroundImage = MessageClass.m_HeaderBackImage;
                pnlFilter.BackColor = MessageClass.m_formBackColor;
                if (m_filterUserControl != null)
                    m_filterUserControl.BtnAddCriteria.BackColor = MessageClass.m_formBackColor;
                pnlGlobalFilter.BackColor = MessageClass.m_formBackColor;
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "SearchPanel_DeSelect", ex);
            }
        }

        /// <summary>
        /// Called when control_Click
        /// </summary>
        /// <param name="sender">Parameter list</param>
        /// <param name="e">Parameter list</param>
        private void control_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Clicks on controls reuse the selection highlighting.
                this.SearchPanel_Select(sender, e);
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "control_Click", ex);
            }
        }

        private void closeSearchResultsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Passing true routes through CheckSearchState. Afterwards only the Advance and
                // Pre Defined tabs are cleared; the general tab keeps its input.
                closeSearch(true);

                //Clearing Input on Search close only for Predefine and Advance tab
                this.ResetAdvanceAndPreDefinedSearchTabs();

            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "closeSearchResultsToolStripMenuItem_Click", ex);
            }
        }

        /// <summary>
        /// Resets the User Input of Advance Search and Pre Defined Tab of Search Control
        /// </summary>
        private void ResetAdvanceAndPreDefinedSearchTabs()
        {
            try
            {
                if (this.AdvanceSearchUserControl != null)
                {
                    AdvanceSearchUserControl.ResetValues();
                }
                if (this.PreDefinedSearchUserControl != null)
                {
                    PreDefinedSearchUserControl.ResetValues();
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "ResetAdvanceAndPreDefinedSearchTabs", ex);
            }
        }

        private void stopSearchToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // A stop happens only while the state is Running and the user answers Yes. In any
                // other state the menu item does nothing.
                if (this.m_searchState == enumSearchState.Running)
                {
                    if (SysUtil.ShowAlert(MessageClass.PRODUCT_NAME, MessageClass.SEARCH_BUSY_MESSAGE, Choice.YesNo, IconType.Information) == System.Windows.Forms.DialogResult.Yes)
                    {
                        StopSearch(true);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "stopSearchToolStripMenuItem_Click", ex);
            }
        }

        private void startSearchToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // The same CheckSearchState call is what closeSearch(true) makes, so starting and
                // save-closing go through one path.
                CheckSearchState();
            }
            catch (Exception ex)
            {
                LogError("SearchUserControl (FilterControls)", "startSearchToolStripMenuItem_Click", ex);
            }
        }

        public void EnableAddKeyword(bool EnableValue)
        {
            // Only the toolbar button's Enabled flag changes; no search state is touched.
            this.toolStripBtn_AddKeywords.Enabled = EnableValue;
        }

        /// <summary>
        /// Gets the Saved Search result store name.
        /// </summary>
        /// <returns>Store Name</returns>
        public string GetSavedSearchResultStoreName()
        {
            string returnvalue = "";
            try
            {
                // The value comes from the shared MessageClass setting, so every instance returns
                // the same name. The empty string is the result only if that read fails.
                returnvalue = MessageClass.m_SavedResultsFileName;
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "GetSavedSearchResultStoreName", ex);
            }
            return returnvalue;

        }

        /// <summary>
        /// Returns the selected item.
        /// </summary>
        /// <returns>Arraylist - Current selected item.</returns>
        public ArrayList GetSelectedItems()
        {
            ArrayList objSelectedItemsArrayList = new ArrayList();
            try
            {
                // Off the UI thread, Invoke calls this same method again on the UI thread and
                // casts the boxed result back. In that nested call InvokeRequired is false, so it
                // reaches getSelectedItemObjects. On failure an empty list is returned, never
                // null.
                if (this.CustomTabSearchResult.InvokeRequired)
                {
                    return (ArrayList)this.Invoke(new SearchUserControl.delegate_getSelectedItem(this.GetSelectedItems));
                }
                return this.getSelectedItemObjects();
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "GetSelectedItem", ex);
            }
            return objSelectedItemsArrayList;
        }

        /// <summary>
        /// Gets the current selected item.
        /// </summary>
        /// <remarks>
        /// This is mainly used for Saved - Export operation. 
        /// </remarks>
        /// <returns></returns>
        public ArrayList GetCurrentSelectedItem()
        {
            ArrayList objSelectedItemsArrayList = new ArrayList();
            try
            {
                // Same marshalling pattern as GetSelectedItems, but it returns what
                // getCurrentSelectedItemObject yields, which the summary ties to Saved and Export.
                if (this.CustomTabSearchResult.InvokeRequired)
                {
                    return (ArrayList)this.Invoke(new SearchUserControl.delegate_getSelectedItem(this.GetCurrentSelectedItem));
                }
                else
                {
                    return this.getCurrentSelectedItemObject();
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "GetCurrentSelectedItem", ex);
            }
            return objSelectedItemsArrayList;
        }

        /// <summary>
        /// Closes the search results
        /// </summary>
        public void CloseSearch(bool p_save)
        {
            try
            {
                // The public form adds to closeSearch by clearing the business layer's saved
                // results and the remembered saved-result name. A later saved-result open has to
                // set the name again.
                closeSearch(p_save);
                if (m_objBusinessLogicLayer != null)
                {
                    m_objBusinessLogicLayer.clearSavedResults();

                }
                m_savedResult_name = String.Empty;
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "CloseSearch", ex);
            }
        }

        /// <summary>
        /// to close search
        /// </summary>
        private void closeSearch(bool p_save)
        {
            try
            {
                // True sends the close through CheckSearchState. False resets everything and
                // clears the filter inputs on the UI thread.
                if (p_save)
                {
                    this.CheckSearchState();
                }
                else
                {
                    this.ResetAll();
                    
                    
                    // Invoke needs a window handle, so the filter clear is skipped before the
                    // handle exists. It is also skipped when there is no filter control.
                    if (m_filterUserControl != null && this.IsHandleCreated)                    
                        this.Invoke(new delegate_update(ClearUserInput_filters));
                    
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "closeSearch", ex);
            }
        }


        /// <summary>
        /// Registers events for Control
        /// </summary>
        /// <remarks>
        /// This method is a recursive Function, which will Register all controls with Both Mouse 
        /// and Key events.
        /// Note:
        /// Invoke this method only when Form is Loaded fully.
        /// </remarks>
        /// <param name="p_objControls"></param>
        /// <returns></returns>
        protected void RegisterControlEvents(Control.ControlCollection p_objControls)
        {
            try
            {
                // Works with the private overload as a mutual recursion: this one walks a
                // collection, and the other wires one control and comes back here for its
                // children. Refresh runs once per collection visited, including nested ones.
                foreach (Control control in p_objControls)
                {
                    RegisterControlEvents(control);
                }
                this.Refresh();
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "RegisterControlEvents", ex);
            }
        }


        /// <summary>
        /// Registers events for Control
        /// </summary>
        /// <param name="p_control">Should be a valid control</param>
        private void RegisterControlEvents(Control p_control)
        {
            try
            {
                // Handlers are added with +=, so running the registration twice over the same tree
                // attaches them twice. Strips also get Professional render mode and the
                // Office2007Renderer.
                if (p_control is TextBox || p_control is Button || p_control is ToolStrip || p_control is MenuStrip)
                {
                    p_control.Enter += new EventHandler(ControlReceivedFocus);
                    p_control.MouseEnter += new EventHandler(ControlMouseEnter);
                    p_control.MouseLeave += new EventHandler(ControlMouseLeave);
                    if(p_control is ToolStrip)
                    {
                        ((ToolStrip)p_control).RenderMode = ToolStripRenderMode.Professional;
                        ((ToolStrip)p_control).Renderer = new Office2007Renderer.Office2007Renderer();
                    }
                    else if (p_control is MenuStrip)
                    {
                        ((MenuStrip)p_control).RenderMode = ToolStripRenderMode.Professional;
                        ((MenuStrip)p_control).Renderer = new Office2007Renderer.Office2007Renderer();
                    }
                }
                // Children are visited whether or not the parent matched, so matching controls
                // nested inside plain panels are still wired.
                if (p_control.Controls.Count > 0)
                {
                    RegisterControlEvents(p_control.Controls);
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "RegisterControlEvents", ex);
            }
        }

        /// <summary>
        /// Draws on this control's surface through CreateGraphics, outside any Paint event, so the
        /// next repaint erases the border.
        /// </summary>
        private void ControlBorder_Paint(Control f_control)
        {
            
            try
            {
                Pen p = new Pen(Color.CornflowerBlue);
                Graphics g = CreateGraphics();
                // lineWidth / 2 is integer division and equals 1. For a 100x20 control at (10,5),
                // the rectangle drawn is (10,5,101,21).
                int lineWidth = 3;
                g.DrawRectangle(p, new System.Drawing.Rectangle(f_control.Location.X, f_control.Location.Y,
                f_control.Width + lineWidth / 2, f_control.Height + lineWidth / 2));
                // The pen and graphics are disposed by hand here, while ControlPaintEvent uses a
                // using block for its pen.
                p.Dispose();
                g.Dispose();
                
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "ControlBorder_Paint", ex);
            }
        }

        /// <summary>
        /// Draws a focus border around a TextBox, but only while painting the Panel that is that
        /// TextBox's parent. Other senders of the listed types pass the type check but draw
        /// nothing.
        /// </summary>
        private void ControlPaintEvent(object sender, PaintEventArgs e)
        {
            try
            {
                if (sender is TextBox || sender is Button || sender is ToolStrip || sender is MenuStrip || sender is Panel)
                {
                    // The native focus handle is mapped back to a Control. FromHandle gives null
                    // when the handle belongs to no control, and the null check below then skips
                    // drawing.
                    IntPtr focusedHandle = GetFocus();
                    Control control = Control.FromHandle(focusedHandle);
                    Color color = System.Drawing.Color.Orange;
                    try
                    {
                        // Orange is the default. CornflowerBlue is used when the focused TextBox's
                        // parent has a back colour other than the default, which is the case while
                        // the panel carries the highlight colour.
                        if (control is TextBox && control.Parent != null && control.Parent.BackColor != m_Control_Default_Color)
                        {
                            color = System.Drawing.Color.CornflowerBlue;
                        }
                        if (control != null && control is TextBox && sender is Panel && control.Parent == (Control)sender)
                        {
                            using (Pen p = new Pen(color))
                            {
                                int lineWidth = 3;
                                // The rectangle is offset outward by one pixel. For a 120x22
                                // TextBox at (20,10), it is drawn at (19,9) with size 121x23, in
                                // the panel's coordinates.
                                System.Drawing.Rectangle rect = new System.Drawing.Rectangle(control.Location.X - lineWidth / 2, control.Location.Y - lineWidth / 2,
                                    control.Width + lineWidth / 2, control.Height + lineWidth / 2);
                                e.Graphics.DrawRectangle(p, rect);
                            }
                        }
                    }
                    catch { }
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "ControlPaintEvent", ex);
            }
        }

        /// <summary>
        /// To change the back ground color of control whenmouse leaves the control
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ControlMouseLeave(object sender, EventArgs e)
        {
            try
            {
                // Undoes ControlMouseEnter by clearing the background image. A Button keeps the
                // Flat style that entering gave it.
                if (sender is ToolStripButton)
                {
                    ((ToolStripButton)sender).BackgroundImage = null;
                }
                else
                {
                    Control control = (Control)sender;
                    if (control is Button)
                    {
                        ((Button)control).BackgroundImage = null;
                    }
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "ControlMouseLeave", ex);
            }
        }

        /// <summary>
        /// To change the back ground color of control whenmouse enters the control
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ControlMouseEnter(object sender, EventArgs e)
        {
            try
            {
                // A Button gets the highlight image, stretched, and Flat style. The
                // ToolStripButton branch sets only the layout and repaints.
                if (sender is ToolStripButton)
                {
                    ((ToolStripButton)sender).BackgroundImageLayout = ImageLayout.Stretch;
                    this.Refresh();
                }
                else
                {
                    Control control = (Control)sender;
                    if (control is Button)
                    {
                        control.BackgroundImage = MessageClass.m_ControlHighlightingImage;
                        control.BackgroundImageLayout = ImageLayout.Stretch;
                        ((Button)control).FlatStyle = FlatStyle.Flat;
                    }
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "ControlMouseEnter", ex);
            }
        }

        /// <summary>
        /// To repaint the control when it receives focus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ControlReceivedFocus(object sender, EventArgs e)
        {
            try
            {
                Control control = (Control)sender;
                // A focused TextBox repaints this control and invalidates its parent, so the
                // parent's Paint can draw the border around the TextBox. Other controls only
                // invalidate themselves.
                if (sender is TextBox)
                {
                    this.Refresh();
                    control.Parent.Invalidate();
                }
                else
                {
                    control.Invalidate();
                }
            }
            catch {}
        }

        private void toolStripButtonAutoPreview_Click(object sender, EventArgs e)
        {
            string l_tabPageName = null;
            TreeListViewForResults l_TreeListViewForResults = null;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                // The result tab is found by the tab prefix plus the auto-preview table name, and
                // its first child control is taken as the results view. If there is no such tab
                // the method returns early, and the finally block still resets the cursor.
                l_tabPageName = ControlNames.tabPage + MessageClass.m_AutoPreviewTableName;
                l_TreeListViewForResults = null;
                if (CustomTabSearchResult.TabPages.ContainsKey(l_tabPageName))
                {                    
                    l_TreeListViewForResults = (TreeListViewForResults)CustomTabSearchResult.TabPages[l_tabPageName].Controls[0];                    
                }
                if (l_TreeListViewForResults == null)
                    return;

                // The view's flag is cleared before either branch, whichever way the toggle goes.
                l_TreeListViewForResults.IsAutoPreviewOn = false;
                
                // Tag holds the current on/off state. A null Tag throws when unboxed, and that is
                // logged. The button's state flips only when Set_AutoPreview reports success, so a
                // failed switch leaves the old icon and Tag.
                if ((enumOnOffState)toolStripButtonAutoPreview.Tag == enumOnOffState.OFF)
                {//Set as ON
                    if (l_TreeListViewForResults.Set_AutoPreview(true))
                    {
                        setState_toolStripButtonAutoPreview(enumOnOffState.ON);
                    }
                }
                else
                {//Set as OFF
                    if (l_TreeListViewForResults.Set_AutoPreview(false))
                    {
                        setState_toolStripButtonAutoPreview(enumOnOffState.OFF);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "toolStripButtonAutoPreview_Click", ex);
            }
            finally
            {
                l_tabPageName = null;
                l_TreeListViewForResults = null;
                Cursor.Current = Cursors.Default;
            }
        }

        private void setState_toolStripButtonAutoPreview(enumOnOffState p_state)
        {
            try
            {
                // Both states set the same Text and differ in image, Tag and tooltip. The Tag
                // written here is what the click handler reads to decide the next toggle.
                switch (p_state)
                {
                    case enumOnOffState.ON:
                        toolStripButtonAutoPreview.Image = Properties.Resources.Button_Blank_Green_icon16X16;
                        toolStripButtonAutoPreview.Tag = enumOnOffState.ON;
                        toolStripButtonAutoPreview.ToolTipText = ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLTIP_AUTOPREVIEW");
                        toolStripButtonAutoPreview.Text = ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLSTRIPMENUITEM_AUTOPREVIEW");
                        break;
                    case enumOnOffState.OFF:
                        toolStripButtonAutoPreview.Image = Properties.Resources.Button_Blank_Gray_icon16X16;
                        toolStripButtonAutoPreview.Tag = enumOnOffState.OFF;
                        toolStripButtonAutoPreview.ToolTipText = ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLTIP_NORMALVIEW");
                        toolStripButtonAutoPreview.Text = ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLSTRIPMENUITEM_AUTOPREVIEW");
                        break;
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "setState_toolStripButtonAutoPreview", ex);
            }
        }

        private void txtSearchString_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                // Enter arrives as a carriage return and starts the same search as the Search
                // button.
                if (e.KeyChar == '\r')
                {
                    btnSearch_Click(sender, e);
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "txtSearchString_KeyPress", ex);
            }
        }

        /// <summary>
        /// To begin a search
        /// </summary>
        /// <param name="p_Params"></param>
        /// <param name="p_ResultArray"></param>
        private void StartSearch_Click(SearchParams p_Params, out ISearch.Result[] p_ResultArray)
        {
            try
            {
                // With a subscriber, the result comes from OnSearchClick. A non-null result shows
                // the select-all box unchecked; the box is marshalled to its own thread when
                // needed. A null result becomes a one-element array with a default slot, so
                // callers get an array whenever a subscriber ran.
                if (this.OnSearchClick != null)
                {
                    this.OnSearchClick(p_Params, out p_ResultArray);

                    if (p_ResultArray != null)
                    {
                        if (this.checkAllItem.InvokeRequired)
                        {
                            MethodInvoker method = delegate
                            {
                                checkAllItem.Visible = true;
                                checkAllItem.Checked = false;
                            };

                            this.checkAllItem.Invoke(method);
                        }
                        else
                        {
                            checkAllItem.Visible = true;
                            checkAllItem.Checked = false;
                        }                    
                    }                    
                    if (p_ResultArray == null)
                    {
                        p_ResultArray = new PrinoVex.ISearch.ISearch.Result[1];
                        
                    }                    
                    return;
                }
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "StartSearch_Click", ex);
            }
            // Reached when there is no subscriber or the call threw. The out parameter must be
            // assigned on every path, and here it is set to null.
            p_ResultArray = null;
        }

        /// <summary>
        /// Event handler for Bussiness Layer's OnStopSearchEngine event
        /// </summary>
        private void BusinessLogicLayer_OnStopSearchEngine()
        {
            try
            {
                // Passes the business layer's stop notification on to this control's own
                // subscribers; nothing happens without a subscriber.
                if (this.OnStopSearchEngine != null)
                    this.OnStopSearchEngine();
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "BusinessLogicLayer_OnStopSearchEngine", ex);
            }
        }

        /// <summary>
        /// Request search result from search ui
        /// </summary>
        /// <param name="p_ID">Result identifier</param>
        /// <returns>Search result</returns>
        private object Request_SearchResult(Object p_ID)
        {
            object result;
            try
            {
                // The answer comes back through the delegate's out parameter. If the delegate is
                // not set, or it throws, the exception is logged and null is returned.
                m_OnResultRequest(p_ID,out result); 

                return result;

                
            }
            catch (Exception ex)
            {
                LogError(CLASS_NAME, "Request_SearchResult", ex);
            }
            return null;
        }
    }
}
