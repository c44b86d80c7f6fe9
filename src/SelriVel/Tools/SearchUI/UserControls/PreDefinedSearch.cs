/*
 * A WinForms user control that lets the user pick a category and then a sub-category from two
 * drop-down lists, and start or stop a predefined search. A PreDefinedSearchPresenter fills both
 * lists and builds the query, and it asks the control for field names, which the control passes on
 * to its GetFieldsToSearchInEvent subscriber. Choosing a category reloads the sub-category list
 * and selects its first entry. User choices tint the control with the highlighting color and
 * notify the parent; programmatic ones, guarded by m_SelectedIndexChangedProgramatically, do
 * neither. Clicking search swaps the search and stop panels, saves the selection as a
 * PreDefinedFilterDetails and raises StartSearchClickedEvent, and the host calls SearchCompleted
 * to swap the panels back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using SelriVel.Tools.SearchUI.Classes;
using PrinoVex.ISearch;

namespace SelriVel.Tools.SearchUI.UserControls
{
    public partial class PreDefinedSearch : UserControl
    {
        #region Constants
        /// <summary>
        /// Also assigned as the control's Name in InitializeComponent.
        /// </summary>
        private const string CLASS_NAME = "PreDefinedSearch";
        #endregion

        #region Member Variables
        /// <summary>
        /// Base background, applied at Load and kept on the footer panel while the body is tinted;
        /// the default is set in the constructor.
        /// </summary>
        private Color m_ControlBackColor;
        /// <summary>
        /// Tint applied to the body when the user changes either drop-down.
        /// </summary>
        private Color m_ControlHighlightingColor;
        /// <summary>
        /// Set true around programmatic selections so the SelectedIndexChanged handlers skip the
        /// highlight and the parent notification. It is a plain bool, not a counter:
        /// SetDefaultItemsOfTemplateComboBox clears it even when it runs inside a category change
        /// started by SetDefaultItemsOfCategoryComboBox, so the category handler must test it
        /// before making that nested call.
        /// </summary>
        private bool m_SelectedIndexChangedProgramatically;
        /// <summary>
        /// Created in the constructor with this control and kept for the control's lifetime; it
        /// fills both lists, builds the query and holds the search fields read by
        /// GetSearchDetailsObject.
        /// </summary>
        private PreDefinedSearchPresenter m_PreDefinedSearchPresenter;
        /// <summary>
        /// Snapshot taken by SaveFilters at the last search click; it is null until the first
        /// search and is replaced on each later one.
        /// </summary>
        private PreDefinedFilterDetails m_PreDefinedFilterDetails;
        #endregion

        #region Delegate Declarations
     
        /// <summary>
        /// Selection snapshot returned by GetPreDefinedFilterDetails, and the element type
        /// LoadGivenFilters expects in its ArrayList; marked serializable so the runtime's
        /// serializers accept it.
        /// </summary>
        [Serializable]
        public class PreDefinedFilterDetails
        {
            /// <summary>
            /// ItemName of the selected category item; LoadGivenFilters matches it against item
            /// names again.
            /// </summary>
            public string Category;
            /// <summary>
            /// ItemName of the selected sub-category item.
            /// </summary>
            public string SubCategory;
            /// <summary>
            /// Filled from GetSearchFolderIdsForPreDefinedSearchEvent; stays null when that event
            /// has no subscriber.
            /// </summary>
            public List<PrinoVex.ISearch.ISearch.Filter> FolderIDs;
        }

        public delegate void SetHighlightingColorToParentControlDelegate();
        /// <summary>
        /// Signature used to forward the presenter's request for the field names a given expression
        /// should be searched in.
        /// </summary>
        public delegate List<string> GetFieldsToSearchInDelegate(RegularExpressionDetails p_ExpressionDetails);
        
        /// <summary>
        /// Lets SetValueToControl call itself again on the UI thread with the same arguments.
        /// </summary>
        public delegate void SetValueToControlDelegate(Control control, Object val);

        /// <summary>
        /// Lets the host supply the folder filters that are saved with each search.
        /// </summary>
        public delegate List<PrinoVex.ISearch.ISearch.Filter> GetSearchFolderIdsForPreDefinedSearchDelegate();

        #endregion

        #region Delegate Instantiations
        /// <summary>
        /// Raised after a click on the search button, label or panel, once the panels are swapped
        /// and the selection is saved.
        /// </summary>
        public delegate void StartSearchClickedDeleagte();
        /// <summary>
        /// Raised by clicks on the stop button, label or panel; the control does not swap the
        /// panels back itself, SearchCompleted does.
        /// </summary>
        public delegate void StopSearchClickedDelegate();
        #endregion

        #region Event Declarations
      
        /// <summary>
        /// Subscribers can read GetPreDefinedFilterDetails inside their handler, because
        /// SaveFilters runs before this event is raised.
        /// </summary>
        public event StartSearchClickedDeleagte StartSearchClickedEvent;
        public event StopSearchClickedDelegate StopSearchClickedEvent;

      

        /// <summary>
        /// Raised only for selections the user makes, right after this control takes the
        /// highlighting color.
        /// </summary>
        public event SetHighlightingColorToParentControlDelegate SetHighlightingColorToParentControlEvent;
        /// <summary>
        /// Called once per search click, from SaveFilters.
        /// </summary>
        public event GetSearchFolderIdsForPreDefinedSearchDelegate GetSearchFolderIdsForPreDefinedSearchEvent;
        /// <summary>
        /// Reached through the presenter handler below; with no subscriber the presenter receives
        /// null.
        /// </summary>
        public event GetFieldsToSearchInDelegate GetFieldsToSearchInEvent;
        #endregion

        #region Public Properties
        /// <summary>
        /// Plain stored value: setting it after Load does not repaint the body; it is used at the
        /// next Load and whenever the footer color is set.
        /// </summary>
        public Color ControlBackColor
        {
            get
            {
                return m_ControlBackColor;
            }
            set
            {
                m_ControlBackColor = value;
            }
        }

        /// <summary>
        /// Read each time a user selection highlights the control.
        /// </summary>
        public Color ControlHighlightingColor
        {
            get
            {
                return m_ControlHighlightingColor;
            }
            set
            {
                m_ControlHighlightingColor = value;
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// This method is a callback request for the change language event fired from parent.
        /// </summary>
        public void ChangeLanguage()
        {
            // Re-reads the four label texts from resources after a language change.
            try
            {
                initializeLocalStrings();
            }
            catch (Exception ex)
            {
                // Like most methods here, a failure is logged as two entries, message then stack
                // trace, and is not rethrown, so the caller sees no exception.
                MessageClass.m_objLogFile.Error("PreDefinedSearch->ChangeLanguage:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("PreDefinedSearch->ChangeLanguage:: StackTrace:'" + ex.StackTrace + "'");
            }
        }
        #endregion 

        #region Constructor & Methods
        /// <summary>
        /// Default constructor.
        /// </summary>
        public PreDefinedSearch()
        {
            try
            {
                // Must run first, because the presenter and initializeLocalStrings use the
                // controls it creates.
                InitializeComponent();
                m_PreDefinedSearchPresenter = new PreDefinedSearchPresenter(this);
                m_PreDefinedSearchPresenter.GetFieldNamesToSearchInEvent+=new PreDefinedSearchPresenter.GetFieldNamesToSearchInDelegate(m_PreDefinedSearchPresenter_GetFieldNamesToSearchInEvent);
                // Defaults are set before Load applies m_ControlBackColor, so a host can override
                // them through the properties before the control loads.
                m_ControlBackColor = Color.FromArgb(227, 239, 255);
                m_ControlHighlightingColor = Color.FromArgb(250, 209, 135);
                // Replaces the fixed label texts from the designer with localized ones.
                initializeLocalStrings();
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("PreDefinedSearch->PreDefinedSearch:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("PreDefinedSearch->PreDefinedSearch:: StackTrace:'" + ex.StackTrace + "'");
            }
        }

        List<string> m_PreDefinedSearchPresenter_GetFieldNamesToSearchInEvent(RegularExpressionDetails regularExpressionDetails)
        {
            // Bridges the presenter to the host: returns the subscriber's list, or null when
            // nobody has subscribed.
            if (GetFieldsToSearchInEvent != null)
                return GetFieldsToSearchInEvent(regularExpressionDetails);
            else
                return null;
        }

        private void initializeLocalStrings()
        {
            try
            {
                // Each label uses a fixed resource key; a failure stops the remaining assignments,
                // and those labels keep their old text.
                lblExpression.Text = ResourceFetcher.GetString("PREDEFINED_SEARCH_USERCONTROL_LABEL_SUBCATEGORY");
                lblSelectCategory.Text = ResourceFetcher.GetString("PREDEFINED_SEARCH_USERCONTROL_LABEL_CATEGORY");
                lblSearch.Text = ResourceFetcher.GetString("PREDEFINED_SEARCH_USERCONTROL_LABEL_SEARCH");
                lblStop.Text = ResourceFetcher.GetString("PREDEFINED_SEARCH_USERCONTROL_LABEL_STOP");
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("PreDefinedSearch->initializeLocalStrings:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("PreDefinedSearch->initializeLocalStrings:: StackTrace:'" + ex.StackTrace + "'");
            }
        }
        #endregion

        #region General Events
        /// <summary>
        /// Fires on loading of PreDefinedSearch user control.
        /// This event loads all the categories into the category combobox and loads templates for the selected category.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PreDefinedSearch_Load(object sender, EventArgs e)
        {
            try
            {
                // Applied once here; later color changes go through SetColor and
                // SetColorToControl.
                this.BackColor = m_ControlBackColor;
                // Categories must be loaded before the defaults are chosen, because the default is
                // item 0.
                m_PreDefinedSearchPresenter.FillComboBoxWithCategories(ref comboBox_Category);
                // Selecting the first category runs its handler, which loads that category's
                // templates.
                SelectDefaultItemsOfComboBox();
            }
            catch(Exception ex)
            {
                MessageClass.m_objLogFile.Error("PreDefinedSearch->PreDefinedSearch_Load:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("PreDefinedSearch->PreDefinedSearch_Load:: StackTrace:'" + ex.StackTrace + "'");
            }
        }

        private void SelectDefaultItemsOfComboBox()
        {
            try
            {
                // Category first, because its change handler reloads the template list that the
                // next call sets to its first entry. The second call also covers the case where
                // the category selection does not change and its handler does not run.
                SetDefaultItemsOfCategoryComboBox();
                SetDefaultItemsOfTemplateComboBox();
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("PreDefinedSearch->SelectDefaultItemsOfComboBox:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("PreDefinedSearch->SelectDefaultItemsOfComboBox:: StackTrace:'" + ex.StackTrace + "'");
            }
        }

        private void SetDefaultItemsOfTemplateComboBox()
        {
            // With an empty list nothing is selected and the flag is not touched.
            if (comboBox_ExpressionTemplate.Items.Count > 0)
            {
                // The SelectedIndexChanged handler runs synchronously inside the assignment, so
                // the flag marks this reset as programmatic.
                m_SelectedIndexChangedProgramatically = true;
                comboBox_ExpressionTemplate.SelectedItem = comboBox_ExpressionTemplate.Items[0];
                m_SelectedIndexChangedProgramatically = false;
            }
        }

        private void SetDefaultItemsOfCategoryComboBox()
        {
            if (comboBox_Category.Items.Count > 0)
            {
                // Same guard; the category handler raised here reloads the templates while the
                // flag is still true.
                m_SelectedIndexChangedProgramatically = true;
                comboBox_Category.SelectedItem = comboBox_Category.Items[0];
                m_SelectedIndexChangedProgramatically = false;
            }
        }

        public QueryBuilderClass GenerateQueryBuilderClass()
        {
            // Stays null when the presenter throws, so callers must check the result.
            QueryBuilderClass QBC = null;
            try
            {
                QBC= m_PreDefinedSearchPresenter.GenerateQueryBuilderClass();
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("PreDefinedSearch->GenerateQueryBuilderClass:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("PreDefinedSearch->GenerateQueryBuilderClass:: StackTrace:'" + ex.StackTrace + "'");
            }
            return QBC;
        }

        public void ResetValues()
        {
            try
            {
                // Marshals to the UI thread; Invoke waits until the reset has finished.
                if (this.InvokeRequired)
                {
                    Invoke(new NoParamDelegate(ResetValues));
                }
                else
                {
                    // Restores item 0 in both lists without highlighting; the snapshot in
                    // m_PreDefinedFilterDetails is kept.
                    SelectDefaultItemsOfComboBox();
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("PreDefinedSearch->ResetValues:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("PreDefinedSearch->ResetValues:: StackTrace:'" + ex.StackTrace + "'");
            }
        }

        public void LoadGivenFilters(ArrayList Filters)
        {
            try
            {
                // Null or empty input leaves the current selection unchanged.
                if (Filters != null && Filters.Count > 0)
                {
                    // Each element is cast to PreDefinedFilterDetails, and any other type throws
                    // and is logged. Later entries overwrite earlier ones, so with two filters the
                    // lists end on the names from the second.
                    foreach (PreDefinedFilterDetails filter in Filters)
                    {
                        // Category first: its change handler reloads the template list, so the
                        // sub-category name is looked up in the new list. The flag is false here,
                        // so this selection counts as a user change and highlights the control.
                        SetValueToControl(comboBox_Category, filter.Category);
                        SetValueToControl(comboBox_ExpressionTemplate, filter.SubCategory);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("PreDefinedSearch->LoadGivenFilters:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("PreDefinedSearch->LoadGivenFilters:: StackTrace:'" + ex.StackTrace + "'");
            }
        }

        private void SetValueToControl(Control control, Object val)
        {
            try
            {
                // Calls itself again through this control's Invoke with the same arguments.
                if (control.InvokeRequired)
                {
                    this.Invoke(new SetValueToControlDelegate(SetValueToControl), control, val);
                }
                else
                {
                    // Dispatches on the exact runtime type name, so a subclass of ComboBox and
                    // every other control type fall through and nothing happens.
                    string type = control.GetType().Name;
                    switch (type)
                    {
                        case "ComboBox":
                            ComboBox comboBox = (ComboBox)control;
                            if (comboBox.Items.Count > 0)
                            {
                                for (int i = 0; i < comboBox.Items.Count; i++)
                                {
                                    // Every item must be a ComboBoxItem, or the cast throws and is
                                    // logged. ItemName is compared with the value's string form;
                                    // the first match wins, and with no match the selection stays
                                    // as it is.
                                    if (((ComboBoxItem)comboBox.Items[i]).ItemName == Convert.ToString(val))
                                    {
                                        comboBox.SelectedItem = comboBox.Items[i];
                                        break;
                                    }
                                }
                            }
                            break;
                        
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("PreDefinedSearch->SetValueToControl:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("PreDefinedSearch->SetValueToControl:: StackTrace:'" + ex.StackTrace + "'");
            }
        }

        public void SetColor(Color p_Color)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    // Same marshalling pattern as ResetValues.
                    Invoke(new SetColorDelegate(SetColor), p_Color);
                }
                else
                {
                    // The body takes the given color while the footer keeps the base color, so the
                    // search area does not change.
                    this.BackColor = p_Color;
                    this.pnlFooter.BackColor = m_ControlBackColor;
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("PreDefinedSearch->SetColor:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("PreDefinedSearch->SetColor:: StackTrace:'" + ex.StackTrace + "'");
            }
        }
        /// <summary>
        /// Delegates for the Invoke calls that move work onto the UI thread.
        /// </summary>
        private delegate void NoParamDelegate();
        private delegate void SetColorDelegate(Color p_Color);
        private delegate void SetColorToControlDelegate(Color color);
        #endregion

        #region Control Events
        /// <summary>
        /// Fires when the seleted index of category combobox is changed.
        /// This event loads associated templates corresponding to the selected category in to
        /// the template combobox.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBox_Category_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Reloads the templates for the newly selected category. If nothing is selected,
                // the cast gives null and reading ItemName throws; that is logged and the old
                // templates remain.
                m_PreDefinedSearchPresenter.FillComboBoxWithCategoryTempates(((ComboBoxItem)comboBox_Category.SelectedItem).ItemName, ref this.comboBox_ExpressionTemplate);
                // Tested before SetDefaultItemsOfTemplateComboBox, which sets the flag back to
                // false.
                if (!m_SelectedIndexChangedProgramatically)
                {
                    SetColorToControl(m_ControlHighlightingColor);
                    if (SetHighlightingColorToParentControlEvent != null)
                    {
                        SetHighlightingColorToParentControlEvent();
                    }
                }
                // Selects the first template of the new list, so the previous sub-category is not
                // kept.
                SetDefaultItemsOfTemplateComboBox();
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("PreDefinedSearch->comboBox_Category_SelectedIndexChanged:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("PreDefinedSearch->comboBox_Category_SelectedIndexChanged:: StackTrace:'" + ex.StackTrace + "'");
            }
        }

        /// <summary>
        /// Same effect as SetColor; the selection handlers use this one.
        /// </summary>
        private void SetColorToControl(Color color)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    Invoke(new SetColorToControlDelegate(SetColorToControl), color);
                }
                else
                {
                    this.BackColor = color;
                    this.pnlFooter.BackColor = m_ControlBackColor;
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("PreDefinedSearch->SetColorToControl:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("PreDefinedSearch->SetColorToControl:: StackTrace:'" + ex.StackTrace + "'");
            }
        }

        /// <summary>
        /// Fires when the search button is clicked.
        /// This event fires the "StartSearchClickedEvent" event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSearch_Click(object sender, EventArgs e)
        {
            try
            {
                // Order matters: the panels are swapped, the selection is saved, and then
                // subscribers run and can read GetPreDefinedFilterDetails.
                ShowAndHideControlsOnStartSearch();
                SaveFilters();
                StartSearchClickedEvent();
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("PreDefinedSearch->btnSearch_Click:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("PreDefinedSearch->btnSearch_Click:: StackTrace:'" + ex.StackTrace + "'");
            }
        }

        internal SearchUserControl.SearchDetails GetSearchDetails()
        {
            return GetSearchDetailsObject();
        }

        private SearchUserControl.SearchDetails GetSearchDetailsObject()
        {
            string FunctionName = "GetSearchDetailsObject";
            SearchUserControl.SearchDetails objSearchDetails = null;
            SearchUserControl.FieldDetails objFieldDetails = null;
            try
            {
                // Returns null unless the presenter holds at least one search field.
                if (this.m_PreDefinedSearchPresenter != null && this.m_PreDefinedSearchPresenter.m_searchFields != null && this.m_PreDefinedSearchPresenter.m_searchFields.Count > 0)
                {
                    objSearchDetails = new SearchUserControl.SearchDetails();
                    objSearchDetails.objDictFilterDetails = new Dictionary<string, SearchUserControl.FieldDetails>();
                    foreach (AdvanceSearchPresenter.SearchField objSearchField in this.m_PreDefinedSearchPresenter.m_searchFields)
                    {
                        objFieldDetails = new SearchUserControl.FieldDetails();
                        // Uses the selected items' ToString rather than ItemName, which
                        // SaveFilters uses. If either list has no selection this throws, the error
                        // is logged, and the details built so far are returned.
                        objFieldDetails.Category = this.comboBox_Category.SelectedItem.ToString();
                        objFieldDetails.SubCategory = this.comboBox_ExpressionTemplate.SelectedItem.ToString();
                        objFieldDetails.FieldName = objSearchField.DisplayName;
                        // Every field is joined with OR.
                        objFieldDetails.objConjunction = SearchUserControl.Conjunction.OR;
                        // Keyed by display name, so a repeated name keeps its first entry; for
                        // example, fields A, B, A give two entries.
                        if (!objSearchDetails.objDictFilterDetails.ContainsKey(objSearchField.DisplayName))
                        {
                            objSearchDetails.objDictFilterDetails.Add(objSearchField.DisplayName, objFieldDetails);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("PreDefinedSearch->" + FunctionName + ":: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("PreDefinedSearch->" + FunctionName + ":: StackTrace:'" + ex.StackTrace + "'");
            }
            finally
            {
                objFieldDetails = null; FunctionName = null;
            }
            return objSearchDetails;
        }

        private void SaveFilters()
        {
            PreDefinedFilterDetails PreDefinedFilterDetails=null;
            try
            {
                // Marshals so that the combo boxes are read on the UI thread.
                if (this.InvokeRequired)
                {
                    Invoke(new NoParamDelegate(SaveFilters));
                }
                else
                {
                    PreDefinedFilterDetails = new PreDefinedFilterDetails();
                    // If either list has no selection this throws and is logged, and
                    // m_PreDefinedFilterDetails keeps its previous snapshot.
                    PreDefinedFilterDetails.Category = ((ComboBoxItem)this.comboBox_Category.SelectedItem).ItemName;
                    PreDefinedFilterDetails.SubCategory = ((ComboBoxItem)this.comboBox_ExpressionTemplate.SelectedItem).ItemName;
                    if(this.GetSearchFolderIdsForPreDefinedSearchEvent!=null)
                        PreDefinedFilterDetails.FolderIDs = this.GetSearchFolderIdsForPreDefinedSearchEvent();
                    // Stored only after every part has been built.
                    this.m_PreDefinedFilterDetails = PreDefinedFilterDetails;
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("PreDefinedSearch->SaveFilters:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("PreDefinedSearch->SaveFilters:: StackTrace:'" + ex.StackTrace + "'");
            }
            finally
            {
                PreDefinedFilterDetails = null;
            }
        }

        public PreDefinedFilterDetails GetPreDefinedFilterDetails()
        {
            try
            {
                // Returns the stored object itself, so changes the caller makes show up in later
                // reads.
                return this.m_PreDefinedFilterDetails;
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("PreDefinedSearch->GetPreDefinedFilterDetails:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("PreDefinedSearch->GetPreDefinedFilterDetails:: StackTrace:'" + ex.StackTrace + "'");
            }
            return null;
        }

        private void ShowAndHideControlsOnStartSearch()
        {
            try
            {
                if (this.InvokeRequired)
                {
                    Invoke(new NoParamDelegate(ShowAndHideControlsOnStartSearch));
                }
                else
                {
                    // SearchCompleted makes the opposite swap.
                    this.pnlSearch.Visible = false;
                    this.pnlStop.Visible = true;
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("PreDefinedSearch->ShowAndHideControlsOnStartSearch:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("PreDefinedSearch->ShowAndHideControlsOnStartSearch:: StackTrace:'" + ex.StackTrace + "'");
            }

        }

        /// <summary>
        /// Called by the host when a search ends; it can be called from any thread.
        /// </summary>
        public void SearchCompleted()
        {
            try
            {
                if (this.InvokeRequired)
                {
                    Invoke(new NoParamDelegate(SearchCompleted));
                }
                else
                {
                    pnlStop.Visible = false;
                    pnlSearch.Visible = true;
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("PreDefinedSearch->SearchCompleted:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("PreDefinedSearch->SearchCompleted:: StackTrace:'" + ex.StackTrace + "'");
            }
        }

        private void HighlightPictBox(object sender)
        {
            try
            {
                PictureBox btn = (PictureBox)sender;
                btn.BorderStyle = BorderStyle.Fixed3D;
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("PreDefinedSearch->HighlightPictBox:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("PreDefinedSearch->HighlightPictBox:: StackTrace:'" + ex.StackTrace + "'");
            }
        }

        private void UnHighlightPictBox(object sender)
        {
            try
            {
                PictureBox btn = (PictureBox)sender;
                btn.BorderStyle = BorderStyle.None;
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("PreDefinedSearch->UnHighlightPictBox:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("PreDefinedSearch->UnHighlightPictBox:: StackTrace:'" + ex.StackTrace + "'");
            }
        }

        private void btnSearch_MouseHover(object sender, EventArgs e)
        {
            HighlightPictBox(sender);
        }

        private void btnSearch_MouseLeave(object sender, EventArgs e)
        {
            UnHighlightPictBox(sender);
        }

        private void btnStopCurrentSearch_MouseHover(object sender, EventArgs e)
        {
            HighlightPictBox(sender);
        }

        private void btnStopCurrentSearch_MouseLeave(object sender, EventArgs e)
        {
            UnHighlightPictBox(sender);
        }

        private void btnStopCurrentSearch_Click(object sender, EventArgs e)
        {
            // Does nothing when nobody has subscribed.
            if (StopSearchClickedEvent != null)
                StopSearchClickedEvent();
        }

        private void comboBox_ExpressionTemplate_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Same guard as the category handler: programmatic template resets neither tint
                // the control nor notify the parent.
                if (!m_SelectedIndexChangedProgramatically)
                {
                    SetColorToControl(m_ControlHighlightingColor);
                    if (SetHighlightingColorToParentControlEvent != null)
                    {
                        SetHighlightingColorToParentControlEvent();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("PreDefinedSearch->comboBox_ExpressionTemplate_SelectedIndexChanged:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("PreDefinedSearch->comboBox_ExpressionTemplate_SelectedIndexChanged:: StackTrace:'" + ex.StackTrace + "'");
            }
        }

        private void PreDefinedSearch_Leave(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// A click on the label or the panel behaves like a click on the button.
        /// </summary>
        private void lblSearch_Click(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }

        private void pnlSearch_Click(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }

        /// <summary>
        /// The stop button, label and panel clicks all end in btnStopCurrentSearch_Click.
        /// </summary>
        private void btnSearchProgress_Click(object sender, EventArgs e)
        {
            btnStopCurrentSearch_Click(sender, e);
        }

        private void lblStop_Click(object sender, EventArgs e)
        {
            btnStopCurrentSearch_Click(sender, e);
        }

        private void pnlStop_Click(object sender, EventArgs e)
        {
            btnStopCurrentSearch_Click(sender, e);
        }

        private void PreDefinedSearch_Resize(object sender, EventArgs e)
        {
            ResizeSeperator();
        }

        /// <summary>
        /// Internal, so other classes in the assembly can call it as well.
        /// </summary>
        internal void ResizeSeperator()
        {
            // Log entries carry the Resize handler's name.
            string FunctionName = "PreDefinedSearch_Resize";
            try
            {
                // Stretches the separator line to the full width of the control; Refresh repaints
                // straight away instead of waiting for the next paint.
                this.pnlSeperator.Width = this.Width;
                this.Refresh();
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("PreDefinedSearch->" + FunctionName + ":: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("PreDefinedSearch->" + FunctionName + ":: StackTrace:'" + ex.StackTrace + "'");
            }
        }
        #endregion

      
    }
}
