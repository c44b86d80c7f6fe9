/*
 * Runs the search panel's cycle of starting, stopping, resetting and saving a search. A search
 * click first offers to save any open result that is not yet saved. A background worker then stops
 * the running search on its own thread. Its completion handler, back on the UI thread, builds a
 * query from the filter control, the folder IDs gathered on a second thread and the free-text box,
 * reports the search details and queues the business layer's StartSearch on the thread pool. The
 * fields m_searchState and m_savedResult_name together decide whether open results count as saved;
 * saveSearchResult sets both on success and ResetAll returns the state to Ready. The modal name
 * and saved-results forms are wired through register and unregister pairs that are called in
 * matching order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using SelriVel.Tools.SearchUI;
using log4net;
using SysFramework.Tools;
using SysFramework.Tools.SysMVPCommon;
using SysFramework.Widgets.SysMessagingPreviewList.TabControls;
using PrinoVex.ISearch;

namespace SelriVel.Tools.SearchUI
{
  public partial class SearchUserControl : MVPUserControlView
  {
    /// <summary>
    /// Attaches the four filter-control handlers when given true and detaches them when given
    /// false. Passing true twice adds each handler twice, because += does not skip duplicates, so
    /// calls should alternate.
    /// </summary>
    private void RegisterEvents_FiltersUserControl(bool p_register)
    {
      try
      {
        if (p_register)
        {
          m_filterUserControl.OnEnterKeyPressed += txtSearchString_KeyPress;
          m_filterUserControl.OnSearchPanel_Select += SearchPanel_Select;
          m_filterUserControl.OnRegisterControlEvents += RegisterControlEvents;
          m_filterUserControl.IsInValidStringEvent +=
            m_filterUserControl_IsInValidStringEvent;
        }
        else
        {
          m_filterUserControl.OnEnterKeyPressed -= txtSearchString_KeyPress;
          m_filterUserControl.OnSearchPanel_Select -= SearchPanel_Select;
          m_filterUserControl.OnRegisterControlEvents -= RegisterControlEvents;
          m_filterUserControl.IsInValidStringEvent -=
            m_filterUserControl_IsInValidStringEvent;
        }
      }
      catch (Exception ex)
      {
        LogError(CLASS_NAME, "RegisterEvents_FiltersUserControl", ex);
      }
    }

    /// <summary>
    /// Answers the filter control's validity question by asking the business layer whether the text
    /// is made only of special characters. When no business layer exists it returns false, so the
    /// text is treated as valid.
    /// </summary>
    private bool m_filterUserControl_IsInValidStringEvent(string SearchString)
    {
      bool returnValue = false;
      if (m_objBusinessLogicLayer != null)
      {
        returnValue = m_objBusinessLogicLayer.CheckWhetherStringContainsOnlySpecialChars(SearchString);
      }
      return returnValue;
    }

    /// <summary>
    /// Expects a List of ISearch.Filter passed as an untyped object. Any other type makes the cast
    /// throw; the error is logged and the event is not raised. Each filter's Operand2 is collected
    /// in order, so three filters give three folder IDs. A null input still raises the event, with
    /// an empty list.
    /// </summary>
    private void RaiseEventToSelectFolders(object p_ObjFolderIdFilterList)
    {
      List<string> folderIDList = new List<string>();
      List<ISearch.Filter> filterList = null;
      try
      {
        filterList = (List<ISearch.Filter>) p_ObjFolderIdFilterList;

        if (filterList != null)
        {
          foreach (ISearch.Filter filter in filterList)
          {
            // Each filter has its own try, so one failing filter is logged and skipped while the
            // rest are still collected.
            try
            {
              folderIDList.Add(filter.Operand2);
            }
            catch (Exception ex)
            {
              LogError(CLASS_NAME, "RaiseEventToSelectFolders, inside foreach", ex);
            }
          }
        }


        if (OnSelectFolders != null)
        {
          OnSelectFolders(folderIDList);
        }
      }
      catch (Exception ex)
      {
        LogError(CLASS_NAME, "RaiseEventToSelectFolders", ex);
      }
      finally
      {
        folderIDList = null;
      }
    }

    /// <summary>
    /// Returns the caption of the selected result tab, or null when no tab is selected or reading
    /// it fails.
    /// </summary>
    public string GetActiveTab()
    {
      string activeTabTitle = null;
      try
      {
        if (CustomTabSearchResult.SelectedTab != null)
        {
          activeTabTitle = CustomTabSearchResult.SelectedTab.Text;
        }
      }
      catch (Exception ex)
      {
        LogError(CLASS_NAME, "GetActiveTab", ex);
      }
      return activeTabTitle;
    }

    /// <summary>
    /// Applies the shared theme values held in MessageClass. The results panel is set to plain
    /// white whatever the theme.
    /// </summary>
    private void SetDefaultColors()
    {
      try
      {
        this.BackColor = MessageClass.m_HeaderBackColor;
        lblSearch.BackgroundImage = MessageClass.m_HeaderBackImage;
        lblSearch.BackgroundImageLayout = ImageLayout.Stretch;
        tableLayoutLeftPanel.BackColor = MessageClass.m_formBackColor;
        pnlSearchResult.BackColor = Color.White;
        splitContainer1.Panel2.BackColor = MessageClass.m_formBackColor;
        lblFoundItems.Font = MessageClass.m_font;
        lblFoundItems_.Font = MessageClass.m_font;
      }
      catch (Exception ex)
      {
        LogError(CLASS_NAME, "SetDefaultColors", ex);
      }
    }

    /// <summary>
    /// Clears the results before calling SearchCompleted, so the completion step runs against an
    /// emptied panel.
    /// </summary>
    private void SearchStopped()
    {
      //Reset Complete search user control
      try
      {
        LogInfo(CLASS_NAME, "SearchStopped", "##########");
        ResetAll();
        SearchCompleted();
      }
      catch (Exception ex)
      {
        LogError(CLASS_NAME, "SearchStopped", ex);
      }
    }

    /// <summary>
    /// Touches controls, so when called from a worker it re-enters itself on the UI thread through
    /// Invoke. The return after Invoke stops the worker call from repeating the work. It clears the
    /// found count and labels, disables saving and auto preview, resets each result list, removes
    /// the tabs and previews, sets the state to Ready and resets the business layer.
    /// </summary>
    private void ResetAll()
    {
      //Reset only search results
      try
      {
        if (tableLayoutLeftPanel.InvokeRequired)
        {
          Invoke((delegate_update) ResetAll);
          return;
        }
        LogInfo(CLASS_NAME, "ResetAll", "Start");
        MessageClass.m_intFoundCount = 0;
        txtSearchString.Focus();
        btnSaveSearchResult.Enabled = false;
        btnCloseSearchResults.Enabled = true;
        toolStripButtonAutoPreview.Enabled = false;
        lblFoundItems.Text = string.Empty;
        lblProcessing.Visible = false;
        lblLoadingResultCount.Visible = false;
        lblFoundItems_.Visible = false;
        lblFoundItems.Visible = false;

        // Tabs are cleared only when the dictionary has entries; m_resultTabPages itself keeps its
        // entries here.
        if (m_resultTabPages != null && m_resultTabPages.Count > 0)
        {
          foreach (TabPage page in m_resultTabPages.Values)
          {
            try
            {
              //remove controls from tabpage
              foreach (Control ctrl in page.Controls)
              {
                try
                {
                  // Only ListViewForResults children are reset. Errors for each control and each
                  // page are swallowed, so one failing list does not stop the others.
                  if (ctrl is ListViewForResults)
                  {
                    (ctrl as ListViewForResults).Reset();
                  }
                }
                catch
                { }
              }
            }
            catch
            { }
          }
          //remove all tab pages
          CustomTabSearchResult.TabPages.Clear();
        }

        // The preview controls are removed from the panel and each is given a null object, so none
        // keeps showing an item from the cleared results.
        splitContainer1.Panel2.Controls.Clear();
        if (m_MailPreviewTabControl != null)
          m_MailPreviewTabControl.SetObjectToView(null);
        if (m_AttachmentPreviewTabControl != null)
          m_AttachmentPreviewTabControl.SetObjectToView(null);
        if (m_ContactPreviewTabControl != null)
          m_ContactPreviewTabControl.SetObjectToView(null);


        // Re-enables input and returns the state to Ready, which CheckSearchState reads.
        enableSearchInputControls(true);
        m_searchState = enumSearchState.Ready;
        if (m_objBusinessLogicLayer != null)
        {
          m_objBusinessLogicLayer.ResetAll();
        }
        LogInfo(CLASS_NAME, "ResetAll", "End");
        CheckOrUncheckTopCheckBox(false);
        ShowOrHideTopCheckBox(false);
      }
      catch (Exception ex)
      {
        LogError(CLASS_NAME, "ResetAll", ex);
      }
    }

    /// <summary>
    /// Marshals itself to the UI thread when needed, using ShowOrHideTopCheckBoxDelegate; that
    /// delegate must take a single bool to match this method.
    /// </summary>
    private void CheckOrUncheckTopCheckBox(bool Checked)
    {
      string functionName = "CheckOrUncheckTopCheckBox";
      try
      {
        if (InvokeRequired)
        {
          Invoke(new ShowOrHideTopCheckBoxDelegate(CheckOrUncheckTopCheckBox), (new object[] {Checked}));
          return;
        }
        checkAllItem.Checked = Checked;
      }
      catch (Exception ex)
      {
        LogError(CLASS_NAME, functionName, ex);
      }
    }

    /// <summary>
    /// Resets the filter, advanced and predefined search controls, skipping any that are null.
    /// </summary>
    public void ResetValues()
    {
      try
      {
        if (m_filterUserControl != null)
        {
          m_filterUserControl.ResetValues();
        }

        if (AdvanceSearchUserControl != null)
        {
          AdvanceSearchUserControl.ResetValues();
        }
        if (PreDefinedSearchUserControl != null)
        {
          PreDefinedSearchUserControl.ResetValues();
        }
      }
      catch (Exception ex)
      {
        LogError(CLASS_NAME, "ResetValues", ex);
      }
    }

    /// <summary>
    /// Writes a five-line error block: a header, "Function:: class -&gt; function()", the message,
    /// the stack trace and a footer. For example, LogError("X", "Y", ex) logs "Function:: X -&gt;
    /// Y()". Nothing is written while the shared log is unset.
    /// </summary>
    public static void LogError(string className, string functionName, Exception ex)
    {
      if (MessageClass.m_objLogFile != null)
      {
        MessageClass.m_objLogFile.Error("----------Search UI------------" + Environment.NewLine);
        MessageClass.m_objLogFile.Error("Function:: " + className + " -> " + functionName + "()");
        MessageClass.m_objLogFile.Error("Message: " + ex.Message);
        MessageClass.m_objLogFile.Error("StackTrace : " + Environment.NewLine + ex.StackTrace);
        MessageClass.m_objLogFile.Error("-------------------------------" + Environment.NewLine);
      }
    }

    /// <summary>
    /// Writes a three-line info block: a header, "class-&gt;function()" and the message. Nothing is
    /// written while the shared log is unset.
    /// </summary>
    public static void LogInfo(string className, string functionName, string msg)
    {
      if (MessageClass.m_objLogFile != null)
      {
        MessageClass.m_objLogFile.Info("Search UI --------Info---------" + Environment.NewLine);
        MessageClass.m_objLogFile.Info(className + "->" + functionName + "()");
        MessageClass.m_objLogFile.Info(msg + Environment.NewLine);
      }
    }

    private void btnLoadWordsFromFile_Click(object sender, EventArgs e)
    {
      try
      {
        OpenFileDialog openFileDialog_objec = new OpenFileDialog();
        openFileDialog_objec.Filter = "text files (*.txt) |*.txt;";
        openFileDialog_objec.ShowDialog();
      }
      catch (Exception ex)
      {
        LogError(CLASS_NAME, "btnLoadWordsFromFile_Click", ex);
      }
    }

    /// <summary>
    /// The same button toggles the worker. If a search worker is busy, a click asks it to cancel;
    /// otherwise it starts one. Nothing happens when SaveSearchBeforeNewSearch returns false.
    /// </summary>
    private void btnSearch_Click(object sender, EventArgs e)
    {
      try
      {
        if (SaveSearchBeforeNewSearch())
        {
          if (backgroundWorkerStartSearch.IsBusy)
          {
            backgroundWorkerStartSearch.CancelAsync();
          }
          else
          {
            backgroundWorkerStartSearch.RunWorkerAsync();
          }
        }
      }
      catch (Exception ex)
      {
        LogError(CLASS_NAME, "btnSearch_Click", ex);
      }
    }

    /// <summary>
    /// Returns true when it is fine to go on: the result is saved under a name, no result tabs are
    /// open, or the user answers No to saving. After a Yes it goes on only if a name is recorded
    /// once the save ends, so a cancelled name dialog returns false. An exception also returns
    /// false.
    /// </summary>
    private bool SaveSearchBeforeNewSearch()
    {
      try
      {
        // The Saved state alone is not enough; a recorded name is also required, which is the same
        // test btnSaveResult_Click makes.
        if ((m_searchState != enumSearchState.Saved || string.IsNullOrEmpty(m_savedResult_name)))
        {
          if (CustomTabSearchResult.TabPages.Count > 0)
          {
            DialogResult dr = SysUtil.ShowAlert(MessageClass.PRODUCT_NAME, MessageClass.ANOTHER_RESULT_OPEN,
                                                Choice.YesNo, IconType.Information);
            if (dr == DialogResult.Yes)
            {
              if (btnSaveResult_Click())
              {
                return true;
              }
            }
            else
            {
              return true;
            }
          }
          else
          {
            return true;
          }
        }
        else
        {
          return true;
        }
      }
      catch (Exception ex)
      {
        LogError(CLASS_NAME, "SaveSearchBeforeNewSearch", ex);
        return false;
      }
      return false;
    }

    /// <summary>
    /// Fetches folder IDs on a separate thread while the filter control builds the query. Join
    /// waits for that thread before m_folderIdArray is read, so the IDs are complete when they are
    /// added. The finally block clears m_folderIdArray, so the next build cannot pick up old IDs.
    /// The result is null when no filter control exists.
    /// </summary>
    private QueryBuilderClass StartQueryBuilding()
    {
      QueryBuilderClass objQueryBuilder = null;
      try
      {
        LogInfo(CLASS_NAME, "StartQueryBuilding", "Start");

        Thread objThreadGetFolderId = new Thread(GetFolderIDArray) {Name = "ThreadGetFolderId"};
        objThreadGetFolderId.Start();

        if (m_filterUserControl != null)
        {
          objQueryBuilder = m_filterUserControl.StartQueryBuilding();
        }

        // Join is skipped once the thread has finished; in that case the array is already filled.
        if (objThreadGetFolderId.IsAlive)
        {
          objThreadGetFolderId.Join();
        }

        if (objQueryBuilder != null)
        {
          objQueryBuilder.AddFolderAndReaderFiltersToFiltersList(m_folderIdArray);
        }
        objQueryBuilder.m_globalFilter = GetGlobalFilter();
        LogInfo(CLASS_NAME, "StartQueryBuilding", "End");
      }
      catch (Exception ex)
      {
        LogError(CLASS_NAME, "StartQueryBuilding", ex);
      }
      finally
      {
        m_folderIdArray = null;
      }
      return objQueryBuilder;
    }

    /// <summary>
    /// Returns the trimmed search text, for example "mail" for "  mail ". It returns null when the
    /// business layer judges the text to be only special characters.
    /// </summary>
    private string GetGlobalFilter()
    {
      string filterString = string.Empty;
      try
      {
        if (tableLayoutLeftPanel.InvokeRequired)
        {
          Invoke((delegate_getGlobalFilter) GetGlobalFilter);
          return filterString;
        }
        bool IsStringContainsOnlySpecialChars = m_objBusinessLogicLayer
                                                  .CheckWhetherStringContainsOnlySpecialChars(
                                                    txtSearchString.Text.Trim());
        if (!IsStringContainsOnlySpecialChars)
        {
          filterString = txtSearchString.Text.Trim();
        }
        else
        {
          filterString = null;
        }
      }
      catch (Exception ex)
      {
        LogError(CLASS_NAME, "GetGlobalFilter", ex);
      }
      return filterString;
    }

    /// <summary>
    /// Runs on the worker thread. It clears the saved name, so the new search counts as unsaved. It
    /// stops the current search on this same thread (false), so the stop ends before the completion
    /// handler starts the next search. e.Cancel passes on a cancel requested by a second click in
    /// the meantime.
    /// </summary>
    private void backgroundWorkerStartSearch_DoWork(object sender, DoWorkEventArgs e)
    {
      try
      {
        m_savedResult_name = string.Empty;
        StopSearch(false);
        e.Cancel = backgroundWorkerStartSearch.CancellationPending;
      }
      catch (Exception ex)
      {
        LogError(CLASS_NAME, "backgroundWorkerStartSearch_DoWork", ex);
      }
    }

    /// <summary>
    /// Runs on the UI thread once DoWork ends and does nothing when cancelled. Otherwise it records
    /// General as the clicked search type, locks the controls and builds the query. Search details
    /// are built and passed on only when AddLogEvent has a subscriber. StartSearch is then queued
    /// with a single query builder in General mode. If a step throws, SearchCompleted restores the
    /// UI.
    /// </summary>
    private void backgroundWorkerStartSearch_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      SearchDetails objSearchDetails = null;
      try
      {
        if (!e.Cancelled)
        {
          MessageClass.m_SearchTypeWhenSearchWasClicked = SearchType.General;
          DisableControlsOnStartSearch(SearchType.General);
          UpdateUI_SearchStarted();
          QueryBuilderClass objQueryBuilder = StartQueryBuilding();

          if (AddLogEvent != null)
          {
            objSearchDetails = GetSearchDetailsObject(objQueryBuilder);
            if (objSearchDetails != null)
            {
              objSearchDetails.objSearchIn = GetSearchInObject();
              objSearchDetails.objSearchType = SearchType.General;
            }
            AddLogEvent(objSearchDetails);
          }
          StartSearchParams startSearchParams = new StartSearchParams();
          startSearchParams.objQueryBuilders = new ArrayList();
          startSearchParams.objQueryBuilders.Add(objQueryBuilder);
          startSearchParams.objSearchMode = ISearch.SearchMode.General;
          startSearchParams.searchType = SearchType.General;
          //Start search on a new thread
          ThreadPool.QueueUserWorkItem(m_objBusinessLogicLayer.StartSearch, startSearchParams);
        }
      }
      catch (Exception ex)
      {
        LogError(CLASS_NAME, "backgroundWorkerStartSearch_DoWork", ex);
        SearchCompleted();
      }
      finally
      {
        objSearchDetails = null;
      }
    }

    /// <summary>
    /// Flattens the builder's filters, grouped by item type and then by filter type, into a
    /// dictionary keyed by Operand1. The first filter for a field wins: two filters on "Subject"
    /// with "a" and then "b" keep only "a". Each filter's conjunction is turned from its string
    /// form into a Conjunction. A null builder gives a SearchDetails whose dictionary is never
    /// created.
    /// </summary>
    private SearchDetails GetSearchDetailsObject(QueryBuilderClass f_objQueryBuilder)
    {
      string functionName = "GetSearchDetailsObject";
      SearchDetails objSearchDetails = new SearchDetails();
      FieldDetails objFieldDetails = null;
      try
      {
        if (f_objQueryBuilder != null)
        {
          objSearchDetails.objDictFilterDetails = new Dictionary<string, FieldDetails>();
          if (f_objQueryBuilder.m_filtersFromUI != null)
          {
            Dictionary<FilterType, ArrayList> objItemFilterDict = null;
            foreach (KeyValuePair<MessagingItemType, Dictionary<FilterType, ArrayList>> keyValue in
              f_objQueryBuilder.m_filtersFromUI)
            {
              objItemFilterDict = keyValue.Value;
              foreach (KeyValuePair<FilterType, ArrayList> keyValueItemFilter in objItemFilterDict)
              {
                foreach (ISearch.Filter objFilter in keyValueItemFilter.Value)
                {
                  objFieldDetails = new FieldDetails();
                  objFieldDetails.Category = null;
                  objFieldDetails.SubCategory = null;
                  objFieldDetails.FieldName = objFilter.Operand1;
                  objFieldDetails.SearchString = objFilter.Operand2;
                  objFieldDetails.objConjunction = GetConjunctionObject(Convert.ToString(objFilter.Conjuntion));

                  if (!objSearchDetails.objDictFilterDetails.ContainsKey(objFilter.Operand1))
                  {
                    objSearchDetails.objDictFilterDetails.Add(objFilter.Operand1, objFieldDetails);
                  }
                }
              }
            }
          }
          if (!string.IsNullOrEmpty(f_objQueryBuilder.m_globalFilter))
          {
            objFieldDetails = new FieldDetails();
            objFieldDetails.Category = null;
            objFieldDetails.FieldName = "GlobalField";
            objFieldDetails.objConjunction = Conjunction.NONE;
            objFieldDetails.SearchString = f_objQueryBuilder.m_globalFilter;
            // Unlike the guarded adds above, Add throws if "GlobalField" is already a key. The
            // catch logs it, and the details are returned without the global entry.
            objSearchDetails.objDictFilterDetails.Add("GlobalField", objFieldDetails);
          }
        }
      }
      catch (Exception ex)
      {
        LogError(CLASS_NAME, functionName, ex);
      }
      finally
      {
        objFieldDetails = null;
      }
      return objSearchDetails;
    }

    /// <summary>
    /// Compares lower-cased enum names, so "Or" gives OR. Any text that matches none gives NONE.
    /// Null input throws in ToLower; the error is logged and NONE is returned.
    /// </summary>
    private Conjunction GetConjunctionObject(string p_Conjunction)
    {
      string functionName = "GetConjunctionObject";
      Conjunction objConjunction = Conjunction.NONE;
      try
      {
        if (p_Conjunction.ToLower() == Conjunction.NONE.ToString().ToLower())
        {
          objConjunction = Conjunction.NONE;
        }
        else if (p_Conjunction.ToLower() == Conjunction.AND.ToString().ToLower())
        {
          objConjunction = Conjunction.AND;
        }
        else if (p_Conjunction.ToLower() == Conjunction.OR.ToString().ToLower())
        {
          objConjunction = Conjunction.OR;
        }
      }
      catch (Exception ex)
      {
        LogError(CLASS_NAME, functionName, ex);
      }
      return objConjunction;
    }

    /// <summary>
    /// Thread body used by StartQueryBuilding. It fills m_folderIdArray through OnGetFolderID's out
    /// parameter and leaves it null when the event has no subscriber.
    /// </summary>
    private void GetFolderIDArray()
    {
      m_folderIdArray = null;
      if (OnGetFolderID != null)
      {
        OnGetFolderID(out m_folderIdArray);
      }
    }

    /// <summary>
    /// Returns true when the panel may go on after dealing with the current state. Running: the
    /// user is asked, Yes stops the search on a thread and No resets, and both return false. Not
    /// saved, with tabs open: Yes saves and resets if a name results and returns false; No stops,
    /// clears and returns true. Saved under a name: stops and rebuilds a fresh filter control.
    /// Ready: stops and clears.
    /// </summary>
    private bool CheckSearchState()
    {
      try
      {
        if (m_searchState != enumSearchState.Ready)
        {
          if (m_searchState == enumSearchState.Running)
          {
            DialogResult dr = SysUtil.ShowAlert(MessageClass.PRODUCT_NAME, MessageClass.SEARCH_BUSY_MESSAGE,
                                                Choice.YesNo, IconType.Information);
            if (dr == DialogResult.Yes)
            {
              StopSearch(true);
            }
            else
            {
              ResetAll();
            }
            return false;
          }
          else
          {
            DialogResult dr;
            if (!(m_searchState == enumSearchState.Saved && !string.IsNullOrEmpty(m_savedResult_name)))
            {
              if (CustomTabSearchResult.TabPages.Count > 0)
              {
                dr = SysUtil.ShowAlert(MessageClass.PRODUCT_NAME, MessageClass.ANOTHER_RESULT_OPEN, Choice.YesNo,
                                       IconType.Information);
                if (dr == DialogResult.Yes)
                {
                  if (btnSaveResult_Click())
                  {
                    ResetAll();
                    ClearUserInput_filters();
                  }
                }
                else if (dr == DialogResult.No)
                {
                  StopSearch(true);
                  ClearUserInput_filters();
                  return true;
                }
                // Reached after a Yes, and for any dialog result other than Yes or No.
                return false;
              }
              else
              {
                ClearUserInput_filters();
                StopSearch(true);
                return true;
              }
            }
            else
            {
              StopSearch(true);
              pnlFilter.Controls.Clear();
              ClearUserInput_filters();
              // A null builder with no current control creates a new one. Otherwise the existing
              // control, removed from pnlFilter just above, is added back.
              AddFilterUserControl(null);
              return true;
            }
          }
        }
        else
        {
          StopSearch(true);
          ClearUserInput_filters();
          return true;
        }
      }
      catch (Exception ex)
      {
        LogError(CLASS_NAME, "CheckSearchState", ex);
        return false;
      }
    }

    /// <summary>
    /// With true, the business-layer stop runs on a new named thread so the caller is not blocked.
    /// With false, it runs on the caller's thread, as DoWork needs. If starting the stop throws,
    /// SearchStopped resets the panel.
    /// </summary>
    private void StopSearch(bool p_isCallInThread)
    {
      try
      {
        UpdateUI_StoppingSearch();
        if (p_isCallInThread)
        {
          Thread objThreadStopSearch = new Thread(m_objBusinessLogicLayer.StopSearch) {Name = "threadStopSearch"};
          objThreadStopSearch.Start();
        }
        else
        {
          m_objBusinessLogicLayer.StopSearch();
        }
      }
      catch (Exception ex)
      {
        LogError(CLASS_NAME, "StopSearch", ex);
        SearchStopped();
      }
    }

    /// <summary>
    /// Empties the free-text box and the filter control's panel of filters.
    /// </summary>
    private void ClearUserInput_filters()
    {
      try
      {
        txtSearchString.Text = string.Empty;
        if (m_filterUserControl != null)
        {
          m_filterUserControl.ClearFlowLayoutPanelFilters();
        }
      }
      catch (Exception ex)
      {
        LogError(CLASS_NAME, "ClearUserInput_filters", ex);
      }
    }

    /// <summary>
    /// Builds a new filter control when given a query builder or when none exists yet, and reuses
    /// the existing one otherwise. In both cases the control is docked into pnlFilter.
    /// </summary>
    private void AddFilterUserControl(QueryBuilderClass p_objQueryBuilder)
    {
      try
      {
        if (p_objQueryBuilder != null || m_filterUserControl == null)
        {
          CreateFiltersUserControl(p_objQueryBuilder);
          m_filterUserControl.initLocalizationStrings();
          RegisterControlEvents(m_filterUserControl);
        }
        pnlFilter.Controls.Add(m_filterUserControl);
        m_filterUserControl.Dock = DockStyle.Fill;
      }
      catch (Exception ex)
      {
        LogError(CLASS_NAME, "AddFilterUserControl", ex);
      }
    }

    /// <summary>
    /// Click wrapper that runs the save and ignores its bool result.
    /// </summary>
    private void btnSaveResult_Click(object sender, EventArgs e)
    {
      try
      {
        btnSaveResult_Click();
      }
      catch (Exception ex)
      {
        LogError(CLASS_NAME, "btnSaveResult_Click", ex);
      }
    }

    /// <summary>
    /// When a name is recorded, it saves over that name without asking; otherwise it asks for a
    /// name. Returns true only when a name is recorded afterwards, so a cancelled or failed save
    /// gives false.
    /// </summary>
    private bool btnSaveResult_Click()
    {
      try
      {
        if (!string.IsNullOrEmpty(m_savedResult_name))
        {
          saveSearchResult(m_savedResult_name, null);
        }
        else
        {
          ShowForm_AcceptSearchResultName();
        }
        return !string.IsNullOrEmpty(m_savedResult_name);
      }
      catch (Exception ex)
      {
        LogError(CLASS_NAME, "btnSaveResult_Click", ex);
        return false;
      }
    }

    /// <summary>
    /// Save As always asks for a name, even when the result was already saved under one.
    /// </summary>
    private void btnSaveResultAs_Click(object sender, EventArgs e)
    {
      try
      {
        ShowForm_AcceptSearchResultName();
      }
      catch (Exception ex)
      {
        LogError(CLASS_NAME, "btnSaveResultAs_Click", ex);
      }
    }

    /// <summary>
    /// The name form gets the existing saved names. ShowDialog blocks until the OK or Cancel
    /// handler, or the window box, closes it. The local l_objForm keeps a reference for Dispose,
    /// because the handlers null the field.
    /// </summary>
    private void ShowForm_AcceptSearchResultName()
    {
      try
      {
        List<string> savedResultsNameList = m_objBusinessLogicLayer.getSavedResultsNameList();

        AcceptSearchResultName l_objForm = m_FormAcceptSearchResultName = new AcceptSearchResultName(savedResultsNameList);
        registerEvents_FormAcceptSearchResultName(true);
        m_FormAcceptSearchResultName.ShowDialog();
        // Closed with the window box, the form is still set and its handlers attached.
        if (m_FormAcceptSearchResultName != null)
        {
          registerEvents_FormAcceptSearchResultName(false);
          m_FormAcceptSearchResultName = null;
        }
        l_objForm.Dispose();
      }
      catch (Exception ex)
      {
        LogError(CLASS_NAME, "ShowForm_AcceptSearchResultName", ex);
      }
    }

    private void registerEvents_FormAcceptSearchResultName(bool p_register)
    {
      try
      {
        if (p_register)
        {
          m_FormAcceptSearchResultName.OkButtonClickEvent +=
            m_FormAcceptSearchResultName_OkButtonClickEvent;
          m_FormAcceptSearchResultName.CancelButtonClickEvent +=
            m_FormAcceptSearchResultName_CancelButtonClickEvent;
        }
        else
        {
          m_FormAcceptSearchResultName.OkButtonClickEvent -=
            m_FormAcceptSearchResultName_OkButtonClickEvent;
          m_FormAcceptSearchResultName.CancelButtonClickEvent -=
            m_FormAcceptSearchResultName_CancelButtonClickEvent;
        }
      }
      catch (Exception ex)
      {
        LogError(CLASS_NAME, "registerEvents_FormAcceptSearchResultName", ex);
      }
    }

    /// <summary>
    /// Detaches the handlers before closing, then nulls the field so
    /// ShowForm_AcceptSearchResultName skips its own clean-up.
    /// </summary>
    private void m_FormAcceptSearchResultName_CancelButtonClickEvent()
    {
      try
      {
        registerEvents_FormAcceptSearchResultName(false);
        m_FormAcceptSearchResultName.Close();
        m_FormAcceptSearchResultName = null;
      }
      catch (Exception ex)
      {
        LogError(CLASS_NAME, "f_FormAcceptSearchResultName_OkButtonClickEvent", ex);
      }
    }

    /// <summary>
    /// Closes and releases the name form before saving, so the save alerts appear with the dialog
    /// gone.
    /// </summary>
    private void m_FormAcceptSearchResultName_OkButtonClickEvent(string p_name, string p_note)
    {
      try
      {
        registerEvents_FormAcceptSearchResultName(false);
        m_FormAcceptSearchResultName.Close();
        m_FormAcceptSearchResultName = null;
        saveSearchResult(p_name, p_note);
        Invoke((delegate_update) disable_saveButton);
      }
      catch (Exception ex)
      {
        LogError(CLASS_NAME, "f_FormAcceptSearchResultName_OkButtonClickEvent", ex);
      }
    }

    private void disable_saveButton()
    {
      try
      {
        btnSaveSearchResult.Enabled = false;
      }
      catch (Exception ex)
      {
        LogError(CLASS_NAME, "disable_saveButton", ex);
      }
    }

    private void saveSearchResult(string p_name, string p_note)
    {
      try
      {
        // The name is stored only when SaveSearchResult succeeds, so a failed save leaves no name
        // that would count as saved.
        if (m_objBusinessLogicLayer.SaveSearchResult(p_name, p_note))
        {
          m_savedResult_name = p_name;
          SysUtil.ShowAlert(MessageClass.PRODUCT_NAME, MessageClass.SAVE_SUCCESSFULL, Choice.OK, IconType.Information);
          // The Saved state, together with the name set above, makes SaveSearchBeforeNewSearch and
          // CheckSearchState treat the open result as saved.
          m_searchState = enumSearchState.Saved;
        }
        else
        {
          SysUtil.ShowAlert(MessageClass.PRODUCT_NAME, MessageClass.SAVE_FAIL, Choice.OK, IconType.Error);
        }
      }
      catch (Exception ex)
      {
        LogError(CLASS_NAME, "saveSearchResult", ex);
      }
    }

    /// <summary>
    /// After the save check it loads the saved-result names and shows a notice when there are none.
    /// It opens the picker only while the open-result worker is idle, so a second open cannot start
    /// while one is loading.
    /// </summary>
    private void btnOpenSavedResult_Click(object sender, EventArgs e)
    {
      try
      {
        if (SaveSearchBeforeNewSearch())
        {
          Dictionary<string, string> savedResultDict = m_objBusinessLogicLayer.getSavedResultsNameDict();
          if (savedResultDict == null || 0 >= savedResultDict.Count)
          {
            //no saved results
            SysUtil.ShowAlert(MessageClass.PRODUCT_NAME, MessageClass.m_strNoSavedReults, Choice.OK,
                              IconType.Information);
          }
          else
          {
            if (!bgWorkerOpenSavedResult.IsBusy)
            {
              m_SavedSearchResultsForm = new SavedSearchResultsForm(savedResultDict);
              registerEvents_SavedSearchResultsForm(true);
              m_SavedSearchResultsForm.ShowDialog();
            }
          }
        }
      }
      catch (Exception ex)
      {
        LogError(CLASS_NAME, "btnOpenSavedResult_Click", ex);
      }
    }

    /// <summary>
    /// Attaches or detaches the open and cancel handlers of the saved-results form; the form field
    /// must be set before either call.
    /// </summary>
    private void registerEvents_SavedSearchResultsForm(bool p_register)
    {
      try
      {
        if (p_register)
        {
          m_SavedSearchResultsForm.OpenResultClickEvent += m_SavedSearchResultsForm_OpenResultClickEvent;
          m_SavedSearchResultsForm.CancelButtonClickEvent +=
            m_SavedSearchResultsForm_CancelButtonClickEvent;
        }
        else
        {
          m_SavedSearchResultsForm.OpenResultClickEvent -= m_SavedSearchResultsForm_OpenResultClickEvent;
          m_SavedSearchResultsForm.CancelButtonClickEvent -=
            m_SavedSearchResultsForm_CancelButtonClickEvent;
        }
      }
      catch (Exception ex)
      {
        LogError(CLASS_NAME, "registerEvents_SavedSearchResultsForm", ex);
      }
    }

    /// <summary>
    /// Detaches the handlers, then closes, disposes and nulls the form, so the next open starts
    /// with a new instance.
    /// </summary>
    private void m_SavedSearchResultsForm_CancelButtonClickEvent()
    {
      try
      {
        registerEvents_SavedSearchResultsForm(false);
        m_SavedSearchResultsForm.Close();
        m_SavedSearchResultsForm.Dispose();
        m_SavedSearchResultsForm = null;
      }
      catch (Exception ex)
      {
        LogError(CLASS_NAME, "m_SavedSearchResultsForm_CancelClickClickEvent", ex);
      }
    }
  }
}
