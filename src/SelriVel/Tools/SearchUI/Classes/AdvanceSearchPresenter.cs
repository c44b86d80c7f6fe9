/*
 * Drives an advanced search panel made of filter rows. Each row is a FlowLayoutPanel holding a
 * field combo, a match-template combo, a value box, a conjunction combo, a delete box and an add
 * box, and every child's name ends in "_<row id>" so any control can be found again by name alone.
 * The constructor loads the field list and the template dictionary from two decrypted XML files.
 * Rows built later fill their combos from those two shared lists. Rows are read back into
 * SearchDetails, into query builders grouped by AND and OR, and into saved DynamicFilterDetails
 * entries that LoadGivenFilters can turn back into rows. Nearly every method that touches a
 * control first checks InvokeRequired and, if needed, re-runs itself on the UI thread through
 * Invoke, and most methods log and swallow exceptions, returning a default value instead.
 */
using SelriVel.Tools.SearchUI.UserControls;
using SelriVel.Tools.SearchUI.Properties;
using SysFramework.Tools;
using SysMessagingItems;
using PrinoVex.ISearch;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;

namespace SelriVel.Tools.SearchUI.Classes
{
    /// <summary>
    /// Holds no row data of its own apart from the saved filter details and the last regex field
    /// names. The row controls in flowLayoutPnl_AdvanceSearch are the state, and the ids in their
    /// names must run 1, 2, 3 without gaps for the loops that read rows to work.
    /// </summary>
    internal class AdvanceSearchPresenter
    {
        private const string CLASS_NAME = "AdvanceSearchPresenter";
        private AdvanceSearch m_AdvanceSearchUserControl = null;
        /// <summary>
        /// Widths and heights in pixels for the controls of one row. CreateFilterControls adds the
        /// widths together to size the row panel, so changing one of them changes the row width
        /// too.
        /// </summary>
        private const int m_ComboBoxWidth = 79;
        private const int m_ComboBox_Conjunction_Width = 79;
        private const int m_TextBoxWidth = 79;
        private const int m_PicturBoxWidth = 20;
        private const int m_CriteriaPanelHeight = 35;
        private const int m_PictureBoxHeight = 20;
        /// <summary>
        /// Middle parts of control names. A full name is a prefix from the naming conventions, then
        /// one of these, then "_" and the row id, for example "comboBox_SearchFields_2" or
        /// "txt_Val_2".
        /// </summary>
        private const string m_RegExpTemplatesComboBoxName = "RegExpTemplates";
        private const string m_SearchFieldsCOmboBoxName = "SearchFields";
        private const string m_ConjunctionComboBoxName = "Conjunction";
        private const string m_ValTextBoxName = "Val";
        private const string m_RegexTextBoxName = "Regex";
        private const string m_DeleteCriteriaPictBoxName = "DeleteCriteria";
        private const string m_CriteriaPanelName = "CriteriaPanel";
        /// <summary>
        /// Placeholder text. Validate treats it as empty only while the box also has
        /// m_DefaultTextBoxForeColor.
        /// </summary>
        private const string m_DefaultTextBoxVal = "value";
        private const string m_AddCriteriaPictureBoxName = "AddCriteria";

        /// <summary>
        /// Element and attribute names read from AdvanceSearch.xml by
        /// GetRegExpTemplatesFromXMlFile. They must match the XML exactly, since attribute lookup
        /// by name is case-sensitive.
        /// </summary>
        private string m_Tag_Name = "Template";
        private string m_Attribute_Name = "Name";
        private string m_Attribute_DisplayName = "DisplayName";
        private string m_Attribute_Metacharacter = "Metacharacter";
        private string m_XMLFileName = "AdvanceSearch.xml";
        /// <summary>
        /// Full path, set in the constructor from the startup folder.
        /// </summary>
        private string m_AdvanceSearchXMlPath;
        /// <summary>
        /// Element and attribute names read from IndexAttribute.xml by GetSearchFieldsFromXmlFile.
        /// </summary>
        private string m_SearchField_Mail_TagName = "Index";
        private string m_SearchField_Contact_TagName = "ContactField";
        private string m_SearchField_Attribute_Name = "Name";
        private string m_SearchField_Attribute_DisplayName = "Display_name";
        private string m_SearchField_Attribute_Type = "Type";
        private string m_SearchField_XMLFileName = "IndexAttribute.xml";
        private string m_SearchField_XMLPath;
        /// <summary>
        /// Internal conjunction names. These are the ItemName values of the conjunction combo items
        /// and the cases matched in GetNumericConjunction, so all three places must use the same
        /// spelling.
        /// </summary>
        private const string Conjunction_AND = "AND";
        private const string Conjunction_OR = "OR";
        private const string Conjunction_NONE = "NONE";
        /// <summary>
        /// Grey used for a value box that has not been typed in. Validate compares ForeColor
        /// against this field, and KeyPress and SetValueToControl change it to black.
        /// </summary>
        private Color m_DefaultTextBoxForeColor = Color.LightGray;
        internal bool m_ShowContactFields = false;

        /// <summary>
        /// Template names that the code tests for. They must equal the Name attributes in
        /// AdvanceSearch.xml, because that Name is the dictionary key and the ItemName of the
        /// template combo items.
        /// </summary>
        private const string m_RegExpTemplate_StartsWith = "StartsWith";
        private const string m_RegExpTemplate_EndsWith = "EndsWith";
        private const string m_RegExpTemplate_Contains = "Contains";

        /// <summary>
        /// Name prefixes by control type. RetrieveControl, GetControlID and RemoveControl all
        /// depend on the id coming after the last underscore, so a prefix or middle part may
        /// contain underscores only before the id.
        /// </summary>
        private const string m_NamingConvention_TextBox = "txt_";
        private const string m_NamingConvention_ComboBox = "comboBox_";
        private const string m_NamingConvention_PictureBox = "pict_";
        private const string m_NamingConvention_Panel = "pnl_";

        /// <summary>
        /// Field names for which the match template changes the field name sent to the query.
        /// GetProperFieldName and GetFieldName switch on these.
        /// </summary>
        private const string m_FieldName_Subject = "Subject";
        private const string m_Field_Name_Body = "Body";

        /// <summary>
        /// Combined field names made from a field and a StartsWith or EndsWith template. They are
        /// internal, so other classes can use the same strings.
        /// </summary>
        internal const string m_Concatenated_Field_Subject_StartsWith = "Subject_StartsWith";
        internal const string m_Concatenated_Field_Subject_EndsWith = "Subject_EndsWith";

        internal const string m_Concatenated_Field_Body_StartsWith = "Body_StartsWith";
        internal const string m_Concatenated_Field_Body_EndsWith = "Body_EndsWith";

        #region delegates

        /// <summary>
        /// Each delegate below has the same signature as one method of this class. The method
        /// passes it to Control.Invoke to call itself again on the UI thread when InvokeRequired is
        /// true, so a signature change must be made in both places.
        /// </summary>
        private delegate void SetValueToControlDelegate(Control control, object Value);

        private delegate void AddControlsToFlowLayoutDelegate(ref FlowLayoutPanel flowLayoutPanel, Control[] controls);

        private delegate Control RetrieveControlDelegate(string ControlName,bool SearchInsideChildControl);

        /// <summary>
        /// Type of SetColorToParentControlEvent, which has no arguments.
        /// </summary>
        internal delegate void SetColorToParentControlDelegate();

        private delegate object RetrieveControlValueDelegate(Control p_objControl);

        private delegate void SetControlValueDelegate(Control p_control, object ValueToSet);

        private delegate Control GetControlDelegate(FlowLayoutPanel p_flowLayoutPanel, string ControlName);

        private delegate void RemoveControlDelegate(Control p_ControlToRemove,ref FlowLayoutPanel p_flowPanel);

        private delegate void RemoveControlsFromFlowLayoutPanelDelegate(string p_ControlID,ref FlowLayoutPanel p_flowLayoutPanel);

        private delegate string GetControlIDDelegate(Control control);

        private delegate int GetLastUsedControlIDFromFlowLayoutDelegate(FlowLayoutPanel p_flowLayoutPanel);

        private delegate void NoParamDelegate();

        private delegate bool BooleanNoParamDelegate();

        private delegate void FillComboBoxWithSearchFieldsDelegate(ref ComboBox comboBox, List<SearchField> SearchFields);

        private delegate void FillComboBoxWithRegExpTemplatesDelegate(ref ComboBox comboBox, Dictionary<string, RegExpTemplate> templates);

        private delegate void FillComboBoxWithConunctionsDelegate(ref ComboBox comboBox);

        private delegate void ChangeLanguageOfComboBoxDelegate(ref ComboBox comboBox);

        /// <summary>
        /// Public type of GetSelectedFolderIdsEvent. The subscriber returns the folder filters that
        /// are stored with each saved filter entry.
        /// </summary>
        public delegate List<ISearch.Filter> GetSelectedFolderIdsDelegate();

        private delegate bool CheckIfSearchFieldIsAlreadyInUseDeleagte(string SelectedSearchField, string ExcludeControlName);

        private delegate int GetTotalControlsCountDelegate(Control p_control);

        /// <summary>
        /// Matches GenerateQueryBuilderClass. The out parameter lets Invoke hand the list back
        /// through its argument array.
        /// </summary>
        private delegate ArrayList QueryBuilderClassDelegate(out List<string> RegexFieldNames);

        #endregion

        /// <summary>
        /// Both lists are loaded once, here. Rows created later all use these lists, and when a
        /// load fails the list is left empty.
        /// </summary>
        public AdvanceSearchPresenter(AdvanceSearch p_AdvanceSearch)
        {
            try
            {
                m_AdvanceSearchUserControl = p_AdvanceSearch;
                // Both files are looked for in an XML folder under Application.StartupPath. A
                // missing file is logged by the loader, which then returns an empty collection.
                m_AdvanceSearchXMlPath = Application.StartupPath + "\\XML\\" + m_XMLFileName;
                m_SearchField_XMLPath = Application.StartupPath + "\\XML\\" + m_SearchField_XMLFileName;
                // These loads must finish before any row is built, because CreateFilterControls
                // fills every combo from m_SearchFields and m_RegExpTemplates.
                m_SearchFields = GetSearchFieldsFromXmlFile(m_SearchField_XMLPath);
                m_RegExpTemplates = GetRegExpTemplatesFromXMlFile(m_AdvanceSearchXMlPath);
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->AdvanceSearchPresenter:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->AdvanceSearchPresenter:: StackTrace:'" + ex.StackTrace + "'");
            }
        }

        /// <summary>
        /// Adds one row through the same path as the add box, but without the limit check. On an
        /// empty panel this makes row 1, whose delete box does nothing.
        /// </summary>
        internal void AddDefaultFilters()
        {
            try
            {
                CreateAndAddFilterControls();
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->AddDefaultFilters:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->AddDefaultFilters:: StackTrace:'" + ex.StackTrace + "'");
            }
        }

        /// <summary>
        /// Returns null when there are no rows. When several rows use the same field, only the
        /// first row with that field is kept, because the dictionary is keyed by field name.
        /// </summary>
        internal SearchUserControl.SearchDetails GetSearchDetailsObject()
        {
            string FunctionName = "GetSearchDetailsObject";
            SearchUserControl.SearchDetails objSearchDetails = null;
            SearchUserControl.FieldDetails objFieldDetails = null;
            try
            {
                // The last row id is the row count, so 0 means there are no rows and the method
                // returns null.
                int lastUsedControlID = GetLastUsedControlIDFromFlowLayout(m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch);
                if (lastUsedControlID > 0)
                {
                    objSearchDetails = new SearchUserControl.SearchDetails();
                    objSearchDetails.objDictFilterDetails = new Dictionary<string, SearchUserControl.FieldDetails>();
                    // Row ids run from 1 without gaps, as a deletion renumbers the rows after it.
                    // A missing row gives null controls, and the ToString call on a null value
                    // ends in the catch, which returns the details gathered so far.
                    for (int i = 1; i <= lastUsedControlID; i++)
                    {
                        
                        Control fieldControl = RetrieveControl(m_NamingConvention_ComboBox + m_SearchFieldsCOmboBoxName + "_" + i, true);
                        object fieldControlValue = RetrieveControlValue(fieldControl);
                        
                        Control templateControl = RetrieveControl(m_NamingConvention_ComboBox + m_RegExpTemplatesComboBoxName + "_" + i, true);
                        object templateControlValue = RetrieveControlValue(templateControl);
                       
                        Control valTextBoxControl = RetrieveControl(m_NamingConvention_TextBox + m_ValTextBoxName + "_" + i, true);
                        object valTextBoxControlValue = RetrieveControlValue(valTextBoxControl);
                       
                        Control conjunctionControl = RetrieveControl(m_NamingConvention_ComboBox + m_ConjunctionComboBoxName + "_" + i, true);
                        object conjunctionControlValue = RetrieveControlValue(conjunctionControl);
                        // A new details object is made for each row, and the finally block only
                        // clears the local reference.
                        objFieldDetails = new SearchUserControl.FieldDetails();

                        objFieldDetails.Category = null;
                        objFieldDetails.SubCategory = null;
                        objFieldDetails.FieldName = fieldControlValue.ToString() ;
                        objFieldDetails.RegexTemplate = templateControlValue.ToString() ;
                        objFieldDetails.SearchString = Convert.ToString(valTextBoxControlValue);
                        // The conjunction combo's selected item is cast to ComboBoxItem.
                        // GetConjunctionObj then maps it by ItemName, so translated titles do not
                        // affect the result.
                        objFieldDetails.objConjunction = GetConjunctionObj((ComboBoxItem)conjunctionControlValue);
                        if (!objSearchDetails.objDictFilterDetails.ContainsKey(fieldControlValue.ToString()))
                        {
                            objSearchDetails.objDictFilterDetails.Add(fieldControlValue.ToString(), objFieldDetails);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->" + FunctionName + ":: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->" + FunctionName + ":: StackTrace:'" + ex.StackTrace + "'");
            }
            finally
            {
                objFieldDetails = null;
            }
            return objSearchDetails;
        }

        /// <summary>
        /// The comparison ignores case. A null item or an unknown name gives NONE.
        /// </summary>
        private SearchUserControl.Conjunction GetConjunctionObj(ComboBoxItem item)
        {
            string FunctionName = "GetConjunctionObj";
            SearchUserControl.Conjunction objConj = SearchUserControl.Conjunction.NONE;
            try
            {
                // A null item, for example from a combo with no selection, keeps the NONE default
                // set above.
                if (item != null)
                {
                    if (SearchUserControl.Conjunction.NONE.ToString().ToLower() == Convert.ToString(item.ItemName).ToLower())
                    {
                        objConj = SearchUserControl.Conjunction.NONE;
                    }
                    else if (SearchUserControl.Conjunction.AND.ToString().ToLower() == Convert.ToString(item.ItemName).ToLower())
                    {
                        objConj = SearchUserControl.Conjunction.AND;
                    }
                    else if (SearchUserControl.Conjunction.OR.ToString().ToLower() == Convert.ToString(item.ItemName).ToLower())
                    {
                        objConj = SearchUserControl.Conjunction.OR;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->" + FunctionName + ":: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->" + FunctionName + ":: StackTrace:'" + ex.StackTrace + "'");
            }
            return objConj;
        }

        /// <summary>
        /// Rebuilds the rows from saved details, in order. All existing rows are removed first, so
        /// the new rows get ids 1 to n and these ids match count.
        /// </summary>
        internal void LoadGivenFilters(ArrayList QueryBuilders)
        {
            try
            {
                if (QueryBuilders != null && QueryBuilders.Count > 0)
                {
                    int count = 1;
                    // Rows are cleared only when there is something to load. A null or empty list
                    // leaves the current rows as they are.
                    RemoveAllFilters();
                    foreach (AdvanceSearch.DynamicFilterDetails objQueryBuilder in QueryBuilders)
                    {
                        // Uses CreateFilterControlsAndToFlowLayout rather than
                        // CreateAndAddFilterControls, so no second duplicate check is run before
                        // the saved values are set.
                        CreateFilterControlsAndToFlowLayout();
                        
                        Control fieldControl = RetrieveControl(m_NamingConvention_ComboBox + m_SearchFieldsCOmboBoxName + "_" + count.ToString(), true);
                        // Setting the field combo raises SelectedIndexChanged. The programmatic
                        // flag is false at this point, so if an earlier row already uses this
                        // field the in-use alert is shown and the combo moves to a free field.
                        SetValueToControl(fieldControl, objQueryBuilder.FieldName);
                        
                        Control templateControl = RetrieveControl(m_NamingConvention_ComboBox + m_RegExpTemplatesComboBoxName + "_" + count.ToString(), true);
                        SetValueToControl(templateControl, objQueryBuilder.RegexTemplate);
                       
                        Control valTextBoxControl = RetrieveControl(m_NamingConvention_TextBox + m_ValTextBoxName + "_" + count.ToString(), true);
                        // SetValueToControl also switches the text box to the normal look, so
                        // Validate accepts a loaded row even when its text is "value".
                        SetValueToControl(valTextBoxControl, objQueryBuilder.Text);
                       
                        Control conjunctionControl = RetrieveControl(m_NamingConvention_ComboBox + m_ConjunctionComboBoxName + "_" + count.ToString(), true);
                        // Saved details hold the conjunction as the number from
                        // GetNumericConjunction, while the combo items are keyed by name.
                        string strConj = GetConjunctionStringFromNumericValue(objQueryBuilder.Conjunction);
                        SetValueToControl(conjunctionControl, strConj);

                        count++;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->LoadGivenFilters:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->LoadGivenFilters:: StackTrace:'" + ex.StackTrace + "'");
            }
        }
       
        /// <summary>
        /// Inverse of GetNumericConjunction for saved details. Any other value returns null, and
        /// the conjunction combo then keeps its current selection.
        /// </summary>
        private string GetConjunctionStringFromNumericValue(string numericVal)
        {
            string strConj = null;
            try
            {
                // The match is exact on the string. For example "2" gives AND, while " 2" or "02"
                // fall to the default and give null.
                switch (numericVal)
                {
                    
                    case "0":
                        strConj = Conjunction_NONE;
                        break;

                    case "1":
                        strConj = Conjunction_OR;
                        break;

                    case "2":
                        strConj = Conjunction_AND;
                        break;

                    default:
                        
                        break;
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetConjunctionStringFromNumericValue:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetConjunctionStringFromNumericValue:: StackTrace:'" + ex.StackTrace + "'");
            }
            return strConj;
        }
        
        /// <summary>
        /// Combo boxes are matched against ComboBoxItem.ItemName, which is the internal name and
        /// not the translated title. When nothing matches, the selection is left as it is. Setting
        /// a text box also switches it from the grey placeholder look to normal text.
        /// </summary>
        private void SetValueToControl(Control control, object Value)
        {
            try
            {
                if (control != null)
                {
                    if (control.InvokeRequired)
                    {
                        // Invoke runs this same method on the UI thread, where InvokeRequired is
                        // false and the else branch does the work.
                        control.Invoke(new SetValueToControlDelegate(SetValueToControl), new object[] { control, Value });
                    }
                    else
                    {
                        // The switch uses the exact runtime type name. A control of a class
                        // derived from ComboBox or TextBox matches neither case and is left
                        // unchanged.
                        switch (control.GetType().Name)
                        {
                            case "ComboBox":
                                {
                                    ComboBox cbo = (ComboBox)control;
                                    if (cbo.Items != null && cbo.Items.Count > 0)
                                    {
                                        for (int i = 0; i < cbo.Items.Count; i++)
                                        {
                                            // Every item in these combos is a ComboBoxItem, so the
                                            // cast holds for rows this class built.
                                            if (((ComboBoxItem)cbo.Items[i]).ItemName == Convert.ToString(Value))
                                            {
                                                // Setting SelectedItem raises SelectedIndexChanged.
                                                // For a field combo, this runs the duplicate-field
                                                // check in Search_Field_SelectedIndexChanged.
                                                cbo.SelectedItem = cbo.Items[i];
                                                break;
                                            }
                                        }
                                    }
                                }
                                break;

                            case "TextBox":
                                {
                                    TextBox txt = (TextBox)control;
                                    txt.Text = Convert.ToString(Value);
                                    
                                    // A regular font style matters as well as the colour.
                                    // SetDefaultStyleToTextBox treats an italic font as the
                                    // placeholder and would clear the text.
                                    txt.Font = new Font(m_AdvanceSearchUserControl.Font,FontStyle.Regular);
                                    txt.ForeColor = Color.Black;
                                }
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->SetValueToControl:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->SetValueToControl:: StackTrace:'" + ex.StackTrace + "'");
            }
        }

        /// <summary>
        /// Adds a new row and then runs the same check as a user selection, without a prompt. If
        /// the first field is already used by another row, the new row moves to a free one.
        /// </summary>
        internal void CreateAndAddFilterControls()
        {
            try
            {
                CreateFilterControlsAndToFlowLayout();
                // Reads the id again after the add. The new panel was appended last, so its suffix
                // is the new row id. If CreateFilterControls failed and added nothing, this is the
                // id of the previous last row, and that row is checked again.
                int controlID = GetLastUsedControlIDFromFlowLayout(m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch);
                SetDefaultValuesToControls(controlID.ToString());
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->CreateAndAddFilterControls:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->CreateAndAddFilterControls:: StackTrace:'" + ex.StackTrace + "'");
            }
        }

        /// <summary>
        /// Has no catch of its own, so an exception from the add goes to the caller's catch. The
        /// row appears with the first field selected, unless the creation-time check in the
        /// SelectedIndexChanged handler moved it to a free field.
        /// </summary>
        private void CreateFilterControlsAndToFlowLayout()
        {
            Control[] filterControls = CreateFilterControls();
            AddControlsToFlowLayout(ref m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch, filterControls);
        }

        /// <summary>
        /// Runs the duplicate check with the prompt turned off. A row that cannot be found gives a
        /// null combo, and the cast and SelectedItem read then throw into this catch, which logs
        /// it.
        /// </summary>
        private void SetDefaultValuesToControls(string controlID)
        {
            try
            {
                Control fieldControl = RetrieveControl(m_NamingConvention_ComboBox + m_SearchFieldsCOmboBoxName + "_" + controlID, true);
                Search_Field_SelectedIndexChanged(fieldControl,false);
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->SetDefaultValuesToControls:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->SetDefaultValuesToControls:: StackTrace:'" + ex.StackTrace + "'");
            }
        }

        /// <summary>
        /// Builds one filter row inside its own panel named "pnl_CriteriaPanel_&lt;id&gt;", where
        /// id is one more than the suffix of the last panel in the flow layout. Each child control
        /// gets the same "_&lt;id&gt;" suffix, so RetrieveControl can find a child from its name
        /// alone. On failure the catch leaves the result null, and AddControlsToFlowLayout then
        /// adds nothing.
        /// </summary>
        private Control[] CreateFilterControls()
        {
            Control[] controls = null;
            int controlID = 0;
            try
            {
                // For example, with panels 1 to 3 present the new row gets id 4, and with an empty
                // panel it gets id 1.
                controlID = GetLastUsedControlIDFromFlowLayout(m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch);
                controlID++;

                ComboBox cbo_SearchField = new ComboBox();
                cbo_SearchField.Name = m_NamingConvention_ComboBox + m_SearchFieldsCOmboBoxName + "_" + controlID.ToString();
                // The handler is attached before SetDefaultPropertiesToComboBox selects the first
                // item, so that first selection already goes through the duplicate check. The new
                // panel is not in the flow layout yet, so the check looks only at existing rows.
                cbo_SearchField.SelectedIndexChanged += new EventHandler(comboBox_SearchFields_SelectedIndexChanged);
                FillComboBoxWithSearchFields(ref cbo_SearchField, m_SearchFields);
                SetDefaultPropertiesToComboBox(ref cbo_SearchField);

                ComboBox cbo_RegexTemplates = new ComboBox();
                cbo_RegexTemplates.Name = m_NamingConvention_ComboBox + m_RegExpTemplatesComboBoxName + "_" + controlID.ToString();
                cbo_RegexTemplates.SelectedIndexChanged += new EventHandler(comboBox_RegexTemplates_SelectedIndexChanged);
                FillComboBoxWithRegExpTemplates(ref cbo_RegexTemplates, m_RegExpTemplates);
                SetDefaultPropertiesToComboBox(ref cbo_RegexTemplates);

                TextBox txtVal = new TextBox();
                // Click highlights the whole search control, and KeyPress switches the box to the
                // normal text look. The LostFocus handler does nothing.
                txtVal.Click += new EventHandler(txtValue_Click);
                txtVal.LostFocus += new EventHandler(txtValue_LostFocus);
                txtVal.KeyPress += new KeyPressEventHandler(txtValue_KeyPress);
                txtVal.Name = m_NamingConvention_TextBox + m_ValTextBoxName + "_" + controlID.ToString();
                // The box starts empty in the grey colour but with a regular font. Empty text
                // fails Validate until the user types something.
                txtVal.Text = "";
                txtVal.Width = m_TextBoxWidth;
                txtVal.Font = m_AdvanceSearchUserControl.Font;
                txtVal.ForeColor = m_DefaultTextBoxForeColor;

                ComboBox cbo_Conjunction = new ComboBox();
                cbo_Conjunction.Name = m_NamingConvention_ComboBox + m_ConjunctionComboBoxName + "_" + controlID.ToString();
                FillComboBoxWithConunctions(ref cbo_Conjunction);
                SetDefaultPropertiesToComboBox(ref cbo_Conjunction);
                // Set after SetDefaultPropertiesToComboBox, which sets every combo to
                // m_ComboBoxWidth. The order must stay like this for this width to apply.
                cbo_Conjunction.Width = m_ComboBox_Conjunction_Width;

                PictureBox pictDelete = new PictureBox();
                pictDelete.MouseHover += new EventHandler(pictDelete_MouseHover);
                pictDelete.MouseLeave += new EventHandler(pictDelete_MouseLeave);
                pictDelete.Click += new EventHandler(pictDelete_Click);
                pictDelete.Image = global::SelriVel.Tools.SearchUI.Properties.Resources.DELETE;
                pictDelete.Name = m_NamingConvention_PictureBox + m_DeleteCriteriaPictBoxName + "_" + controlID.ToString();
                pictDelete.Width = m_PicturBoxWidth;
                pictDelete.Height = m_PictureBoxHeight;
                // The first row cannot be deleted: its delete box has no image and its handlers
                // are taken off again.
                if (controlID.ToString() == "1")
                {
                    pictDelete.Image = null;
                    pictDelete.Click -= new EventHandler(pictDelete_Click);
                    pictDelete.MouseHover -= new EventHandler(pictDelete_MouseHover);
                    pictDelete.MouseLeave -= new EventHandler(pictDelete_MouseLeave);
                }

                PictureBox pictAddCriteria = new PictureBox();
                pictAddCriteria.MouseHover += new EventHandler(pictAddCriteria_MouseHover);
                pictAddCriteria.MouseLeave += new EventHandler(pictAddCriteria_MouseLeave);
                pictAddCriteria.Click += new EventHandler(pictAddCriteria_Click);
                pictAddCriteria.Image = global::SelriVel.Tools.SearchUI.Properties.Resources.Add_Green;
                pictAddCriteria.Name = m_NamingConvention_PictureBox + m_AddCriteriaPictureBoxName + "_" + controlID.ToString();
                pictAddCriteria.Width = m_PicturBoxWidth;
                pictAddCriteria.Height = m_PictureBoxHeight;

                // The row container is declared as Panel but created as a FlowLayoutPanel. Its
                // children are therefore placed left to right in the order they are added below.
                Panel criteriaHolderPanel = new FlowLayoutPanel();
                // Concatenating the int gives the same text as ToString, so the panel and its
                // children share one suffix.
                criteriaHolderPanel.Name = m_NamingConvention_Panel + m_CriteriaPanelName + "_" + controlID;
                criteriaHolderPanel.AutoSize = false;
                criteriaHolderPanel.Height = m_CriteriaPanelHeight;
                // With the fixed sizes this is 79 * 4 + 20 * 2 + 40 = 396 pixels. The extra 40
                // leaves room for the margins of the inner flow layout.
                criteriaHolderPanel.Width = cbo_SearchField.Width + cbo_RegexTemplates.Width + txtVal.Width + cbo_Conjunction.Width + pictDelete.Width + pictAddCriteria.Width + 40;
                // Each child is added once. The add order sets the on-screen order and the index
                // of each child in Controls.
                criteriaHolderPanel.Controls.Add(cbo_SearchField);
                criteriaHolderPanel.Controls.Add(cbo_RegexTemplates);
                criteriaHolderPanel.Controls.Add(txtVal);
                criteriaHolderPanel.Controls.Add(cbo_Conjunction);
                criteriaHolderPanel.Controls.Add(pictDelete);
                criteriaHolderPanel.Controls.Add(pictAddCriteria);

                // A single-element array, because AddControlsToFlowLayout takes an array and the
                // whole row is added as one panel.
                controls = new Control[] { criteriaHolderPanel };
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->CreateFilterControls:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->CreateFilterControls:: StackTrace:'" + ex.StackTrace + "'");
            }
            return controls;
        }

        /// <summary>
        /// Mouse handlers for the delete box. Row 1's box never gets them, because
        /// CreateFilterControls removes them again.
        /// </summary>
        private void pictDelete_MouseLeave(object sender, EventArgs e)
        {
            UnHighlightDeletePictBox(sender);
        }

        private void pictDelete_MouseHover(object sender, EventArgs e)
        {
            HighlightDeletePictBox(sender);
        }

        /// <summary>
        /// The cast assumes the sender is a PictureBox. Any other sender throws into the catch and
        /// nothing is highlighted.
        /// </summary>
        private void HighlightDeletePictBox(object sender)
        {
            try
            {

                PictureBox objPictureBox = (PictureBox)sender;
                objPictureBox.BackColor = m_ButtonHighlightColor;
                // The tooltip text is fetched from resources on every hover, so it follows the
                // current language.
                m_AdvanceSearchUserControl.toolTip1.SetToolTip(objPictureBox, ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLTIP_DELETEFILTER"));
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->HighlightDeletePictBox:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->HighlightDeletePictBox:: StackTrace:'" + ex.StackTrace + "'");
            }
        }

        /// <summary>
        /// Restores the transparent background when the mouse leaves. The tooltip set on hover
        /// stays registered for the box.
        /// </summary>
        private void UnHighlightDeletePictBox(object sender)
        {
            try
            {
                PictureBox objPictureBox = (PictureBox)sender;
                objPictureBox.BackColor = Color.Transparent;
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->UnHighlightDeletePictBox:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->UnHighlightDeletePictBox:: StackTrace:'" + ex.StackTrace + "'");
            }
        }

        private void pictAddCriteria_MouseLeave(object sender, EventArgs e)
        {
            UnHighlightAddCriteriaPictBox(sender);
        }

        private void pictAddCriteria_MouseHover(object sender, EventArgs e)
        {
            HighlightAddCriteriaPictBox(sender);
        }

        /// <summary>
        /// Same as HighlightDeletePictBox but with the add-filter tooltip. Both share
        /// m_ButtonHighlightColor.
        /// </summary>
        private void HighlightAddCriteriaPictBox(object Sender)
        {
            try
            {
                PictureBox objPictureBox = (PictureBox)Sender;
                objPictureBox.BackColor = m_ButtonHighlightColor;
                m_AdvanceSearchUserControl.toolTip1.SetToolTip(objPictureBox, ResourceFetcher.GetString("ADVANCE_SEARCHUSERCONTROL_ADD_FILTER"));
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->HighlightAddCriteriaPictBox:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->HighlightAddCriteriaPictBox:: StackTrace:'" + ex.StackTrace + "'");
            }
        }

        private void UnHighlightAddCriteriaPictBox(object Sender)
        {
            try
            {
                PictureBox objPictureBox = (PictureBox)Sender;
                objPictureBox.BackColor = Color.Transparent;
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->UnHighlightAddCriteriaPictBox:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->UnHighlightAddCriteriaPictBox:: StackTrace:'" + ex.StackTrace + "'");
            }
        }
        
        /// <summary>
        /// Entry point for building the query from any thread. Off the UI thread it invokes itself
        /// on the flow panel's thread. Otherwise it calls GetQueryBuilderObject directly. If Invoke
        /// throws, the empty list created first is returned and RegexFieldNames stays null.
        /// </summary>
        internal ArrayList GenerateQueryBuilderClass(out List<string> RegexFieldNames)
        {
            ArrayList arr = null;
            RegexFieldNames = null;
            try
            {
                 arr = new ArrayList();
                if (m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch.InvokeRequired)
                {
                    // The array slot for the out parameter starts as null. Invoke writes the out
                    // value back into this array, which is why it is read back from args[0] below.
                    object[] args = new object[] { RegexFieldNames };
                    arr = (ArrayList)m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch.Invoke(new QueryBuilderClassDelegate(GenerateQueryBuilderClass), args);
                    // The out value comes back in the argument array.
                    RegexFieldNames = (List<string>)args[0];
                }
                else
                {
                    arr = GetQueryBuilderObject(out RegexFieldNames);
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GenerateQueryBuilderClass:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GenerateQueryBuilderClass:: StackTrace:'" + ex.StackTrace + "'");
            }
            return arr;
        }

        /// <summary>
        /// Turns the rows into query builders. A row linked by AND goes into the current AND
        /// builder together with the row after it. A run of AND rows ends when the next non-AND row
        /// is reached; that AND builder is then stored and a fresh one is started. Rows that are
        /// not AND all go into one shared OR builder, kept as the single item of ORQueries. The AND
        /// groups come first in the merged result, then the OR builder.
        /// </summary>
        private ArrayList GetQueryBuilderObject(out List<string> RegexFieldNames)
        {
            // ANDFilters and ORFilters hold the plain field names already added to the AND and OR
            // builders. The skip checks below compare each row's field against them.
            ArrayList ANDQueries = new ArrayList();
            ArrayList ORQueries = new ArrayList();
            ArrayList ResultQueries = new ArrayList();
            // Holds the 0, 1 or 2 value from GetNumericConjunction for the row being read.
            int conjunction = -1;
            object objConjunction = null;
            QueryBuilderClass objANDQueryBuilder = new QueryBuilderClass();
            QueryBuilderClass objORQueryBuilder = new QueryBuilderClass();
            List<string> ANDFilters = new List<string>();
            List<string> ORFilters = new List<string>();
            RegexFieldNames = null;
            // Reset here and filled again in the finally block, so GetRegexFieldNames returns the
            // names gathered by this call, including the names gathered before an exception.
            m_RegexColNames = null;
            try
            {
                RegexFieldNames = new List<string>();
                int lastControlID = GetLastUsedControlIDFromFlowLayout(m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch);

                if (lastControlID > 0)
                {
                    // Example with rows A(AND), B(NONE), C(OR). Row 1 adds A and its partner B to
                    // the AND group. At row 2 that group is stored, and because B is in ANDFilters
                    // the index moves to row 3, so C is added to OR. At row 3, C is already in
                    // ORFilters and is skipped. The result is [AND(A, B), OR(C)].
                    for (int i = 1; i <= lastControlID; i++)
                    {
                        // These literals equal the naming-convention prefix plus the combo name.
                        // If those constants change, these strings must change with them.
                        Control conjControl = RetrieveControl("comboBox_Conjunction_" + i.ToString(), true);
                        objConjunction = RetrieveControlValue(conjControl);
                        // Uses the mapping in GetNumericConjunction: NONE is 0, OR is 1, AND is 2.
                        conjunction = GetNumericConjunction(((ComboBoxItem)objConjunction).ItemName);
                        // The last row has no following row for its link to join, so its choice is
                        // ignored and it is treated as OR (1).
                        if (i == lastControlID)
                        {
                            conjunction = 1;
                        }
                        // Example of a chain with rows A(AND), B(AND), C(OR). Row 1 adds A and B.
                        // Row 2 skips B, which is already in ANDFilters, and adds C, which is the
                        // last row, so the group is stored. At row 3 the group is already in
                        // ANDQueries and is not added again. The result is one AND group with A, B
                        // and C.
                        if (conjunction == 2)
                        {
                            Control fieldControl = RetrieveControl("comboBox_SearchFields_" + i, true);
                            object field = RetrieveControlValue(fieldControl);
                            if (!ANDFilters.Contains(((ComboBoxItem)field).ItemName))
                            {
                                AddFilterDetailsToQueryBuilderForControlID(i, 2, ref objANDQueryBuilder, ref ANDFilters, ref RegexFieldNames);
                            }
                            // The row after an AND row is pulled into the same AND group. When
                            // that row is the last one, the group is stored at once through the
                            // check below.
                            int index = i + 1;
                            if (index <= lastControlID)
                            {
                                // The partner row is added with conjunction 2 whatever its own
                                // combo says, so the query joins it to the AND row before it.
                                AddFilterDetailsToQueryBuilderForControlID(index, 2, ref objANDQueryBuilder, ref ANDFilters, ref RegexFieldNames);
                            }
                            else
                            {
                                ANDQueries.Add(objANDQueryBuilder);
                            }
                            if (index == lastControlID)
                            {
                                ANDQueries.Add(objANDQueryBuilder);
                            }
                        }
                        else
                        {
                            // Stores the AND group that has just ended, but only if it holds
                            // filters. The Contains check keeps the same builder from being added
                            // twice when it was already stored at the last row.
                            if(objANDQueryBuilder.m_filtersFromUI  != null && objANDQueryBuilder.m_filtersFromUI.Count >0 &&  !ANDQueries.Contains(objANDQueryBuilder))
                            {
                                ANDQueries.Add(objANDQueryBuilder);
                            }
                            // Every row that is not AND ends the current AND run. The next AND row
                            // starts a new group.
                            objANDQueryBuilder = new QueryBuilderClass();
                            Control fieldControl = RetrieveControl("comboBox_SearchFields_" + i, true);
                            object field = RetrieveControlValue(fieldControl);
                            int index = i;
                            bool DeactivateSecondCondition = false;
                            // A row whose field was already added as the partner of an earlier AND
                            // row is not added to OR again. The index moves on to the next row.
                            if (ANDFilters.Contains(((ComboBoxItem)field).ItemName))
                            {
                                index++;
                                DeactivateSecondCondition = true;
                            }
                            else
                            {
                                DeactivateSecondCondition = false;
                            }
                            // The index passes the last row only when the skip above moved past
                            // it. In that case the row adds nothing to OR.
                            if (index <= lastControlID)
                            {
                                // Reuses the one OR builder kept in ORQueries, so all non-AND rows
                                // add to a single builder.
                                if (ORQueries.Count > 0)
                                {
                                    objORQueryBuilder = (QueryBuilderClass)ORQueries[0];
                                }
                                else
                                {
                                    objORQueryBuilder = new QueryBuilderClass();
                                }
                                // Skips a row whose field is already in the OR builder, unless the
                                // index was moved on above.
                                if (!DeactivateSecondCondition && ORFilters.Contains(((ComboBoxItem)field).ItemName))
                                {
                                    continue;
                                }
                                // The row at index is added with conjunction 1. After a skip, this
                                // is the row after i, not row i.
                                AddFilterDetailsToQueryBuilderForControlID(index, 1, ref objORQueryBuilder, ref ORFilters, ref RegexFieldNames);
                                if (ORQueries.Count > 0)
                                {
                                    ORQueries.Clear();
                                }
                                // ORQueries never holds more than one builder. It is cleared and
                                // the builder that was just extended is added back.
                                ORQueries.Add(objORQueryBuilder);

                            }
                            // Clears only the local variable. The builder stays reachable through
                            // ORQueries.
                            objORQueryBuilder = null;
                        }
                    }
                    // Reached only when there is at least one row. With no rows, the empty
                    // ResultQueries list created at the start is returned.
                    ResultQueries = MergeResults(ANDQueries, ORQueries);
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetQueryBuilderObject:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetQueryBuilderObject:: StackTrace:'" + ex.StackTrace + "'");
            }
            finally
            {
                m_RegexColNames = RegexFieldNames;
                ANDQueries = null;
                ORQueries = null;
                ANDFilters = null;
                objANDQueryBuilder = null;
                objORQueryBuilder = null;
            }
            return ResultQueries;
        }

        /// <summary>
        /// Returns the same list object that the last GetQueryBuilderObject call handed out as
        /// RegexFieldNames, or whatever SetRegexColNames stored. It is null before either has run.
        /// </summary>
        internal List<string> GetRegexFieldNames()
        {
            return m_RegexColNames;
        }

        /// <summary>
        /// Replaces the stored list by reference. Later changes to the caller's list are seen by
        /// GetRegexFieldNames.
        /// </summary>
        internal void SetRegexColNames(List<string> RegexColNames)
        {
            m_RegexColNames = RegexColNames;
        }

        /// <summary>
        /// Maps Subject and Body combined with StartsWith or EndsWith to their combined field
        /// names, for example Subject + StartsWith gives "Subject_StartsWith". Any other field, or
        /// the Contains template, keeps the plain field name.
        /// </summary>
        private object GetProperFieldName(object p_FieldName, object SelectedTemplate)
        {
            object ProperFieldName = p_FieldName;
            try
            {
                // Convert.ToString gives an empty string for null, which matches no case, so the
                // original value, null included, is returned.
                string FieldName = Convert.ToString(p_FieldName);
                string Template = Convert.ToString(SelectedTemplate);
                switch (FieldName)
                {
                    case m_FieldName_Subject:
                        switch (Template)
                        {
                            case m_RegExpTemplate_StartsWith:
                                ProperFieldName = m_Concatenated_Field_Subject_StartsWith;
                                break;

                            case m_RegExpTemplate_EndsWith:
                                ProperFieldName = m_Concatenated_Field_Subject_EndsWith;
                                break;
                        }
                        break;

                    case m_Field_Name_Body:
                        switch (Template)
                        {
                            case m_RegExpTemplate_StartsWith:
                                ProperFieldName = m_Concatenated_Field_Body_StartsWith;
                                break;

                            case m_RegExpTemplate_EndsWith:
                                ProperFieldName = m_Concatenated_Field_Body_EndsWith;
                                break;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetProperFieldName:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetProperFieldName:: StackTrace:'" + ex.StackTrace + "'");
            }
            return ProperFieldName;
        }

        /// <summary>
        /// Called from GetQueryBuilderObject with two non-null lists, AND groups first. When there
        /// are AND groups, the ANDQueries list itself is extended and returned. When there are
        /// none, the result is a shallow Clone of ORQueries, which is empty if ORQueries is empty.
        /// </summary>
        private ArrayList MergeResults(ArrayList ANDQueries, ArrayList ORQueries)
        {
            ArrayList FinalResult = null;
            try
            {
                if (ANDQueries == null || ANDQueries.Count == 0)
                {
                    if (ORQueries != null || ORQueries.Count > 0)
                    {
                        FinalResult = (ArrayList)ORQueries.Clone();
                    }
                }
                else if (ORQueries != null && ORQueries.Count > 0)
                {
                    for (int i = 0; i < ORQueries.Count; i++)
                    {
                        ANDQueries.Add(ORQueries[i]);
                    }
                    FinalResult = ANDQueries;
                }
                else
                {
                    FinalResult = ANDQueries;
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->MergeResults:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->MergeResults:: StackTrace:'" + ex.StackTrace + "'");
            }
            return FinalResult;
        }

        /// <summary>
        /// Reads one row and adds its filter or filters to objQueryBuilder. It records the field
        /// name in FieldNames and, for regular-expression templates, the field name with its suffix
        /// in RegexFieldNames. It also saves a DynamicFilterDetails entry so the row can be rebuilt
        /// later by LoadGivenFilters. The conjunction argument is the value written into the query
        /// (1 or 2). This can differ from the row's own conjunction, which is what gets saved.
        /// </summary>
        private void AddFilterDetailsToQueryBuilderForControlID(int controlID, int conjunction, ref QueryBuilderClass objQueryBuilder, ref List<string> FieldNames, ref List<string> RegexFieldNames)
        {
            string SelectedFieldName = null;
            string Text = null;
            string RegExpTemplate = null;
            string expression = null;
            string Conjunction = null;
            AdvanceSearch.DynamicFilterDetails objDynamicFilterDetails = null;
            string origVal = null;
            bool b_IsRegExSearch = false;
            try
            {

                // Reads the row's plain field name, raw text, template name, and its own
                // conjunction as "0", "1" or "2". That own conjunction is what gets saved, not the
                // conjunction argument.
                GetFilterDetailsForControlID(controlID, out SelectedFieldName, out Text, out RegExpTemplate, out Conjunction);
                // The untouched user text, trimmed, is kept as origVal. It goes into the filter
                // and the saved details, while Text is reduced to the form used for matching.
                origVal = Text;

                if (!string.IsNullOrEmpty(origVal))
                {
                    origVal = origVal.Trim();
                }

                // An empty value box gives null here. For Contains, RemoveSpecialCharacters then
                // returns null, and the Text.Contains call below throws into the catch, so the row
                // adds no filter and saves nothing.
                Text = GetProperSearchStringForRegex(Text, RegExpTemplate);
                // StartsWith and EndsWith become anchored expressions on one word with spaces and
                // special characters removed. For example, "Re: Hi!" becomes "ReHi", which gives
                // the expression "^rehi".
                if (RegExpTemplate != m_RegExpTemplate_Contains)
                {
                    
                    b_IsRegExSearch = true;
                    Text = RemoveSpecialCharacters(Text, false);
                    expression = GetRegularExpressionFromVal(RegExpTemplate, Text);
                    
                }
                else
                {
                   
                    // For Contains, special characters turn into spaces, so "foo-bar baz" becomes
                    // "foo bar baz" and is split into words below.
                    Text = RemoveSpecialCharacters(Text, true);
                }
                // For Contains the field name stays plain. For example Subject with Contains stays
                // "Subject", while Subject with EndsWith becomes "Subject_EndsWith".
                object ProperFieldName = GetProperFieldName(SelectedFieldName , RegExpTemplate);
                // RegexFieldNames is shared by every row of one query build, so each combined name
                // is listed only once even when several rows use it.
                if((b_IsRegExSearch) && !RegexFieldNames.Contains(Convert.ToString(ProperFieldName)))
                {
                    RegexFieldNames.Add(Convert.ToString(ProperFieldName));
                }
                if (RegExpTemplate == m_RegExpTemplate_Contains)
                {
                    // Each word becomes its own filter under the same field and conjunction, and
                    // each filter carries the whole original text. For example, "foo bar" gives
                    // the expressions "foo" and "bar". Only the details object from the last word
                    // is saved, so one row produces one saved entry.
                    if (Text.Contains(" "))
                    {
                        // RemoveEmptyEntries drops the empty pieces left by runs of spaces. For
                        // example "foo  bar" still gives two words, not three.
                        string[] SplittedString = Text.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                        for (int i = 0; i < SplittedString.Length; i++)
                        {
                            expression = GetRegularExpressionFromVal(RegExpTemplate, SplittedString[i]);
                            // conjunction.ToString() gives "1" or "2", as passed in by
                            // GetQueryBuilderObject.
                            objQueryBuilder.AddTextFilterToFiltersList(Convert.ToString(ProperFieldName), expression, origVal, conjunction.ToString(), SysMessagingItems.MessagingItemType.MAIL, SysMessagingItems.FilterType.None);
                            objDynamicFilterDetails = GetDynamicFilterDetailsObj(SelectedFieldName, origVal, RegExpTemplate, Conjunction);
                        }
                    }
                    else
                    {
                        expression = GetRegularExpressionFromVal(RegExpTemplate, Text);
                        objQueryBuilder.AddTextFilterToFiltersList(Convert.ToString(ProperFieldName), expression, origVal, conjunction.ToString(), SysMessagingItems.MessagingItemType.MAIL, SysMessagingItems.FilterType.None);
                        objDynamicFilterDetails = GetDynamicFilterDetailsObj(SelectedFieldName, origVal, RegExpTemplate, Conjunction);
                    }
                   
                }
                else
                {
                    string origText = origVal;
                    // Regex-template filters carry the original text with each non-alphanumeric
                    // character escaped by a backslash. The saved details keep the unescaped text.
                    origVal = EscapeSpecialCharacters(origVal);
                    objQueryBuilder.AddTextFilterToFiltersList(Convert.ToString(ProperFieldName), expression, origVal, conjunction.ToString(), SysMessagingItems.MessagingItemType.MAIL, SysMessagingItems.FilterType.None);
                    objDynamicFilterDetails = GetDynamicFilterDetailsObj(SelectedFieldName, origText , RegExpTemplate, Conjunction);
                }
                // FieldNames is the caller's ANDFilters or ORFilters. GetQueryBuilderObject uses
                // the plain field name recorded here to avoid adding the same row to a group
                // twice.
                if (!FieldNames.Contains(SelectedFieldName))
                    FieldNames.Add(SelectedFieldName);
                // One entry is saved per call. A row that is added to both an AND and an OR
                // builder is saved once for each.
                SaveFilterDetails(objDynamicFilterDetails);
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->AddFilterDetailsToQueryBuilderForControlID:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->AddFilterDetailsToQueryBuilderForControlID:: StackTrace:'" + ex.StackTrace + "'");
            }
        }

        /// <summary>
        /// Builds the saved form of one row with its original text and numeric conjunction. Folder
        /// filters are asked from the GetSelectedFolderIdsEvent subscriber each time, and
        /// FolderFilters keeps its default when nobody subscribes.
        /// </summary>
        private AdvanceSearch.DynamicFilterDetails GetDynamicFilterDetailsObj( string FieldName , string Text, string RegexTemplate , string Conjunction )
        {
            AdvanceSearch.DynamicFilterDetails objDynamicFilterDetails = new AdvanceSearch.DynamicFilterDetails();
            objDynamicFilterDetails.Conjunction = Conjunction;
            objDynamicFilterDetails.FieldName = FieldName;
            objDynamicFilterDetails.objMessagingItemType = SysMessagingItems.MessagingItemType.MAIL;
            objDynamicFilterDetails.RegexTemplate = RegexTemplate;
            objDynamicFilterDetails.Text = Text;
            if (GetSelectedFolderIdsEvent != null)
            {
                objDynamicFilterDetails.FolderFilters =  GetSelectedFolderIdsEvent();
            }
            return objDynamicFilterDetails;
        }

        /// <summary>
        /// Raised once for each saved filter entry while a query is built.
        /// </summary>
        public event GetSelectedFolderIdsDelegate GetSelectedFolderIdsEvent;

        /// <summary>
        /// Entries are appended on every query build and are never cleared in this class, so the
        /// list grows across searches.
        /// </summary>
        internal void SaveFilterDetails(AdvanceSearch.DynamicFilterDetails p_DynamicFilterDetails)
        {
            try
            {
                if (m_DynamicFilterDetails == null)
                {
                    m_DynamicFilterDetails = new ArrayList();
                }
                m_DynamicFilterDetails.Add(p_DynamicFilterDetails);
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->SaveFilterDetails:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->SaveFilterDetails:: StackTrace:'" + ex.StackTrace + "'");
            }
        }

        /// <summary>
        /// Returns the live list, not a copy. It is null until the first filter has been saved.
        /// </summary>
        internal ArrayList GetDynamicFilterDetails()
        {
            return m_DynamicFilterDetails;
        }

        /// <summary>
        /// Each read casts the selected item to ComboBoxItem. If a row is missing, the first cast
        /// throws into the catch, and the out values not yet set stay null.
        /// </summary>
        private void GetFilterDetailsForControlID(int ControlID, out string FieldName, out string Text, out string RegexTemplate, out string Conjunction)
        {
            FieldName = null;
            Text = null;
            RegexTemplate = null;
            object objControlValue = null;
            Conjunction = null;
            try
            {
                Control fieldControl = RetrieveControl(m_NamingConvention_ComboBox + m_SearchFieldsCOmboBoxName + "_" + ControlID.ToString(), true);
                objControlValue = RetrieveControlValue(fieldControl);
                FieldName = ((ComboBoxItem)objControlValue).ItemName;

                Control templateControl = RetrieveControl(m_NamingConvention_ComboBox + m_RegExpTemplatesComboBoxName + "_" + ControlID.ToString(), true);
                objControlValue = RetrieveControlValue(templateControl);
                RegexTemplate = ((ComboBoxItem)objControlValue).ItemName;

                Control valTextBoxControl = RetrieveControl(m_NamingConvention_TextBox + m_ValTextBoxName + "_" + ControlID.ToString(), true);
                objControlValue = RetrieveControlValue(valTextBoxControl);
                Text = Convert.ToString(objControlValue);

                Control conjunctionControl = RetrieveControl(m_NamingConvention_ComboBox + m_ConjunctionComboBoxName + "_" + ControlID.ToString(), true);
                objControlValue = RetrieveControlValue(conjunctionControl);
                // Saved as text, for example AND becomes "2". GetConjunctionStringFromNumericValue
                // turns it back into a name when the row is reloaded.
                Conjunction = Convert.ToString(GetNumericConjunction(((ComboBoxItem)objControlValue).ItemName));
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetFilterDetailsForControlID:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetFilterDetailsForControlID:: StackTrace:'" + ex.StackTrace + "'");
            }
        }

        /// <summary>
        /// StartsWith and EndsWith remove every space, because the anchored expression matches a
        /// single run of text: "my subject" becomes "mysubject". Other templates are only trimmed.
        /// Null or empty input returns null.
        /// </summary>
        private string GetProperSearchStringForRegex(string SearchString, string RegexTemplate)
        {
            string ReturnString = null;
            try
            {
                if (!string.IsNullOrEmpty(SearchString))
                {
                    if (RegexTemplate == m_RegExpTemplate_StartsWith || RegexTemplate == m_RegExpTemplate_EndsWith)
                    {
                        ReturnString = SearchString.Replace(" ", "");
                        // Trim still matters after the spaces are removed, because tabs and other
                        // white space at the ends are not spaces.
                        ReturnString = ReturnString.Trim();
                    }
                    else
                    {
                        ReturnString = SearchString;
                        ReturnString = ReturnString.Trim();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetProperSearchStringForRegex:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetProperSearchStringForRegex:: StackTrace:'" + ex.StackTrace + "'");
            }
            return ReturnString;
        }
        /// <summary>
        /// Same mapping as GetProperFieldName, with the arguments in the other order. Unmatched
        /// inputs return FieldName unchanged.
        /// </summary>
        private string GetFieldName(string ExpressionTemplate, string FieldName)
        {
            string NewFieldName = FieldName;
            try
            {
                switch (ExpressionTemplate)
                {
                    case m_RegExpTemplate_StartsWith:
                        switch (FieldName)
                        {
                            case m_FieldName_Subject:
                                NewFieldName = m_Concatenated_Field_Subject_StartsWith;
                                break;

                            case m_Field_Name_Body:
                                NewFieldName = m_Concatenated_Field_Body_StartsWith;
                                break;
                        }
                        break;

                    case m_RegExpTemplate_EndsWith:
                        switch (FieldName)
                        {
                            case m_FieldName_Subject:
                                NewFieldName = m_Concatenated_Field_Subject_EndsWith;
                                break;

                            case m_Field_Name_Body:
                                NewFieldName = m_Concatenated_Field_Body_EndsWith;
                                break;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetFieldName:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetFieldName:: StackTrace:'" + ex.StackTrace + "'");
            }
            return NewFieldName;
        }

        /// <summary>
        /// Replaces "&amp;amp;" with "&amp;", so "a&amp;amp;b" becomes "a&amp;b". Any other entity
        /// is left as it is, text without "&amp;amp;" comes back unchanged, and null or empty input
        /// gives null.
        /// </summary>
        private String ReplaceXMlReserverCharsWithNormalChars(String str)
        {
            String result = null;
            try
            {
                if (!String.IsNullOrEmpty(str))
                {
                    if (str.Contains("&amp;"))
                    {
                        result = str.Replace("&amp;", "&");
                    }
                    else
                    {
                        result = str;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->ReplaceXMlReserverCharsWithNormalChars:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->ReplaceXMlReserverCharsWithNormalChars:: StackTrace:'" + ex.StackTrace + "'");
            }
            return result;
        }

        /// <summary>
        /// Prefixes every character that is not a letter or digit with a backslash, so "a.b"
        /// becomes "a\.b". Null or empty input returns null.
        /// </summary>
        private string EscapeSpecialCharacters(string p_Text)
        {
            string result = null;
            try
            {
                if (!String.IsNullOrEmpty(p_Text))
                {
                    // The regex check only decides whether the loop runs. A string of lower-case
                    // letters and digits is returned as it is.
                    bool containsSpecials = CheckIfStringContainsSpecialCharacters(p_Text);
                    if (containsSpecials)
                    {
                        foreach (var ch in p_Text)
                        {
                            if (!Char.IsLetterOrDigit(ch))
                            {
                                // Letters and digits of any script are kept as they are. Spaces
                                // count as special, so "a b" becomes "a\ b".
                                result += @"\" + ch;
                            }
                            else
                            {
                                result += ch;
                            }
                        }
                    }
                    else
                    {
                        result = p_Text;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->EscapeSpecialCharacters:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->EscapeSpecialCharacters:: StackTrace:'" + ex.StackTrace + "'");
            }
            finally
            {
                p_Text = null;
            }
            return result;
        }

        /// <summary>
        /// Keeps letters, digits and white space. Other characters are either dropped or replaced
        /// by a space, depending on ReplaceSpecialCharWithSpace. The result is trimmed. It stays
        /// null when no character is kept, because appending starts from a null string.
        /// </summary>
        private string RemoveSpecialCharacters(string SearchString, bool ReplaceSpecialCharWithSpace)
        {
            string ReturnString = null;
            try
            {
                // A null SearchString throws in the foreach. The catch logs it and null is
                // returned.
                foreach (var ch in SearchString)
                {

                    if (!Char.IsLetter(ch) && !Char.IsDigit(ch) && !Char.IsWhiteSpace(ch))
                    {
                        if (ReplaceSpecialCharWithSpace)
                        {
                            // With replacement on, "foo-bar" becomes "foo bar" and is later split
                            // into two words. With it off, the same text becomes "foobar".
                            ReturnString += " ";
                        }
                    }
                    else
                    {
                        ReturnString += ch;
                    }
                }
                if(!string.IsNullOrEmpty (ReturnString ))
                {
                    ReturnString = ReturnString.Trim();
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->RemoveSpecialCharacters:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->RemoveSpecialCharacters:: StackTrace:'" + ex.StackTrace + "'");
            }
            return ReturnString;
        }
       
        private bool CheckIfStringContainsSpecialCharacters(string p_Text)
        {
            bool containsSpecials = false;
            try
            {
                // This pattern is case-sensitive, so an upper-case letter also counts as special.
                // That only starts the loop, and the loop itself leaves letters of either case
                // unescaped.
                Regex r = new Regex("[^a-z0-9]");
                containsSpecials = r.IsMatch(p_Text);
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->CheckIfStringContainsSpecialCharacters:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->CheckIfStringContainsSpecialCharacters:: StackTrace:'" + ex.StackTrace + "'");
            }
            return containsSpecials;
        }

        /// <summary>
        /// Returns null when the template name is not a key loaded from AdvanceSearch.xml, so the
        /// filter is then added with a null expression.
        /// </summary>
        private string GetRegularExpressionFromVal(string RegularExpTemplate, string Value)
        {
            string RegularExpression = null;
            try
            {
                
                // ContainsKey is case-sensitive, so the template name must match the XML Name
                // exactly. A null name throws inside ContainsKey, and the catch gives null.
                if (null != m_RegExpTemplates && m_RegExpTemplates.Count > 0 && m_RegExpTemplates.ContainsKey(RegularExpTemplate))
                {
                    RegExpTemplate regExpTemplate = m_RegExpTemplates[RegularExpTemplate];
                    // The expression is built by GenerateRegularExpression, which switches on the
                    // template's Name.
                    RegularExpression = GenerateRegularExpression(Value, regExpTemplate);
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetRegularExpressionFromVal:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetRegularExpressionFromVal:: StackTrace:'" + ex.StackTrace + "'");
            }
            finally
            {
                RegularExpTemplate = null;
                Value = null;
            }
            return RegularExpression;
        }

        /// <summary>
        /// Maps the internal conjunction name to the number used in queries and saved details: NONE
        /// is 0, OR is 1, AND is 2. Unknown or null names give 0. This must stay the inverse of
        /// GetConjunctionStringFromNumericValue.
        /// </summary>
        private int GetNumericConjunction(string Conjunction)
        {
            int numericConjunction = 0;
            try
            {
                // The switch is case-sensitive, unlike GetConjunctionObj. For example "and" gives
                // 0.
                switch (Conjunction)
                {
                    case Conjunction_NONE:
                        numericConjunction = 0;
                        break;

                    case Conjunction_OR:
                        numericConjunction = 1;
                        break;

                    case Conjunction_AND:
                        numericConjunction = 2;
                        break;

                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetNumericConjunction:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetNumericConjunction:: StackTrace:'" + ex.StackTrace + "'");
            }
            return numericConjunction;
        }

        /// <summary>
        /// One row per field is the upper limit, so adding stops once the number of row panels
        /// equals the number of loaded fields.
        /// </summary>
        private void pictAddCriteria_Click(object sender, EventArgs e)
        {
            try
            {
                // Counts the direct children of the flow panel, and each of those is one row
                // panel.
                int criteriaCount = GetTotalControlsCount(m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch);
                // The comparison is exact, so with five loaded fields the sixth add is refused
                // with an alert and no row is created.
                if(criteriaCount == m_SearchFields.Count)
                {
                    UtilShowAlert(MessageClass.UTIL_MSG_ALL_FIELDS_ADDED, Choice.OK, IconType.Information);
                    return;
                }
                CreateAndAddFilterControls();
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->pictAddCriteria_Click:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->pictAddCriteria_Click:: StackTrace:'" + ex.StackTrace + "'");
            }
        }

        /// <summary>
        /// Counts only the direct children of p_control, not the controls inside them.
        /// </summary>
        private int GetTotalControlsCount(Control p_control)
        {
            int totalControls = 0;
            try
            {
                if (p_control.InvokeRequired)
                {
                    totalControls = (int)p_control.Invoke(new GetTotalControlsCountDelegate(GetTotalControlsCount), new Object[] { p_control });

                }
                else
                {
                    if (p_control != null)
                    {
                        totalControls = p_control.Controls.Count;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetTotalControlsCount:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetTotalControlsCount:: StackTrace:'" + ex.StackTrace + "'");
            }
            return totalControls;
        }

        /// <summary>
        /// The flag marks the first-item selection as programmatic. The SelectedIndexChanged
        /// handler then checks for a duplicate field without showing the in-use alert.
        /// </summary>
        internal void SetDefaultPropertiesToComboBox(ref ComboBox p_comboBox)
        {
            try
            {
                // DropDownList stops free typing, so the selection is always one of the
                // ComboBoxItem entries that the code casts to.
                p_comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                p_comboBox.FlatStyle = FlatStyle.Flat;
                // Every combo gets the standard width here. The conjunction combo sets its own
                // width after this call.
                p_comboBox.Width = m_ComboBoxWidth;
                if (p_comboBox.Items.Count > 0)
                {
                    m_ProgramaticallyItemSelected = true;
                    p_comboBox.SelectedItem = p_comboBox.Items[0];
                    m_ProgramaticallyItemSelected = false;
                }

            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->SetDefaultPropertiesToComboBox:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->SetDefaultPropertiesToComboBox:: StackTrace:'" + ex.StackTrace + "'");
            }
        }

        private void txtValue_LostFocus(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Any click in a value box marks the whole search control as the active one.
        /// </summary>
        private void txtValue_Click(object sender, EventArgs e)
        {
            try
            {
                SetHighlightingColorToControl();
            }
            catch(Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->txtValue_Click:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->txtValue_Click:: StackTrace:'" + ex.StackTrace + "'");
            }
        }
        /// <summary>
        /// Changes colours and raises SetColorToParentControlEvent only when the colour is not
        /// already the highlight colour, so repeated clicks do not raise the event again.
        /// </summary>
        private void SetHighlightingColorToControl()
        {
            try
            {
                if (m_AdvanceSearchUserControl.InvokeRequired)
                {
                    m_AdvanceSearchUserControl.Invoke(new NoParamDelegate(SetHighlightingColorToControl));
                }
                else
                {
                    if (m_AdvanceSearchUserControl.BackColor != m_ControlHighlightingColor)
                    {
                        m_AdvanceSearchUserControl.BackColor = m_ControlHighlightingColor;
                        // The header uses the user control's m_ControlBackColor, while the body
                        // gets the highlight colour.
                        m_AdvanceSearchUserControl.pnl_Header.BackColor = m_AdvanceSearchUserControl.m_ControlBackColor;
                        if(SetColorToParentControlEvent !=null)
                        {
                            SetColorToParentControlEvent();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->SetHighlightingColorToControl:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->SetHighlightingColorToControl:: StackTrace:'" + ex.StackTrace + "'");
            }
        }

        /// <summary>
        /// Raised on the UI thread after the control switches to the highlight colour. It has no
        /// arguments, so subscribers must read the state they need themselves.
        /// </summary>
        internal event SetColorToParentControlDelegate SetColorToParentControlEvent;

        /// <summary>
        /// A row counts as empty when its text is empty, or when it still shows the placeholder
        /// "value" in the placeholder colour. The colour is checked too, so a user who types
        /// "value" still passes. Missing row ids are skipped.
        /// </summary>
        internal bool Validate()
        {
            bool IsValid = true;
            try
            {

                if (m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch.InvokeRequired)
                {
                    // Runs Validate again on the UI thread and unboxes the bool it returns.
                    IsValid = (bool)m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch.Invoke(new BooleanNoParamDelegate(Validate));
                }
                else
                {
                    int lastControlID = GetLastUsedControlIDFromFlowLayout(m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch);
                    for (int i = 1; i <= lastControlID; i++)
                    {
                        // Looks the box up by its literal name. This equals the text-box prefix
                        // plus "Val", followed by the row id.
                        Control valTextBoxControl = RetrieveControl("txt_Val_" + i, true);
                        if (valTextBoxControl != null)
                        {
                            TextBox txt = (TextBox)valTextBoxControl;
                            if (string.IsNullOrEmpty(txt.Text))
                            {
                                IsValid = false;
                                break;
                            }
                            if (txt.Text == m_DefaultTextBoxVal && txt.ForeColor == m_DefaultTextBoxForeColor)
                            {
                                IsValid = false;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->Validate:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->Validate:: StackTrace:'" + ex.StackTrace + "'");
            }
            return IsValid;
        }

        /// <summary>
        /// Switches between the placeholder (italic grey "value") and normal input. Italic is what
        /// marks the text as the placeholder.
        /// </summary>
        private void SetDefaultStyleToTextBox(Object sender)
        {
            TextBox objTextBox = (TextBox)sender;
            if (string.IsNullOrEmpty(objTextBox.Text))
            {
                objTextBox.Text = m_DefaultTextBoxVal;
                objTextBox.Font = new Font(m_AdvanceSearchUserControl.Font, FontStyle.Italic);
                // Color.LightGray equals m_DefaultTextBoxForeColor, so together with the
                // placeholder text this is what Validate rejects.
                objTextBox.ForeColor = Color.LightGray;
            }
            else if (objTextBox.Font.Style == FontStyle.Italic)
            {
                objTextBox.Text = "";
                objTextBox.Font = new Font(m_AdvanceSearchUserControl.Font, FontStyle.Regular);
                objTextBox.ForeColor = Color.Black;
            }
        }

        /// <summary>
        /// The flag is true only inside SetDefaultPropertiesToComboBox. A user's choice, or a value
        /// set by SetValueToControl or by the free-field search, therefore runs with the prompt
        /// turned on.
        /// </summary>
        private void comboBox_SearchFields_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (m_ProgramaticallyItemSelected)
                {
                    Search_Field_SelectedIndexChanged(sender, false);
                }
                else
                {
                    Search_Field_SelectedIndexChanged(sender, true);
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->comboBox_SearchFields_SelectedIndexChanged:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->comboBox_SearchFields_SelectedIndexChanged:: StackTrace:'" + ex.StackTrace + "'");
            }
        }
        
        /// <summary>
        /// If the chosen field is used by another row, the combo is switched to a field that is
        /// free. The loop does not stop at the first free field, so the last free item in the list
        /// ends up selected. Each new selection raises SelectedIndexChanged again.
        /// </summary>
        private void Search_Field_SelectedIndexChanged(object sender,bool PromptIfFieldInUse)
        {
            ComboBox objComboBox = (ComboBox)sender;
            // A combo with no selected item throws here, and the caller's catch logs it.
            string Searc_Field_SelectedItemName = ((ComboBoxItem)objComboBox.SelectedItem).ItemName;
            bool IsAlreadyInUse = CheckIfSearchFieldIsAlreadyInUse(Searc_Field_SelectedItemName, objComboBox.Name);
            string OtherSearchField = null;
            if (IsAlreadyInUse)
            {
                if (PromptIfFieldInUse)
                {
                    UtilShowAlert(MessageClass.UTIL_MSG_FIELD_IN_USE, Choice.OK, IconType.Information);
                }
                // Example with fields A, B and C, where row 1 uses A. When row 2 picks A, the
                // alert is shown, B is selected and then C, so the row ends on C. Each of those
                // selections runs this handler again, and finds the field free.
                for (int i = 0; i < objComboBox.Items.Count; i++)
                {
                    OtherSearchField = ((ComboBoxItem)objComboBox.Items[i]).ItemName;
                    if (!CheckIfSearchFieldIsAlreadyInUse(OtherSearchField, objComboBox.Name))
                    {
                        objComboBox.SelectedItem = objComboBox.Items[i];
                    }
                }
            }
        }
        
        /// <summary>
        /// Shows a message box through SysUtil with the product name as title. If showing it
        /// throws, the result is DialogResult.OK.
        /// </summary>
        internal DialogResult UtilShowAlert(string p_strMessage, Choice p_objChoice, IconType p_objIcon)
        {
            string FunctionName = "UtilShowAlert";
            DialogResult objDialogResult = DialogResult.OK;
            try
            {
                objDialogResult = SysUtil.ShowAlert(MessageClass.PRODUCT_NAME, p_strMessage, p_objChoice, p_objIcon);
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->" + FunctionName + ":: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->" + FunctionName + ":: StackTrace:'" + ex.StackTrace + "'");
            }
            return objDialogResult;
        }
        /// <summary>
        /// Compares against the selected field of every row except the combo named
        /// ExcludeControlName. Missing rows and combos with no selection are not counted as a use.
        /// </summary>
        private bool CheckIfSearchFieldIsAlreadyInUse(string SelectedSearchField ,string ExcludeControlName)
        {
            bool IsFieldInUse = false;
            object objControlValue = null;
            try
            {
                if (m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch.InvokeRequired)
                {
                    IsFieldInUse = (bool)m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch.Invoke(new CheckIfSearchFieldIsAlreadyInUseDeleagte(CheckIfSearchFieldIsAlreadyInUse), new object[] { SelectedSearchField });
                }
                else
                {
                    int lastControlID = GetLastUsedControlIDFromFlowLayout(m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch);
                    for (int i = 1; i <= lastControlID; i++)
                    {
                        Control fieldControl = RetrieveControl("comboBox_SearchFields_" + i.ToString(), true);
                        // Compares by control name, so the combo being checked is skipped even
                        // though it sits in a row of the panel.
                        if (fieldControl.Name != ExcludeControlName)
                        {
                            objControlValue = RetrieveControlValue(fieldControl);
                            if (objControlValue != null)
                            {
                                if (SelectedSearchField == ((ComboBoxItem)objControlValue).ItemName)
                                {
                                    IsFieldInUse = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch ( Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->CheckIfSearchFieldIsAlreadyInUse:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->CheckIfSearchFieldIsAlreadyInUse:: StackTrace:'" + ex.StackTrace + "'");
            }
            finally
            {
                objControlValue = null;
                SelectedSearchField = null;
                ExcludeControlName = null;
            }
            return IsFieldInUse;
        }

        /// <summary>
        /// Any key press turns the box from the placeholder look into normal text, which Validate
        /// relies on through ForeColor.
        /// </summary>
        private void txtValue_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                TextBox objTextBox = (TextBox)sender;
                objTextBox.Font = new Font(m_AdvanceSearchUserControl.Font,FontStyle.Regular);
                objTextBox.ForeColor = Color.Black;
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->txtValue_KeyPress:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->txtValue_KeyPress:: StackTrace:'" + ex.StackTrace + "'");
            }
        }

        /// <summary>
        /// For child lookups, the row id is taken from the text after the last underscore of
        /// ControlName. For example, "comboBox_SearchFields_3" gives id 3 and panel
        /// "pnl_CriteriaPanel_3". This only works while the row id is the last underscore-separated
        /// part of every control name. A deleted row makes the lookup return null instead of
        /// throwing.
        /// </summary>
        private Control RetrieveControl(string ControlName, bool SearchInsideChildControls)
        {
            Control control = null;
            try
            {
                if (m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch.InvokeRequired)
                {
                    control = (Control)m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch.Invoke(new RetrieveControlDelegate(RetrieveControl), new object[] { ControlName, SearchInsideChildControls });
                }
                else
                {
                    if (SearchInsideChildControls)
                    {
                        string ID = GetControlIDFromName(ControlName);
                        // Controls[string] finds the control by its Name, and returns null when no
                        // control has that name.
                        Control childcontrol = m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch.Controls[m_NamingConvention_Panel + m_CriteriaPanelName + "_" + ID];
                        if (childcontrol != null)
                        {
                            control = childcontrol.Controls[ControlName];
                        }
                    }
                    else
                    {
                        // Without the child search, only the row panels are direct children, so
                        // this finds a panel by its full name.
                        control = m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch.Controls[ControlName];
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->RetrieveControl:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->RetrieveControl:: StackTrace:'" + ex.StackTrace + "'");
            }
            return control;
        }

        /// <summary>
        /// The ref parameter receives the user control's panel field. Over Invoke the panel is
        /// passed in the argument array. Each add has its own try, so a failed control does not
        /// stop the ones after it. A null or empty array adds nothing.
        /// </summary>
        private void AddControlsToFlowLayout(ref FlowLayoutPanel flowLayoutPanel, Control[] controls)
        {
            try
            {
                if (flowLayoutPanel.InvokeRequired)
                {
                    flowLayoutPanel.Invoke(new AddControlsToFlowLayoutDelegate(AddControlsToFlowLayout), new object[] { flowLayoutPanel, controls });
                }
                else
                {
                    if (controls != null && controls.Length > 0)
                    {
                        for (int i = 0; i < controls.Length; i++)
                        {
                            try
                            {
                                
                                flowLayoutPanel.Controls.Add(controls[i]);

                            }
                            catch (Exception ex)
                            {
                                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->AddControlsToFlowLayout:: while adding controls :: Message:'" + ex.Message + "'");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->AddControlsToFlowLayout:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->AddControlsToFlowLayout:: StackTrace:'" + ex.StackTrace + "'");
            }
        }

        internal void RemoveAllFilters()
        {
            try
            {
                if (m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch.InvokeRequired)
                {
                    m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch.Invoke(new NoParamDelegate(RemoveAllFilters));
                }
                else
                {
                    // The rows are copied first because Clear empties the collection. They are
                    // then disposed, which also disposes their child controls. The next row
                    // created gets id 1.
                    Control[] rows = new Control[m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch.Controls.Count];
                    m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch.Controls.CopyTo(rows, 0);
                    m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch.Controls.Clear();
                    foreach (Control row in rows)
                    {
                        row.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->RemoveAllFilters:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->RemoveAllFilters:: StackTrace:'" + ex.StackTrace + "'");
            }
        }

        private void comboBox_RegexTemplates_SelectedIndexChanged(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Returns Text for a TextBox, and SelectedItem for a ComboBox, which is a ComboBoxItem or
        /// null when nothing is selected. A null control or any other exact type gives null.
        /// </summary>
        private object RetrieveControlValue(Control p_objControl)
        {
            object objVal = null;
            try
            {

                if (p_objControl != null)
                {
                    if (p_objControl.InvokeRequired)
                    {
                        objVal = p_objControl.Invoke(new RetrieveControlValueDelegate(RetrieveControlValue), new object[] { p_objControl });
                    }
                    else
                    {
                        switch (p_objControl.GetType().Name)
                        {
                            case "TextBox":
                                {
                                    TextBox txt = (TextBox)p_objControl;
                                    objVal = txt.Text;
                                }
                                break;

                            case "ComboBox":
                                {
                                    ComboBox cbo = (ComboBox)p_objControl;
                                    objVal = cbo.SelectedItem;
                                }
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->RetrieveControlValue:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->RetrieveControlValue:: StackTrace:'" + ex.StackTrace + "'");
            }
            return objVal;
        }
        
        /// <summary>
        /// Sets only text boxes, and null becomes an empty string. Unlike SetValueToControl, it
        /// leaves the font and colour unchanged.
        /// </summary>
        private void SetControlValue(Control p_control, object ValueToSet)
        {
            try
            {

                if (p_control != null)
                {
                    if (p_control.InvokeRequired)
                    {
                        p_control.Invoke(new SetControlValueDelegate(SetControlValue), new object[] { p_control, ValueToSet });
                    }
                    else
                    {

                        switch (p_control.GetType().Name)
                        {
                            case "TextBox":
                                {
                                    TextBox textbox = (TextBox)p_control;
                                    if (ValueToSet != null)
                                    {
                                        textbox.Text = Convert.ToString(ValueToSet);
                                    }
                                    else
                                    {
                                        textbox.Text = "";
                                    }
                                }
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->SetControlValue:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->SetControlValue:: StackTrace:'" + ex.StackTrace + "'");
            }
        }

        /// <summary>
        /// Looks up a direct child of the search control's flow panel by name. An empty panel gives
        /// null without a lookup.
        /// </summary>
        private Control GetControl(FlowLayoutPanel p_flowLayoutPanel, string ControlName)
        {
            Control objControl = null;

            try
            {
                if (p_flowLayoutPanel.InvokeRequired)
                {
                    objControl = (Control)p_flowLayoutPanel.Invoke(new GetControlDelegate(GetControl), new object[] { p_flowLayoutPanel, ControlName });
                }
                else
                {
                    if (p_flowLayoutPanel != null && p_flowLayoutPanel.Controls != null && p_flowLayoutPanel.Controls.Count > 0)
                    {
                        objControl = m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch.Controls[ControlName];
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetControl:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetControl:: StackTrace:'" + ex.StackTrace + "'");
            }
            return objControl;
        }

        /// <summary>
        /// The value is lower-cased. StartsWith adds "^" and EndsWith adds "$", so "Abc" becomes
        /// "^abc" or "abc$", and Contains gives plain "abc". Template names not listed here return
        /// null.
        /// </summary>
        private string GenerateRegularExpression(string p_Vaue, RegExpTemplate p_regExpTemplate)
        {
            string retVal = null;
            try
            {
               
                if (p_regExpTemplate != null)
                {
                    switch (p_regExpTemplate.Name)
                    {
                        case m_RegExpTemplate_StartsWith:
                            // The value is not escaped here. Callers pass text from
                            // RemoveSpecialCharacters, which keeps only letters, digits and white
                            // space.
                            retVal = "^" + p_Vaue.ToLower()  ;
                            break;

                        case m_RegExpTemplate_EndsWith:
                            retVal = p_Vaue.ToLower() + "$";
                            break;

                        case m_RegExpTemplate_Contains:
                            retVal = p_Vaue.ToLower() ;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GenerateRegularExpression:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GenerateRegularExpression:: StackTrace:'" + ex.StackTrace + "'");
            }
            finally
            {
                p_Vaue = null;
                p_regExpTemplate = null;
            }
            return retVal;
        }
        
        /// <summary>
        /// Removes the whole row panel, found by the id suffix of the clicked box's name. The rows
        /// after it move up an id (RemoveControl).
        /// </summary>
        private void pictDelete_Click(object sender, EventArgs e)
        {
            try
            {
                PictureBox objPictureBox = (PictureBox)sender;
                // The id comes from the box's own name, for example "pict_DeleteCriteria_3" gives
                // "3". Row 1's box has no click handler, so row 1 never reaches here.
                string ControlID = GetControlID(objPictureBox);
                // False means the panel is looked up directly among the flow panel's children.
                Control control = RetrieveControl(m_NamingConvention_Panel + m_CriteriaPanelName + "_" + ControlID, false);
                RemoveControl(control, ref m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch);
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->pictDelete_Click:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->pictDelete_Click:: StackTrace:'" + ex.StackTrace + "'");
            }
        }
        
        /// <summary>
        /// Index i is decremented after RemoveAt so the control that moves into slot i is still
        /// checked.
        /// </summary>
        private void RemoveControlsFromFlowLayoutPanel(string p_ControlID,ref FlowLayoutPanel p_flowLayoutPanel)
        {
            try
            {
                if (p_flowLayoutPanel.InvokeRequired)
                {
                    p_flowLayoutPanel.Invoke(new RemoveControlsFromFlowLayoutPanelDelegate(RemoveControlsFromFlowLayoutPanel), new object[] { p_ControlID, p_flowLayoutPanel });
                }
                else
                {
                    if (p_flowLayoutPanel.Controls != null && p_flowLayoutPanel.Controls.Count > 0)
                    {
                        for (int i = 0; i < p_flowLayoutPanel.Controls.Count; i++)
                        {
                            try
                            {
                                // For a row panel this is the row id, so the panel whose id equals
                                // p_ControlID is removed. Removed controls are not disposed here.
                                string Id = GetControlID(p_flowLayoutPanel.Controls[i]);
                                if (Id == p_ControlID)
                                {
                                    p_flowLayoutPanel.Controls.RemoveAt(i);
                                    i--;
                                }
                            }
                            catch (Exception ex)
                            {
                                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->RemoveControlsFromFlowLayoutPanel:: while removing controls :: Message:'" + ex.Message + "'");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->RemoveControlsFromFlowLayoutPanel:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->RemoveControlsFromFlowLayoutPanel:: StackTrace:'" + ex.StackTrace + "'");
            }
        }
        
        private void RemoveControl(Control p_ControlToRemove,ref FlowLayoutPanel p_flowPanel)
        {
            try
            {
                if (p_flowPanel.InvokeRequired)
                {
                    p_flowPanel.Invoke(new RemoveControlDelegate(RemoveControl), new object[] { p_ControlToRemove, p_flowPanel });
                }
                else
                {
                    if (p_flowPanel.Controls != null && p_flowPanel.Controls.Count > 0)
                    {
                        // Remove detaches the panel and Dispose releases it and its child
                        // controls. The renumbering below runs only after that.
                        p_flowPanel.Controls.Remove(p_ControlToRemove);
                        p_ControlToRemove.Dispose();
                        // The rows after the removed one move up an id, so the ids stay 1 to the
                        // number of rows, as the loops that look rows up by id expect.
                        for (int i = 0; i < p_flowPanel.Controls.Count; i++)
                        {
                            // Example: with rows 1 to 4, deleting row 2 renames old row 3 to 2 and
                            // old row 4 to 3. The event handlers stay attached, because they find
                            // their row through the new names.
                            p_flowPanel.Controls[i].Name = m_NamingConvention_Panel + m_CriteriaPanelName + "_" + (i + 1);
                            foreach (Control child in p_flowPanel.Controls[i].Controls)
                            {
                                // Keeps everything up to and including the last underscore, so
                                // "comboBox_SearchFields_3" becomes "comboBox_SearchFields_2".
                                child.Name = child.Name.Substring(0, child.Name.LastIndexOf('_') + 1) + (i + 1);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->RemoveControl:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->RemoveControl:: StackTrace:'" + ex.StackTrace + "'");
            }
        }

        /// <summary>
        /// Returns the text after the last underscore of the name, or the whole name when it has no
        /// underscore.
        /// </summary>
        private string GetControlID(Control control)
        {
            string IDFromName = null;
            try
            {
                if (control != null)
                {
                    if (control.InvokeRequired)
                    {
                        IDFromName = (string)control.Invoke(new GetControlIDDelegate(GetControlID), new object[] { control });
                    }
                    else
                    {
                        if (control.Name != null)
                        {
                            // LastIndexOf gives -1 when there is no underscore, so Substring(0)
                            // returns the whole name.
                            IDFromName = control.Name.Substring(control.Name.LastIndexOf('_') + 1);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetIDFromName:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetIDFromName:: StackTrace:'" + ex.StackTrace + "'");
            }
            return IDFromName;
        }

        /// <summary>
        /// Same rule as GetControlID, applied to a name string. Null or empty gives null, and
        /// RetrieveControl then looks for a panel named "pnl_CriteriaPanel_", which does not exist.
        /// </summary>
        private string GetControlIDFromName(string ControlName)
        {
            string IDFromName = null;
            try
            {
                if (!string.IsNullOrEmpty(ControlName))
                {
                    IDFromName = ControlName.Substring(ControlName.LastIndexOf('_') + 1);
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetControlIDFromName:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetControlIDFromName:: StackTrace:'" + ex.StackTrace + "'");
            }
            return IDFromName;
        }

        /// <summary>
        /// Returns the numeric suffix of the last panel's name, which is the number of panels, as
        /// a deletion renumbers the rows after it. It returns 0 when the
        /// panel has no children, and also when the suffix does not parse as an integer.
        /// </summary>
        private int GetLastUsedControlIDFromFlowLayout(FlowLayoutPanel p_flowLayoutPanel)
        {
            string strId = null;
            int intId = 0;
            try
            {
                if (p_flowLayoutPanel.InvokeRequired)
                {
                    intId = (int)p_flowLayoutPanel.Invoke(new GetLastUsedControlIDFromFlowLayoutDelegate(GetLastUsedControlIDFromFlowLayout), new object[] { p_flowLayoutPanel });
                }
                else
                {
                    if (p_flowLayoutPanel != null && p_flowLayoutPanel.Controls != null && p_flowLayoutPanel.Controls.Count > 0)
                    {
                        // The last child in Controls order is the most recently added row, and
                        // after a deletion the renumbered rows keep this order.
                        strId = GetControlID(p_flowLayoutPanel.Controls[p_flowLayoutPanel.Controls.Count - 1]);
                    }
                    else
                    {
                        strId = "0";
                    }
                    // TryParse leaves intId at 0 when the parse fails, so callers that loop from 1
                    // to this value run no rows.
                    int.TryParse(strId, out intId);
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetLastUsedControlID:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetLastUsedControlID:: StackTrace:'" + ex.StackTrace + "'");
            }
            finally
            {
                strId = null;
            }
            return intId;
        }

        /// <summary>
        /// Reads fields from the decrypted IndexAttribute.xml. Only "Index" elements that have
        /// Name, Display_name and Type are used, and datetime and boolean fields are skipped
        /// because the row has only text matching. A missing file, a missing tag or an error gives
        /// an empty list, and the error is logged.
        /// </summary>
        private List<SearchField> GetSearchFieldsFromXmlFile(string p_XMlFilePath)
        {
            List<SearchField> lstSearchFields = new List<SearchField>();
            XmlDocument xmlDocument = null;
            string DecryptedContent = null;
            TORTEZA.MailExaminerCommon.FileProtection oFileProt = null;
            try
            {
                if (File.Exists(p_XMlFilePath))
                {
                    xmlDocument = new XmlDocument();
                    // A null XmlResolver stops the document from loading external entities or
                    // DTDs.
                    xmlDocument.XmlResolver = null;
                    oFileProt = new TORTEZA.MailExaminerCommon.FileProtection();


                    // The file is decrypted to XML text, and LoadXml parses that string rather
                    // than reading the file directly.
                    DecryptedContent = oFileProt.DecryptXMLFile(p_XMlFilePath);
                    xmlDocument.LoadXml(DecryptedContent);
                    XmlNodeList nodes = xmlDocument.GetElementsByTagName(m_SearchField_Mail_TagName);
                    if (nodes != null && nodes.Count > 0)
                    {
                        foreach (XmlNode node in nodes)
                        {
                            if (node.Name == m_SearchField_Mail_TagName)
                            {
                                // The attribute indexer returns null for a missing attribute, so
                                // an element without one of the three attributes is skipped
                                // instead of throwing.
                                if (node.Attributes[m_SearchField_Attribute_Name] != null && node.Attributes[m_SearchField_Attribute_DisplayName] != null && node.Attributes[m_SearchField_Attribute_Type] != null)
                                {
                                    SearchField objSearchField = new SearchField();
                                    objSearchField.Name = node.Attributes[m_SearchField_Attribute_Name].Value;
                                    objSearchField.DisplayName = node.Attributes[m_SearchField_Attribute_DisplayName].Value;
                                    objSearchField.Type = node.Attributes[m_SearchField_Attribute_Type].Value;

                                    // Lower-cased first, so "DateTime" and "Boolean" are skipped
                                    // as well.
                                    if (node.Attributes[m_SearchField_Attribute_Type].Value.ToLower() == "datetime" || node.Attributes[m_SearchField_Attribute_Type].Value.ToLower() == "boolean")
                                    {
                                        continue;
                                    }
                                    // SearchField does not override Equals, so Contains compares
                                    // references and a new object is never found. Two elements
                                    // with the same Name both stay in the list.
                                    if (!lstSearchFields.Contains(objSearchField))
                                    {
                                        lstSearchFields.Add(objSearchField);
                                    }
                                    objSearchField = null;
                                }
                            }
                        }
                    }
                    else
                    {
                        MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetSearchFieldsFromXmlFile:: Message: unable to find tag '" + m_SearchField_Mail_TagName + "' in '" + m_SearchField_XMLFileName + "'");
                    }
                }
                else
                {
                    MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetSearchFieldsFromXmlFile:: Message: unable to find xml file '" + m_SearchField_XMLFileName + "'");
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetSearchFieldsFromXmlFile:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetSearchFieldsFromXmlFile:: StackTrace:'" + ex.StackTrace + "'");
                
            }
            finally
            {
                xmlDocument = null;
                p_XMlFilePath = null;
                DecryptedContent = null;
                oFileProt = null;
            }
            return lstSearchFields;
        }

        /// <summary>
        /// Reads "Template" elements from the decrypted AdvanceSearch.xml into a dictionary keyed
        /// by Name. The first template with a given name wins, and elements without Name,
        /// DisplayName and Metacharacter are skipped. The keys must match StartsWith, EndsWith and
        /// Contains for expressions to be built.
        /// </summary>
        private Dictionary<string, RegExpTemplate> GetRegExpTemplatesFromXMlFile(string p_XMlFilePath)
        {
            Dictionary<string, RegExpTemplate> dictRegexTemplates = new Dictionary<string, RegExpTemplate>();
            XmlDocument xmlDocument = null;
            TORTEZA.MailExaminerCommon.FileProtection oFileProt = null;
            string DecryptedContent = null;
            try
            {
                if (File.Exists(p_XMlFilePath))
                {
                    xmlDocument = new XmlDocument();
                    // As in the field loader, no external entities or DTDs are resolved.
                    xmlDocument.XmlResolver = null;
                    oFileProt = new TORTEZA.MailExaminerCommon.FileProtection();
                    DecryptedContent = oFileProt.DecryptXMLFile(p_XMlFilePath);
                    xmlDocument.LoadXml(DecryptedContent);
                    XmlNodeList nodes = xmlDocument.GetElementsByTagName(m_Tag_Name);
                    if (nodes != null && nodes.Count > 0)
                    {
                        foreach (XmlNode node in nodes)
                        {
                            // Case-insensitive check on the element name. The lookup above already
                            // returns only elements named "Template".
                            if (node.Name.ToLower() == m_Tag_Name.ToLower())
                            {
                                if (node.Attributes[m_Attribute_Name] != null && node.Attributes[m_Attribute_DisplayName] != null && node.Attributes[m_Attribute_Metacharacter] != null)
                                {
                                    RegExpTemplate objRegexTemplate = new RegExpTemplate();
                                    objRegexTemplate.Name = node.Attributes[m_Attribute_Name].Value;
                                    objRegexTemplate.DisplayName = node.Attributes[m_Attribute_DisplayName].Value;
                                    objRegexTemplate.MetaCharacter = node.Attributes[m_Attribute_Metacharacter].Value;
                                    if (!dictRegexTemplates.ContainsKey(objRegexTemplate.Name))
                                    {
                                        dictRegexTemplates.Add(objRegexTemplate.Name, objRegexTemplate);
                                    }
                                    objRegexTemplate = null;
                                }
                            }
                        }
                    }
                    else
                    {
                        MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetRegExpTemplatesFromXMlFile:: Message: unable to find tag '" + m_Tag_Name + "' in '" + m_XMLFileName + "'");
                    }
                }
                else
                {
                    MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetRegExpTemplatesFromXMlFile:: Message: unable to find xml file '" + m_XMLFileName + "'");
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetRegExpTemplatesFromXMlFile:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetRegExpTemplatesFromXMlFile:: StackTrace:'" + ex.StackTrace + "'");
            }
            finally
            {
                xmlDocument = null;
                p_XMlFilePath = null;
                DecryptedContent = null;
                oFileProt = null;
            }
            return dictRegexTemplates;
        }
        
        /// <summary>
        /// Items carry the translated title and the internal name. These three date fields are left
        /// out even if the XML lists them with another type.
        /// </summary>
        private void FillComboBoxWithSearchFields(ref ComboBox comboBox, List<SearchField> SearchFields)
        {
            try
            {
                if (comboBox.InvokeRequired)
                {
                    comboBox.Invoke(new FillComboBoxWithSearchFieldsDelegate(FillComboBoxWithSearchFields), new object[] { comboBox, SearchFields });
                }
                else
                {

                    // A null or empty field list leaves the combo as it is. A new combo then has
                    // no items and no selection.
                    if (SearchFields != null && SearchFields.Count > 0)
                    {
                        if (comboBox.Items.Count > 0)
                        {
                            comboBox.Items.Clear();
                        }
                        string Title;
                        foreach (var item in SearchFields)
                        {
                            // The title resource key is built from the upper-cased name, for
                            // example "SEARCHUSERCONTROL_CRITERIA_SUBJECT" for Subject.
                            Title = ResourceFetcher.GetStringValue("SEARCHUSERCONTROL_CRITERIA_" + item.Name.ToUpper());
                            if(item.Name.ToLower() == "senton" || item.Name.ToLower() == "receiveddatetime" || item.Name.ToLower() == "lastmodificationtime")
                            {
                                continue;
                            }
                            // The title is shown and the internal name is stored.
                            // SetValueToControl, the duplicate check and the query code all match
                            // on that stored name.
                            comboBox.Items.Add(new ComboBoxItem(Title, item.Name));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->FillComboBoxWithSearchFields:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->FillComboBoxWithSearchFields:: StackTrace:'" + ex.StackTrace + "'");
            }
            finally
            {
                SearchFields = null;
            }
        }

        /// <summary>
        /// Order is NONE, OR, AND, so a new row starts on NONE through
        /// SetDefaultPropertiesToComboBox.
        /// </summary>
        private void FillComboBoxWithConunctions(ref ComboBox comboBox)
        {
            try
            {
                if (comboBox.InvokeRequired)
                {
                    comboBox.Invoke(new FillComboBoxWithConunctionsDelegate(FillComboBoxWithConunctions), new object[] { comboBox });
                }
                else
                {

                    if (comboBox.Items.Count > 0)
                    {
                        comboBox.Items.Clear();
                    }
                    string StringID = "SEARCHUSERCONTROL_CONJUNCTION_";
                    // Each title comes from "SEARCHUSERCONTROL_CONJUNCTION_" plus the internal
                    // name, for example "SEARCHUSERCONTROL_CONJUNCTION_AND".
                    comboBox.Items.Add(new ComboBoxItem(ResourceFetcher.GetStringValue(StringID + Conjunction_NONE), Conjunction_NONE));
                    comboBox.Items.Add(new ComboBoxItem(ResourceFetcher.GetStringValue(StringID + Conjunction_OR), Conjunction_OR));
                    comboBox.Items.Add(new ComboBoxItem(ResourceFetcher.GetStringValue(StringID + Conjunction_AND), Conjunction_AND));
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->FillComboBoxWithConunctions:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->FillComboBoxWithConunctions:: StackTrace:'" + ex.StackTrace + "'");
            }
        }

        /// <summary>
        /// Refreshes the titles of every combo in every row after a language change. Internal names
        /// and selections stay the same.
        /// </summary>
        internal void ChangeLanguage()
        {
            
            try
            {
                if (m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch.InvokeRequired)
                {
                    m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch.Invoke(new NoParamDelegate(ChangeLanguage));
                }
                else
                {
                    if (m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch != null && m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch.Controls.Count > 0)
                    {
                        foreach (Control control in m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch.Controls)
                        {
                            IterateChildControlsAndChangeLanguage(control);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->ChangeLanguage:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->ChangeLanguage:: StackTrace:'" + ex.StackTrace + "'");
	
            }
        }

        /// <summary>
        /// Looks only at the direct children of one row panel. Combos are recognised by a name that
        /// contains the prefix plus the combo name, for example "comboBox_SearchFields_2". Text
        /// boxes and picture boxes are left alone.
        /// </summary>
        private void IterateChildControlsAndChangeLanguage(Control control)
        {
            try
            {
                if (control != null && control.Controls.Count > 0)
                {
                    for (int i = 0; i < control.Controls.Count; i++)
                    {
                        switch (control.Controls[i].GetType().Name)
                        {
                            case "ComboBox":
                                if (control.Controls[i].Name.Contains(m_NamingConvention_ComboBox + m_SearchFieldsCOmboBoxName))
                                {
                                    ComboBox cbo = (ComboBox)control.Controls[i];
                                    ChangeLanguageOfComboBox(ref cbo);
                                }
                                else if (control.Controls[i].Name.Contains(m_NamingConvention_ComboBox + m_RegExpTemplatesComboBoxName))
                                {
                                    ComboBox cbo = (ComboBox)control.Controls[i];
                                    ChangeLanguageOfComboBox(ref cbo);
                                }
                                else if (control.Controls[i].Name.Contains(m_NamingConvention_ComboBox + m_ConjunctionComboBoxName))
                                {
                                    ComboBox cbo = (ComboBox)control.Controls[i];
                                    ChangeLanguageOfComboBox(ref cbo);
                                }
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->IterateChildControlsAndChangeLanguage:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->IterateChildControlsAndChangeLanguage:: StackTrace:'" + ex.StackTrace + "'");
            }
        }

        /// <summary>
        /// Each item is replaced by a new one with the same internal name and a title in the
        /// current language. The selection is matched by ItemName, so what is selected stays the
        /// same.
        /// </summary>
        private void ChangeLanguageOfComboBox(ref ComboBox comboBox)
        {
            string FunctionName = "ChangeLanguageOfComboBox";
            try
            {
                if (comboBox.InvokeRequired)
                {
                    comboBox.Invoke(new ChangeLanguageOfComboBoxDelegate(ChangeLanguageOfComboBox));
                }
                else
                {
                    if (comboBox.Items.Count > 0)
                    {
                        for (int i = 0; i < comboBox.Items.Count; i++)
                        {
                            ComboBoxItem item = (ComboBoxItem)comboBox.Items[i];
                            string DisplayName = GetDisplayName(comboBox, item);
                            // Replacing an item by index keeps its position. The new item carries
                            // the same ItemName.
                            comboBox.Items[i] = new ComboBoxItem(DisplayName, item.ItemName);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->" + FunctionName + ":: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->" + FunctionName + ":: StackTrace:'" + ex.StackTrace + "'");
            }
        }

        /// <summary>
        /// The resource key prefix is chosen from the combo's name. A combo whose name matches none
        /// of the three gives null.
        /// </summary>
        private string GetDisplayName(ComboBox comboBox, ComboBoxItem item)
        {
            string FunctionName = "GetDisplayName";
            string DispalyName = null;
            try
            {
                if (comboBox.Name.Contains(m_SearchFieldsCOmboBoxName))
                {
                    // The key uses the upper-cased internal name, for example Contains gives
                    // "PREDEFINED_SEARCH_USERCONTROL_REGEX_TEMPLATE_CONTAINS" in the template
                    // branch below.
                    DispalyName = ResourceFetcher.GetStringValue("SEARCHUSERCONTROL_CRITERIA_" + item.ItemName.ToUpper());
                }
                else if (comboBox.Name.Contains(m_RegExpTemplatesComboBoxName))
                {
                    DispalyName = ResourceFetcher.GetStringValue("PREDEFINED_SEARCH_USERCONTROL_REGEX_TEMPLATE_" + item.ItemName.ToUpper());
                }
                else if (comboBox.Name.Contains(m_ConjunctionComboBoxName))
                {
                    DispalyName = ResourceFetcher.GetStringValue("SEARCHUSERCONTROL_CONJUNCTION_" + item.ItemName.ToUpper());
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->" + FunctionName + ":: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->" + FunctionName + ":: StackTrace:'" + ex.StackTrace + "'");
            }
            finally
            {
                FunctionName = null;
            }
            return DispalyName;
        }

        /// <summary>
        /// Adds one item per loaded template, in the dictionary's enumeration order. The first item
        /// becomes a new row's default template through SetDefaultPropertiesToComboBox. A null or
        /// empty dictionary leaves the combo as it is.
        /// </summary>
        private void FillComboBoxWithRegExpTemplates(ref ComboBox comboBox, Dictionary<string, RegExpTemplate> templates)
        {
            try
            {
                if (comboBox.InvokeRequired)
                {
                    comboBox.Invoke(new FillComboBoxWithRegExpTemplatesDelegate(FillComboBoxWithRegExpTemplates), new object[] { comboBox, templates });
                }
                else
                {
                    if (templates != null && templates.Count > 0)
                    {
                        if (comboBox.Items.Count > 0)
                        {
                            comboBox.Items.Clear();
                        }
                        string Title;
                        foreach (var item in templates)
                        {
                            // The title comes from resources keyed by the upper-cased template
                            // name. The DisplayName read from the XML is not used here.
                            Title = ResourceFetcher.GetStringValue("PREDEFINED_SEARCH_USERCONTROL_REGEX_TEMPLATE_" + item.Value.Name.ToUpper());
                            comboBox.Items.Add(new ComboBoxItem(Title, item.Value.Name));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->FillComboBoxWithRegExpTemplates:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->FillComboBoxWithRegExpTemplates:: StackTrace:'" + ex.StackTrace + "'");
            }
            finally
            {
                templates = null;
            }
        }
        
        /// <summary>
        /// Saves the image into a memory stream in its own RawFormat when that is one of the listed
        /// formats, and in DefaultFormat otherwise, then returns the bytes. For example, a JPEG
        /// image gives JPEG bytes. A null image or a failed save returns null.
        /// </summary>
        internal byte[] imageToByteArray(System.Drawing.Image imageIn, ImageFormat DefaultFormat)
        {
            try
            {
                if (imageIn != null)
                {


                    MemoryStream ms = new MemoryStream();
                    if (imageIn.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Png))
                    {
                        imageIn.Save(ms, imageIn.RawFormat);
                    }
                    else if (imageIn.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Bmp))
                    {
                        imageIn.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
                    }
                    else if (imageIn.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Emf))
                    {
                        imageIn.Save(ms, System.Drawing.Imaging.ImageFormat.Emf);
                    }
                    else if (imageIn.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Exif))
                    {
                        imageIn.Save(ms, System.Drawing.Imaging.ImageFormat.Exif);
                    }
                    else if (imageIn.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Gif))
                    {
                        imageIn.Save(ms, System.Drawing.Imaging.ImageFormat.Gif);
                    }
                    else if (imageIn.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Icon))
                    {
                        imageIn.Save(ms, System.Drawing.Imaging.ImageFormat.Icon);
                    }
                    else if (imageIn.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Jpeg))
                    {
                        imageIn.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                    }
                    else if (imageIn.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Png))
                    {
                        imageIn.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                    }
                    else if (imageIn.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Tiff))
                    {
                        imageIn.Save(ms, System.Drawing.Imaging.ImageFormat.Tiff);
                    }
                    else
                    {
                        imageIn.Save(ms, DefaultFormat);
                    }
                    return ms.ToArray();
                }
                return null;
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->imageToByteArray:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->imageToByteArray:: StackTrace:'" + ex.StackTrace + "'");
	
            }
            return null;
        }

        /// <summary>
        /// Background colour for the add and delete boxes while the mouse hovers over them.
        /// </summary>
        private Color m_ButtonHighlightColor = Color.FromArgb(249, 194, 101);
        /// <summary>
        /// Public so the owner can set it. SetHighlightingColorToControl uses it as the active
        /// background and compares against it.
        /// </summary>
        public Color m_ControlHighlightingColor;

        /// <summary>
        /// Filled once in the constructor. Its Count sets how many rows pictAddCriteria_Click
        /// allows.
        /// </summary>
        internal List<SearchField > m_SearchFields;
        private List<string> m_RegexColNames;
        /// <summary>
        /// Keyed by template Name, as loaded from AdvanceSearch.xml. GetRegularExpressionFromVal
        /// looks templates up here.
        /// </summary>
        private Dictionary<string, RegExpTemplate> m_RegExpTemplates;

        /// <summary>
        /// Filled by SaveFilterDetails and handed out as the same list by GetDynamicFilterDetails.
        /// </summary>
        internal ArrayList m_DynamicFilterDetails;

        /// <summary>
        /// Set only around the programmatic first-item selection in SetDefaultPropertiesToComboBox.
        /// </summary>
        private bool m_ProgramaticallyItemSelected = false;

        /// <summary>
        /// One match template from AdvanceSearch.xml. Name is the key used in code and resources.
        /// </summary>
        internal class RegExpTemplate
        {

            /// <summary>
            /// Must be StartsWith, EndsWith or Contains for GenerateRegularExpression to build an
            /// expression.
            /// </summary>
            internal string Name;
            internal string DisplayName;
            internal string MetaCharacter;
        }

        /// <summary>
        /// One searchable mail field from IndexAttribute.xml. Name is the value stored in the rows
        /// and used in queries.
        /// </summary>
        internal class SearchField
        {
            /// <summary>
            /// Becomes the ItemName of the field combo items, is upper-cased for the title resource
            /// key, and is the field name sent to the query builder.
            /// </summary>
            internal string Name;
            internal string DisplayName;
            /// <summary>
            /// Datetime and boolean values are filtered out when the list is loaded.
            /// </summary>
            internal string Type;
        }
    }
}
