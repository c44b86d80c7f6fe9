/*
 * Builds and reads the filter rows of a mail and contact search panel. Criteria are parsed from an
 * encrypted XML file into one dictionary per item type, and that dictionary is shared with a
 * QueryBuilderClass. Each row is a FlowLayoutPanel named after its criterion: an item-type
 * picture, a label, a value editor (two date pickers, a field combo box or a text box), a
 * conjunction combo box and a remove button. The Add Criteria menu is first filled with every
 * criterion; adding a row removes that criterion from the menu, and removing the row puts it back.
 * StartQueryBuilding walks the rows and turns each one into a filter on the shared builder, and
 * LoadFilterControls rebuilds rows from a builder's saved filters.
 */
namespace SelriVel.Tools.SearchUI
{
    #region Using Directives

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Text;
    using System.Windows.Forms;
    using Classes;
    using PrinoVex.ISearch;
    using TORTEZA.MailExaminerCommon;
    using System.IO;
    using System.Xml;

    #endregion

    /// <summary>
    /// Holds the row controls, the shared criteria dictionary and the builder. Every public entry
    /// point catches and logs its own exceptions, so failures show up only in the log.
    /// </summary>
    public class FiltersUserControl : UserControl
    {
        /// <summary>
        /// Class tag passed to every SearchUserControl.LogError call; InitializeComponent also uses
        /// it as the control's Name.
        /// </summary>
        private const string CLASS_NAME = "FiltersUserControl";
        /// <summary>
        /// Replaced on every init call with a fresh builder, or taken from the caller when a saved
        /// query is loaded; StartQueryBuilding returns this same instance.
        /// </summary>
        QueryBuilderClass m_objQueryBuilder = null;
        /// <summary>
        /// Field combo boxes are named with this prefix plus the criterion name, for example
        /// "comboBox_Importance". StartQueryBuilding, ClearFlowLayoutPanelFilters and
        /// GetBooleanString rebuild that exact name to find or recognise the combo.
        /// </summary>
        const string m_NamingConvention_ComboBox = "comboBox_";
        /// <summary>
        /// Outer key is the item type and inner key is the criterion Name read from the XML. Rows,
        /// menu items and saved filters all resolve back to a criterion through these two keys.
        /// </summary>
        Dictionary<MessagingItemType, Dictionary<String, FilterCriteria>> m_FilterCriteriaMainDictionary;
        /// <summary>
        /// The order is the contract. The selected index of a row's conjunction combo is sent to
        /// the builder as text, so "0" means NONE, "1" OR and "2" AND, and saved conjunctions are
        /// mapped back with IndexOf on this list. Localized lists are built in this same order so
        /// that their indices line up.
        /// </summary>
        public static List<String> m_ConjunctionList = new List<String> { "NONE", "OR", "AND" };
        /// <summary>
        /// Read only by the Panel overload of addDateFilterControls: width 80 + 80/3 = 106, minus
        /// the picker's left and right margins.
        /// </summary>
        public static Size m_defaultSize = new Size(80, 21);
        /// <summary>
        /// Size given to each row's conjunction combo in addFilterControlsToPanel.
        /// </summary>
        Size m_ConjunctionBoxSize = new Size(60, 21);
        /// <summary>
        /// Only the width is read, in addCrossButton.
        /// </summary>
        Size m_crossButtonSize = new Size(21, 21);
        /// <summary>
        /// Matched case-insensitively against criterion names to decide which rows get a field
        /// combo and how its value is translated; GetComboBoxItemNameAndDisplayNameForField also
        /// uses it as a case-sensitive switch label.
        /// </summary>
        const string m_PropertyName_Importance = "Importance";
        const string m_PropertyName_HasAttachment = "HasAttachment";
        /// <summary>
        /// Height given to the text box and to the field combo box of a row.
        /// </summary>
        const int m_Height = 21;
        /// <summary>
        /// These widths are summed in addFilterControlsToPanel to size each row panel, so changing
        /// one changes the row width.
        /// </summary>
        const int m_PictureBox_FilterCriteriaWidth = 21;
        const int m_PictureBox_FilterCriteriaHeight = 21;
        const int m_DateTimePicker_FilterControlWidth = 97;
        const int m_DateTimePicker_FilterControlHeight = 21;
        const int m_ComboBox_BooleanFilterWidth = 100;
        const int m_ComboBox_BooleanFilterHeight = 21;
        const int m_ComboBox_ConjunctionWidth = 60;
        const int m_ComboBox_ConjunctionHeight = 21;
        const int m_TextBox_StringFilterControlWidth = 200;
        const int m_TextBox_StringFilterControlHeight = 21;
        const int m_Label_FilterNameWidth = 60;
        const int m_Label_FilterNameHeight = 21;
        const int m_Button_CrossWidth = 21;
        const int m_Button_CrossHeight = 21;
        /// <summary>
        /// Fixed row panel height, 4 pixels taller than the 21-pixel controls inside it.
        /// </summary>
        const int m_DynamicControlsFlowLayoutHeight = 25;

        /// <summary>
        /// Cap on rows created by a fresh init. AddDefaultFilterControls compares it with the total
        /// number of rows already in the panel, so it limits mail and contact rows together, not
        /// each type on its own. Being static, a change affects every instance.
        /// </summary>
        public static int m_int_defaultFilters = 4;

        /// <summary>
        /// Member names are used as control Name strings and are looked up with ToString(), so
        /// renaming a member breaks every Controls[...] and ContainsKey lookup. CrossBtn is used as
        /// a prefix followed by the criterion name.
        /// </summary>
        private enum ControlNames
        {
            SearchWord,
            Conjunction,
            StartDate,
            EndDate,
            CrossBtn,
            ItemTypeImage
        }


        /// <summary>
        /// Attribute names of the criteria XML. CreateFilterCriteriaDictionary reads the attributes
        /// through literal strings with the same values, so editing these constants alone does not
        /// change parsing.
        /// </summary>
        internal class FilterCriteria_XMLTag
        {
            internal const string NAME = "Name";
            internal const string DISPLAY_NAME = "Display_name";
            internal const string FIELD_TYPE = "Type";
        }

        /// <summary>
        /// handles if enter key pressed event
        /// </summary>
        public delegate void EnterKeyPressed(object sender, KeyPressEventArgs e);
        /// <summary>
        /// Raised from the KeyPress of every text box in every row, for every key and not only
        /// Enter, so a subscriber must check KeyChar itself.
        /// </summary>
        public event EnterKeyPressed OnEnterKeyPressed;

        /// <summary>
        /// handles if search panel is touched event
        /// </summary>
        public delegate void PanelSelected(object sender, EventArgs e);
        /// <summary>
        /// Raised when a row text box or combo box is clicked, when a date picker is entered, and
        /// on clicks of the attachments check box and of the Add Criteria button.
        /// </summary>
        public event PanelSelected OnSearchPanel_Select;

        public delegate void RegisterControlEvents(Control.ControlCollection p_objControls);
        /// <summary>
        /// Invoked after each new row is added, with that row's control collection, so the host can
        /// attach its own handlers to the row's children.
        /// </summary>
        public event RegisterControlEvents OnRegisterControlEvents;

        internal delegate bool IsInValidStringDelegate(string SearchString);
        /// <summary>
        /// Asked by StartQueryBuilding whether a text row's trimmed search string is invalid. It is
        /// invoked without a null check, so a handler must be attached before a query is built;
        /// otherwise each text row throws, is logged, and is left out.
        /// </summary>
        internal event IsInValidStringDelegate IsInValidStringEvent;

        private delegate void NoParamDelegate();

        /// <summary>
        /// Matches StartQueryBuilding's signature so that it can be queued onto the UI thread
        /// through BeginInvoke.
        /// </summary>
        private delegate QueryBuilderClass delegate_GetFiltersFromUI();

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        internal FiltersUserControl(QueryBuilderClass p_objQueryBuilder)
        {
            // Errors raised while building the control are logged under the class name.
            string strMethodName = CLASS_NAME;
            try
            {
                // Required to design the container.s
                InitializeComponent();

                // A null builder means start fresh from the XML criteria; a non-null builder means
                // rebuild the rows of a previously saved query from it.
                if (p_objQueryBuilder == null)
                {
                    /// called to initialise default UI
                    init();
                }
                else
                {
                    /// called to load saved query
                    initSavedUI(p_objQueryBuilder);
                }
            }
            catch (Exception ex)
            {
                // An exception here leaves the control partly built; it is only logged.
                SearchUserControl.LogError(CLASS_NAME, strMethodName, ex);
            }
        }

        #endregion Constructor

        #region reset & init form

        /// <summary>
        /// clear the flowlayout panel containing filter controls 
        /// </summary>
        /// 
        internal void ResetValues()
        {
            string strMethodName = "ResetValues";
            try
            {
                if (this.flowLayoutPanelFilters != null)
                {
                    if (this.flowLayoutPanelFilters.Controls.Count > 0)
                    {
                        // Rows are removed and disposed before init recreates the builder,
                        // dictionary, menu and default rows.
                        Control[] rows = new Control[this.flowLayoutPanelFilters.Controls.Count];
                        // The rows are copied out first because Clear drops them from the
                        // collection, and the references are still needed to dispose them.
                        this.flowLayoutPanelFilters.Controls.CopyTo(rows, 0);
                        this.flowLayoutPanelFilters.Controls.Clear();
                        foreach (Control row in rows)
                        {
                            row.Dispose();
                        }
                    }
                }

                // Runs even when the panel held no rows, so each reset rereads the XML and
                // replaces the builder and the dictionary with new instances.
                init();
            }
            catch (System.Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, strMethodName, exp);
            }
            finally
            {
                strMethodName = null;
            }
        }

        /// <summary>
        /// to initialise default UI, called from constructor
        /// </summary>
        private void init()
        {
            // A single try wraps every step, so a failure part way leaves the later steps undone,
            // for example a missing menu or missing default rows.
            string strMethodName = "init";
            try
            {
                // A new builder is created, so filters held by an earlier builder are no longer
                // reachable through this control.
                m_objQueryBuilder = new QueryBuilderClass();
                m_FilterCriteriaMainDictionary = new Dictionary<MessagingItemType, Dictionary<string, FilterCriteria>>();

                // Mail criteria come from "Index" elements. If the XML cannot be read,
                // CreateFilterCriteriaDictionary returns null, null is stored as the value, and
                // later loops over the values throw and log.
                m_FilterCriteriaMainDictionary.Add(MessagingItemType.MAIL, CreateFilterCriteriaDictionary("Index", MessagingItemType.MAIL));

                // Contact criteria are loaded, and the CONTACT submenu is shown, only when
                // contacts are switched on; otherwise the dictionary holds the MAIL key alone.
                if (MessageClass.ShowContacts)
                {
                    CONTACT.Visible = true;
                    m_FilterCriteriaMainDictionary.Add(MessagingItemType.CONTACTITEM, CreateFilterCriteriaDictionary("ContactField", MessagingItemType.CONTACTITEM));
                }
                else
                {
                    CONTACT.Visible = false;
                }
                // The builder gets the same dictionary instance, so both objects see the same
                // criterion objects.
                m_objQueryBuilder.m_FilterCriteriaMainDictionary = this.m_FilterCriteriaMainDictionary;

                // The menu must be filled before the default rows are added, because adding a row
                // removes its criterion from the menu; in the reverse order the removals would
                // find nothing and shown criteria would stay listed.
                AddAllMenuItemInToolStrip();
                AddDefaultFilterControls(this.m_FilterCriteriaMainDictionary);
            }
            catch (System.Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, strMethodName, exp);
            }
            finally
            {
                strMethodName = null;
            }
        }

        /// <summary>
        /// to initialise UI with query saved earlier, called from constructor
        /// </summary>
        private void initSavedUI(QueryBuilderClass p_objQueryBuilder)
        {
            // Errors from this method are logged under the name "init".
            string strMethodName = "init";
            try
            {
                if (MessageClass.ShowContacts)
                {
                    CONTACT.Visible = true;
                }
                else
                {
                    CONTACT.Visible = false;
                }
                m_objQueryBuilder = p_objQueryBuilder;
                // The criteria come from the saved builder, not from the XML file, so a saved
                // query shows the criteria it was saved with.
                this.m_FilterCriteriaMainDictionary = this.m_objQueryBuilder.m_FilterCriteriaMainDictionary;

                // Same order as in init: the menu gets every criterion first, then each loaded row
                // removes its own entry.
                AddAllMenuItemInToolStrip();

                // Rows are rebuilt only from the builder's saved filters; no default rows are
                // added on this path.
                this.LoadFilterControls(this.m_objQueryBuilder.m_filtersFromUI);
            }
            catch (System.Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, strMethodName, exp);
            }
            finally
            {
                strMethodName = null;
            }
        }

        #endregion reset & init form

        #region Language Specific Content

        /// <summary>
        /// Reapplies localized text to the Add Criteria button, the menu tree and the controls of
        /// the rows that already exist, so it can run again after the language changes.
        /// </summary>
        internal void initLocalizationStrings()
        {
            string strMethodName = "initLocalizationStrings";
            try
            {
                 this.BtnAddCriteria.Text = ResourceFetcher.GetString("COMMON_ACTION_ADDCRITERIA");

                // Walks the whole menu tree: MAIL and CONTACT, and the criterion items below them.
                set_ToolStripMenuItemText(BtnAddCriteria.DropDownItems);
                List<string> tempConjunctionList = new List<string>();
                string _key = null;
                try
                {
                    // Builds the localized conjunction names in the order of m_ConjunctionList. A
                    // name whose lookup throws is skipped, which shifts the indices of the names
                    // after it.
                    foreach (String _conjName in m_ConjunctionList)
                    {
                        _key = string.Empty;

                        try
                        {
                            _key = "SEARCHUSERCONTROL_CONJUNCTION_" + _conjName.ToUpper();

                            _key = ResourceFetcher.GetStringValue(_key);

                            tempConjunctionList.Add(_key);
                        }
                        catch (System.Exception)
                        {
                        }
                        finally
                        {
                            _key = null;
                        }
                    }
                }
                catch (System.Exception)
                {
                }
                PictureBox picture;
                MessagingItemType currentItemType;
                ComboBox _cmb;
                int _tempIndex;

                // Row panels are FlowLayoutPanels, which derive from Panel, so the type test
                // matches them; each row and each control is wrapped in its own try so one failure
                // does not stop the rest.
                foreach (Control panel in flowLayoutPanelFilters.Controls)
                {
                    try
                    {
                        if (panel is Panel)
                        {
                            Panel objpanel = panel as Panel;

                            foreach (Control control in objpanel.Controls)
                            {
                                try
                                {
                                    if (control is PictureBox)
                                    {
                                        picture = control as PictureBox;
                                        // The picture's Tag holds the item type stored by
                                        // addFilterCriteriaImage; a Tag that cannot be cast
                                        // throws, and only this control is skipped.
                                        currentItemType = (MessagingItemType)picture.Tag;

                                        switch (currentItemType)
                                        {
                                            case MessagingItemType.MAIL:
                                                toolTip.SetToolTip(picture, ResourceFetcher.GetString("SEARCHUSERCONTROL_CRITERIA_MAIL"));
                                                break;
                                            case MessagingItemType.CONTACTITEM:
                                                toolTip.SetToolTip(picture, ResourceFetcher.GetString("SEARCHUSERCONTROL_CRITERIA_CONTACT"));
                                                break;
                                        }
                                    }
                                    // A label's Name is its criterion name, so for Importance the
                                    // key is SEARCHUSERCONTROL_CRITERIA_IMPORTANCE. Unlike
                                    // addFilterNameLable, the text set here is not shortened to
                                    // fit.
                                    if ((control is Label))
                                    {
                                        _key = "SEARCHUSERCONTROL_CRITERIA_" + control.Name.ToUpper();
                                        _key = ResourceFetcher.GetStringValue(_key);

                                        // An empty lookup result leaves the current label text as
                                        // it is.
                                        if (_key !="")
                                        {
                                            control.Text = _key;
                                            if (MessageClass.m_objToolTip != null)
                                            {
                                                MessageClass.m_objToolTip.SetToolTip(control, _key);
                                            }
                                        }
                                        else
                                        {
                                            control.Text = control.Text;
                                        }
                                    }
                                    else if ((control is ComboBox))
                                    {
                                        _cmb = (ComboBox)control;

                                        if (control.Name != null)
                                        {
                                            // Rebinding DataSource resets the selection, so the
                                            // index is saved and restored; it stays valid because
                                            // the localized list keeps the NONE, OR, AND order.
                                            if (_cmb.Name.ToLower() == ControlNames.Conjunction.ToString().ToLower())
                                            {
                                                _tempIndex = _cmb.SelectedIndex;
                                                _cmb.DataSource = tempConjunctionList;
                                                _cmb.SelectedIndex = _tempIndex;
                                            }
                                            else
                                            {
                                                // Every other combo, which means the Importance and
                                                // HasAttachment field combos, gets its item display
                                                // names relocalized.
                                                this.ChangeLanguageOfComboBoxItems(ref _cmb);
                                            }
                                        }
                                    }
                                    else if (control is Button && control.Name.StartsWith(ControlNames.CrossBtn.ToString()))
                                    {
                                        if (MessageClass.m_objToolTip != null)
                                        {
                                            MessageClass.m_objToolTip.SetToolTip(control, ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLTIP_DELETEFILTER"));
                                        }
                                    }
                                }
                                catch (System.Exception)
                                {
                                }
                            }
                        }
                    }
                    catch (System.Exception)
                    {
                    }
                }
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, strMethodName, exp);
            }
            finally
            {
                strMethodName = null;
            }
        }

        /// <summary>
        /// to change language contents of combo box item `inside` a combo box
        /// </summary>
        /// <param name="comboBox"></param>  
        private void ChangeLanguageOfComboBoxItems(ref ComboBox comboBox)
        {
            // Each item keeps its ItemName and gets only a new display name. GetBooleanString
            // relies on ItemName, so the query value stays the same in every language.
            string strMethodName = "ChangeLanguageOfComboBoxItems";

            try
            {
                if (comboBox.Items.Count > 0)
                {
                    for (int x = 0; x < comboBox.Items.Count; x++)
                    {
                        ComboBoxItem _comboBoxItem = (ComboBoxItem)comboBox.Items[x];
                        String _itemName = _comboBoxItem.ItemName;

                        // For ItemName "High" the key is SEARCHUSERCONTROL_COMBOBOX_ITEMNAME_HIGH,
                        // the same key GetComboBoxItemNameAndDisplayNameForField uses when it
                        // first creates the item.
                        String _ComboBoxItem_DisplayName = ResourceFetcher.GetStringValue("SEARCHUSERCONTROL_COMBOBOX_ITEMNAME_" + _itemName.ToUpper());
                        _comboBoxItem = new ComboBoxItem(_ComboBoxItem_DisplayName, _itemName);

                        // Replacing the item in place keeps the item count and order, and so keeps
                        // index-based selection meaning the same item.
                        comboBox.Items[x] = _comboBoxItem;
                    }
                }
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, strMethodName, exp);
            }
            finally
            {
                strMethodName = null;
            }
        }

        /// <summary>
        /// Changes tool strip item language and tooltip
        /// </summary>
        /// <param name="p_toolStripItems"></param>
        private void set_ToolStripMenuItemText(ToolStripItemCollection p_toolStripItems)
        {
            // Recursive: each menu item's text is looked up by its Name, then its own submenu is
            // processed the same way.
            string strMethodName = "set_ToolStripMenuItemText";

            try
            {
                if (p_toolStripItems == null)
                {
                    return;
                }
                // The loop casts every entry to ToolStripMenuItem; an entry of another type
                // throws, and the outer catch ends the walk of that collection.
                foreach (ToolStripMenuItem _tool in p_toolStripItems)
                {
                    try
                    {
                        // For the MAIL item the key is SEARCHUSERCONTROL_CRITERIA_MAIL; criterion
                        // items use their criterion name the same way. A failed lookup is logged
                        // and the walk carries on.
                        _tool.Text = ResourceFetcher.GetStringValue("SEARCHUSERCONTROL_CRITERIA_" + _tool.Name.ToUpper());
                    }
                    catch (Exception exp)
                    {
                        SearchUserControl.LogError(CLASS_NAME, strMethodName, exp);
                        // continue   
                    }

                    if (_tool.DropDownItems != null && 0 < _tool.DropDownItems.Count)
                    {
                        // Only items that have children are recursed into, so the recursion stops
                        // at the criterion items.
                        set_ToolStripMenuItemText(_tool.DropDownItems);
                    }
                }
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, strMethodName, exp);
            }
            finally
            {
                strMethodName = null;
            }
        }

        #endregion Language Specific Content

        #region creates filter dictionary from xml FieldMenu

        /// <summary>
        /// Returns null when the file is missing, when decryption gives empty text, when the tag
        /// name is empty, when no element matches, or on any other failure before the dictionary is
        /// created.
        /// </summary>
        private Dictionary<string, FilterCriteria> CreateFilterCriteriaDictionary(string p_TagName, MessagingItemType p_ItemType)
        {
            string strMethodName = "CreateFilterCriteriaDictionary";

            Dictionary<string, FilterCriteria> _FilterCriteriaDictionary = null;

            XmlDocument _XmlDoc = null;
            XmlNodeList _nodes = null;
            
            FileProtection fileProtection = null;
            string strXmlData = null;
            string strXmlPath = null;

            try
            {
                strXmlPath = MessageClass.m_FiltersXMLFileName;

                // This exception is caught by the method's own catch below, so callers receive
                // null, not an exception.
                if (!File.Exists(strXmlPath))
                {
                    throw new Exception("Indexing fields xml file could not be found at locaiton '" + strXmlPath + "'");
                }

                fileProtection = new FileProtection();
                // The file holds encrypted XML; the decrypted text is parsed from memory.
                strXmlData = fileProtection.DecryptXMLFile(strXmlPath);

                // Empty decrypted text or an empty tag name yields null without any log entry.
                if (!string.IsNullOrEmpty(strXmlData) && !string.IsNullOrEmpty(p_TagName))
                {
                    _XmlDoc = new XmlDocument();
                    _XmlDoc.LoadXml(strXmlData);

                    // Matches every element with this name anywhere in the document, at any depth.
                    _nodes = _XmlDoc.GetElementsByTagName(p_TagName);

                    if (_nodes == null || _nodes.Count == 0)
                    {
                        throw new Exception("Unable to find tag '" + p_TagName + "' in xml file.");
                    }

                    _FilterCriteriaDictionary = new Dictionary<string, FilterCriteria>();

                    FilterCriteria _FilterCriteriaToAdd;

                    foreach (XmlNode childrenNode in _nodes)
                    {
                        _FilterCriteriaToAdd = null;
                        
                        try
                        {
                            // An element lacking any one of Name, Display_name or Type is skipped
                            // without a log entry.
                            if ((childrenNode != null) && (childrenNode.Attributes["Name"] != null && childrenNode.Attributes["Name"].Value != null
                                && (childrenNode.Attributes["Display_name"] != null && childrenNode.Attributes["Display_name"].Value != null)
                                && (childrenNode.Attributes["Type"] != null && childrenNode.Attributes["Type"].Value != null)))
                            {
                                _FilterCriteriaToAdd = new FilterCriteria();
                                _FilterCriteriaToAdd.Name = childrenNode.Attributes["Name"].Value;
                                _FilterCriteriaToAdd.Display_name = childrenNode.Attributes["Display_name"].Value;
                                _FilterCriteriaToAdd.FieldType = childrenNode.Attributes["Type"].Value;
                                // Each criterion starts out marked as not added to the menu.
                                _FilterCriteriaToAdd.isAddedInToolStrip = false;

                                // The item type recorded here later decides which submenu the
                                // criterion goes under and which picture its row shows.
                                _FilterCriteriaToAdd.ItemType = p_ItemType;

                                // If two elements share a Name, the first one is kept and each
                                // later one is logged as a duplicate.
                                if (!_FilterCriteriaDictionary.ContainsKey(_FilterCriteriaToAdd.Name))
                                {
                                    _FilterCriteriaDictionary.Add(_FilterCriteriaToAdd.Name, _FilterCriteriaToAdd);
                                }
                                else
                                {
                                    SearchUserControl.LogError(CLASS_NAME, strMethodName, new Exception("Duplicate Filter Criteria encounterd, criteria name: " + _FilterCriteriaToAdd.Name));
                                }
                            }
                        }
                        catch (System.Exception exp)
                        {
                            // An error on a single element is logged and the loop moves on to the
                            // next element.
                            SearchUserControl.LogError(CLASS_NAME, strMethodName + ", iterating FilterCriteria from XML", exp);
                        }

                        finally
                        {
                            _FilterCriteriaToAdd = null;
                        }
                    }

                }
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, strMethodName, exp);
            }
            finally
            {
                _XmlDoc = null;
                _nodes = null;
                fileProtection = null;
                strXmlData = null;
                strXmlPath = null;
            }

            return _FilterCriteriaDictionary;
        }

        #endregion creates filter dictionary from xml FieldMenu

        #region AddFilters_Functionality

        /// <summary>
        /// Walks every row and adds one filter per row to the shared builder, then returns that
        /// builder. Called off the UI thread, it queues itself onto the UI thread and returns null
        /// at once; the queued run still resets and fills the shared builder later, but its result
        /// is discarded.
        /// </summary>
        internal QueryBuilderClass StartQueryBuilding()
        {
            // Appended to the pickers' short date text so a date range covers whole days, from the
            // first second of the start day to the last second of the end day.
            String startDateTimeFormat = "12:00:00 AM";
            String endDateTimeFormat = "11:59:59 PM";

            try
            {
                if (tableLayoutPanel1.InvokeRequired)
                {                    
                    this.BeginInvoke(new delegate_GetFiltersFromUI(StartQueryBuilding));
                    return null;
                }
                // Reset is called on the shared builder before any row is read.
                m_objQueryBuilder.Reset();

                // Each row panel's Name is its criterion name, which the builder uses to classify
                // and store the filter.
                foreach (Control FilterPanel in flowLayoutPanelFilters.Controls)//Processed filter panel flow
                {
                    try
                    {
                        // A row without a picture is treated as a mail row.
                        MessagingItemType _ItemType = MessagingItemType.MAIL;

                        if (FilterPanel.Controls.ContainsKey(ControlNames.ItemTypeImage.ToString()))
                        {
                            _ItemType = (MessagingItemType)FilterPanel.Controls[ControlNames.ItemTypeImage.ToString()].Tag;
                        }

                        // The builder decides whether a row is a date, boolean or text filter from
                        // its criterion name and item type.
                        if (m_objQueryBuilder.isDateFilter(FilterPanel.Name, _ItemType))
                        {
                            String sDate = null;
                            String eDate = null;
                            String Conjuntion = null;

                            if (FilterPanel.Controls.ContainsKey(ControlNames.StartDate.ToString()))
                            {
                                DateTime startDate;

                                startDate = ((DateTimePicker)FilterPanel.Controls[ControlNames.StartDate.ToString()]).Value;
                                // ToShortDateString uses the current culture's format, so the text
                                // sent to the builder follows that culture.
                                sDate = Convert.ToString(startDate.ToShortDateString());
                                sDate = sDate + " " + startDateTimeFormat;
                            }

                            if (FilterPanel.Controls.ContainsKey(ControlNames.EndDate.ToString()))
                            {
                                DateTime endDate;

                                endDate = ((DateTimePicker)FilterPanel.Controls[ControlNames.EndDate.ToString()]).Value;
                                eDate = Convert.ToString(endDate.ToShortDateString());
                                eDate = eDate + " " + endDateTimeFormat;
                            }

                            if (FilterPanel.Controls.ContainsKey(ControlNames.Conjunction.ToString()))
                            {
                                try 
                                {
                                    // The conjunction is sent as its index text: "0" NONE, "1" OR,
                                    // "2" AND. If reading it fails, "0" is used.
                                    Conjuntion = Convert.ToString(((ComboBox)FilterPanel.Controls[ControlNames.Conjunction.ToString()]).SelectedIndex);
                                }
                                catch(Exception exp)
                                {
                                     SearchUserControl.LogError(CLASS_NAME, "StartQueryBuildingERROR while fetching conjunction", exp);
                                     Conjuntion = "0";
                                }
                            }

                            // Added even when a picker is absent; the missing date is then passed
                            // as null.
                            m_objQueryBuilder.AddDateFilterToFiltersList(FilterPanel.Name, sDate, eDate, Conjuntion, _ItemType);
                        }
                        else if (m_objQueryBuilder.isBooleanFilter(FilterPanel.Name, _ItemType))
                        {
                            String SearchString = null, Conjuntion = null;

                            if (FilterPanel.Controls.ContainsKey(ControlNames.SearchWord.ToString()))
                            {
                                 // Reads a True/False combo named SearchWord, if one exists, and
                                 // maps its text to "true" or "false" by comparing with
                                 // bool.TrueString.
                                 SearchString = ((ComboBox)FilterPanel.Controls[ControlNames.SearchWord.ToString()]).Text;
                                 SearchString = Convert.ToString(SearchString.Equals(bool.TrueString) ? "true" : "false");
                            }

                            if (FilterPanel.Controls.ContainsKey(ControlNames.Conjunction.ToString()))
                            {
                                Conjuntion = Convert.ToString(((ComboBox)FilterPanel.Controls[ControlNames.Conjunction.ToString()]).SelectedIndex);
                            }
                            // When the row has a field combo, its translated value replaces the
                            // SearchWord value. A boolean row with no "comboBox_" + name combo
                            // makes the cast or SelectedItem throw, and that row is logged and
                            // left out.
                            if (!String.IsNullOrEmpty(FilterPanel.Name) && FilterPanel.Name.ToLower()!=ControlNames.Conjunction.ToString().ToLower())
                            {
                                ComboBox _cmb = (ComboBox)FilterPanel.Controls[m_NamingConvention_ComboBox + FilterPanel.Name];
                                ComboBoxItem _item = (ComboBoxItem)_cmb.SelectedItem;
                                SearchString = GetBooleanString(_item, _cmb.Name);
                            }

                            // An empty value adds no filter for the row.
                            if (!string.IsNullOrEmpty(SearchString))
                            {
                                m_objQueryBuilder.AddTextFilterToFiltersList(FilterPanel.Name, SearchString, null, Conjuntion, _ItemType, FilterType.None);
                            }
                        }
                        else
                        {
                            String SearchString = null, Conjuntion = null;

                            if (FilterPanel.Controls.ContainsKey(ControlNames.SearchWord.ToString()))
                            {
                                SearchString = ((TextBox)FilterPanel.Controls[ControlNames.SearchWord.ToString()]).Text;
                                // The search text is trimmed, so a row holding only spaces yields
                                // an empty string and adds no filter.
                                SearchString = SearchString.Trim();
                            }
                            if (FilterPanel.Controls.ContainsKey(ControlNames.Conjunction.ToString()))
                            {
                                Conjuntion = Convert.ToString(((ComboBox)FilterPanel.Controls[ControlNames.Conjunction.ToString()]).SelectedIndex);
                            }

                            // The host's validator decides; an invalid string is dropped and no
                            // filter is added for the row.
                            bool isInValidString = this.IsInValidStringEvent(SearchString);

                            if (isInValidString)
                            {
                                SearchString = null;
                            }

                            if (!string.IsNullOrEmpty(SearchString))
                            {
                                m_objQueryBuilder.AddTextFilterToFiltersList(
                                    FilterPanel.Name, SearchString, null,
                                    Conjuntion, _ItemType, FilterType.None
                                );
                            }
                        }
                    }
                    catch (Exception exp)
                    {
                        // A failing row is logged and the remaining rows are still processed.
                        SearchUserControl.LogError(CLASS_NAME, "StartQueryBuilding", exp);
                    }
                }
            }

            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "StartQueryBuilding", exp);
            }

            // Returns the same builder instance on every call from the UI thread, including after
            // errors, holding whatever filters were added.
            return m_objQueryBuilder;
        }

        /// <summary>
        /// to get `true` or `false` from combo box selected/ typed string
        /// works for `hasattachment` and `importance` fields
        /// </summary>
        private String GetBooleanString(ComboBoxItem comboBoxItem, string ComboBoxName)
        {
            // Translates a field combo's ItemName into the value sent to the builder; any name not
            // matched below is returned unchanged.
            String strMethodName = "GetBooleanString";
            // A null item throws here, outside the try, so the exception reaches the caller;
            // StartQueryBuilding then logs and skips that row.
            String _searchString = comboBoxItem.ItemName;
            try
            {                          
                // HasAttachment items are "No" and "Yes": "No" becomes "NoAttachment", while "Yes"
                // matches none of the branches and is returned as "Yes". The "true" and "false"
                // branches cover other item names.
                if (ComboBoxName.ToLower() == ("comboBox_" + m_PropertyName_HasAttachment).ToLower())
                {
                    if (comboBoxItem.ItemName.ToLower() == "true") //corresponds to 'yes'
                    {
                        _searchString = "Yes";
                    }
                    else if (comboBoxItem.ItemName.ToLower() == "false") // corresponds to 'no'
                    {
                        _searchString = "NoAttachment";
                    }
                    else if (comboBoxItem.ItemName.ToLower() == "no") // corresponds to 'no' for Contact HasAttachments field 
                    {
                        _searchString = "NoAttachment";
                    }
                }
                else if (ComboBoxName.ToLower() == ("comboBox_" + m_PropertyName_Importance).ToLower())
                {
                    // Importance maps Low to "0", Normal to "1" and High to "2"; the comparison
                    // ignores case.
                    if (comboBoxItem.ItemName.ToLower() == "normal") //corresponds to 'normal'
                    {
                        _searchString = "1";
                    }
                    else if (comboBoxItem.ItemName.ToLower() == "high") // corresponds to 'high'
                    {
                        _searchString = "2";
                    }
                    else if (comboBoxItem.ItemName.ToLower() == "low") // corresponds to 'low'
                    {
                        _searchString = "0";
                    }
                }
            }
            catch (System.Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, strMethodName, exp);
            }
            return _searchString;
        }

        /// <summary>
        /// clears `inside` container called flowLayout Panel
        /// </summary>
        internal void ClearFlowLayoutPanelFilters()
        {
            // Resets the values of every existing row without removing rows or changing the menu.
            try
            {
                foreach (Control FilterPanel in flowLayoutPanelFilters.Controls)//Processed filter panel flow
                {
                    MessagingItemType _ItemType = MessagingItemType.MAIL;
                    try
                    {
                        if (FilterPanel.Controls.ContainsKey(ControlNames.ItemTypeImage.ToString()))
                        {
                            _ItemType = (MessagingItemType)FilterPanel.Controls[ControlNames.ItemTypeImage.ToString()].Tag;
                        }
                        if (m_objQueryBuilder.isDateFilter(FilterPanel.Name, _ItemType))
                        {
                            if (FilterPanel.Controls.ContainsKey(ControlNames.StartDate.ToString()))
                            {
                                ((DateTimePicker)FilterPanel.Controls[ControlNames.StartDate.ToString()]).Value = DateTime.Today.AddMonths(-1);
                            }
                            if (FilterPanel.Controls.ContainsKey(ControlNames.EndDate.ToString()))
                            {
                                ((DateTimePicker)FilterPanel.Controls[ControlNames.EndDate.ToString()]).Value = DateTime.Now;
                            }
                        }
                        else if (m_objQueryBuilder.isBooleanFilter(FilterPanel.Name, _ItemType))
                        {
                            // A field combo goes back to its first item, Low or No, while new rows
                            // start with the second item selected.
                            FilterPanel.Controls[m_NamingConvention_ComboBox + FilterPanel.Name].Text = ((ComboBox)FilterPanel.Controls[m_NamingConvention_ComboBox + FilterPanel.Name]).Items[0].ToString();
                            ((ComboBox)FilterPanel.Controls[m_NamingConvention_ComboBox + FilterPanel.Name]).SelectedIndex = 0;
                            ((ComboBox)FilterPanel.Controls[ControlNames.Conjunction.ToString()]).SelectedIndex = 0;
                        }
                        else if (FilterPanel.Controls.ContainsKey(ControlNames.SearchWord.ToString()))
                        {
                            // Clearing the text raises TextChanged, which disables the conjunction
                            // and resets it to NONE.
                            FilterPanel.Controls[ControlNames.SearchWord.ToString()].Text = string.Empty;
                        }
                        ((ComboBox)FilterPanel.Controls[ControlNames.Conjunction.ToString()]).SelectedIndex = 0;
                    }
                    catch (Exception exp)
                    {
                        SearchUserControl.LogError(CLASS_NAME, "ClearFlowLayoutPanelFilters", exp);
                    }
                }
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "ClearFlowLayoutPanelFilters", exp);
            }
        }

        #endregion AddFilters_Functionality

        #region dynamically adding filter forms to ui and related off shoot function

        /// <summary>
        /// Add all filters to Tool strip drop down
        /// After Excluding filters loaded at load time
        /// </summary>
        private void AddAllMenuItemInToolStrip()
        {
            // Empties the MAIL and CONTACT submenus, then adds one item for each criterion under
            // the submenu of its item type; rows added afterwards remove their own entries.
            try
            {
                toolStripAddCriteria.BackColor = MessageClass.m_formBackColor;

                // Clearing first keeps repeated init or reset calls from adding duplicate items.
                foreach (ToolStripItem sitem in BtnAddCriteria.DropDownItems)
                {
                    if (sitem is ToolStripMenuItem)
                    {
                        (sitem as ToolStripMenuItem).DropDownItems.Clear();
                    }
                }
                foreach (Dictionary<String, FilterCriteria> item in m_FilterCriteriaMainDictionary.Values)
                {
                    foreach (FilterCriteria criteria in item.Values )
                    {
                        ToolStripMenuItem _subMenu = null;
                        try
                        {
                            // A criterion of any item type other than MAIL or CONTACT gets a null
                            // submenu; adding to it throws, and the exception is logged inside
                            // AddMenuItemInToolStrip.
                            _subMenu = Get_SubCriteriaToolStripBtn (criteria);
                            AddMenuItemInToolStrip(_subMenu, criteria.Name, criteria.Display_name);
                        }
                        catch (Exception exp)
                        {
                            SearchUserControl.LogError(CLASS_NAME, "AddAllMenuItemInToolStrip", exp);
                            // continue
                        }
                        finally
                        {
                            _subMenu = null;
                        }
                    }
                }
            }
            catch (System.Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "AddAllMenuItemInToolStrip", exp);
            }
        }

        /// <summary>
        /// Returns ToolStripMenuItem for Mail or Contact type category
        /// </summary>
        /// <param name="p_criteria"></param>
        /// <returns></returns>
        private ToolStripMenuItem Get_SubCriteriaToolStripBtn(FilterCriteria p_criteria)
        {
            // Depends on the designer order of BtnAddCriteria's items: index 0 is MAIL and index 1
            // is CONTACT. Reordering them sends criteria to the wrong submenu.
            ToolStripMenuItem toret = null;
            try
            {
                switch (p_criteria.ItemType)
                {
                    case MessagingItemType.MAIL:
                        toret = BtnAddCriteria.DropDownItems[0] as ToolStripMenuItem;
                        break;
                    case MessagingItemType.CONTACTITEM:
                        toret = BtnAddCriteria.DropDownItems[1] as ToolStripMenuItem;
                        break;
                    default:
                        toret = null;
                        break;
                }
            }
            catch (System.Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "Get_SubCriteriaToolStripBtn", exp);
            }
            finally
            {
                p_criteria = null;
            }
            return toret;
        }

        /// <summary>
        /// Offers default rows from each item type's dictionary in turn; a failing list, such as a
        /// null one, is logged and the next list is tried.
        /// </summary>
        private void AddDefaultFilterControls(Dictionary<MessagingItemType, Dictionary<String, FilterCriteria>> p_FilterCriteriaMainDictionary)
        {
            foreach (Dictionary<String, FilterCriteria> list in p_FilterCriteriaMainDictionary.Values)
            {
                try
                {
                    AddDefaultFilterControls(list);
                }
                catch (Exception exp)
                {
                    SearchUserControl.LogError(CLASS_NAME, "AddDefaultFilterControls", exp);
                    //continue
                }
            }
        }

        /// <summary>
        /// clears inside flowLayout panel on first load and adds default search controls
        /// </summary>
        /// <param name="p_FilterCriteriaArrayList">filters to add</param>
        private void AddDefaultFilterControls(Dictionary<String, FilterCriteria> p_unSelectedFilterDictionary)
        {
            // Iterates over a copy of the item type's criteria. Adding stops once the panel's
            // total row count reaches m_int_defaultFilters.
            Dictionary<String, FilterCriteria> _criteria = new Dictionary<String, FilterCriteria>(p_unSelectedFilterDictionary);
            // The count starts from rows already present. With the cap at 4 and 6 mail criteria,
            // mail adds 4 rows and contacts add none; with 2 mail criteria, contacts add 2.
            int _NoOfDefaultFilters = flowLayoutPanelFilters.Controls.Count;

            foreach (FilterCriteria item in _criteria.Values)
            {
                try
                {
                    if (_NoOfDefaultFilters < m_int_defaultFilters)
                    {
                        addFilterControlsToPanel(item, null);
                    }
                    // The counter moves on even for skipped criteria and for rows whose creation
                    // failed inside addFilterControlsToPanel.
                    _NoOfDefaultFilters++;
                }
                catch (Exception exp)
                {
                    SearchUserControl.LogError(CLASS_NAME, "AddDefaultFilterControls", exp);
                    //continue
                }
            }
        }

        /// <summary>
        /// load filters for saved query to ui
        /// </summary>
        /// <param name="p_FilterCriteriaArrayList">filters to add</param>
        internal void LoadFilterControls(Dictionary<MessagingItemType, Dictionary<FilterType, ArrayList>> p_filtersToLoad)
        {
            // Rebuilds rows from a saved builder's filters, grouped by item type; each item type
            // is loaded on its own so one failure does not stop the others.
            try
            {
                if (p_filtersToLoad == null || p_filtersToLoad.Values == null)
                {
                    return;
                }

                foreach (KeyValuePair<MessagingItemType, Dictionary<FilterType, ArrayList>> item in p_filtersToLoad)
                {
                    try
                    {
                        LoadFilterControls(item.Key, item.Value);
                    }
                    catch (Exception exp)
                    {
                        SearchUserControl.LogError(CLASS_NAME, "LoadFilterControls, foreach: p_filtersToLoad.Values ", exp);
                        //continue
                    }

                }
            }
            catch (System.Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "LoadFilterControls", exp);
            }
        }

        /// <summary>
        /// load filters for saved query to ui
        /// </summary>
        /// <param name="p_FilterCriteriaArrayList">filters to add</param>
        private void LoadFilterControls(MessagingItemType p_itemType, Dictionary<FilterType, ArrayList> p_filterDictionaryToLoad)
        {
            try
            {
                // Only the FilterType.None list is read, the same filter type StartQueryBuilding
                // uses when it adds filters.
                if (p_filterDictionaryToLoad != null && p_filterDictionaryToLoad.ContainsKey(FilterType.None) && p_filterDictionaryToLoad[FilterType.None] != null)
                {
                    foreach (Object item in p_filterDictionaryToLoad[FilterType.None])
                    {
                        try
                        {
                            // Entries that are not ISearch.Filter objects are ignored.
                            if (item != null && item is PrinoVex.ISearch.ISearch.Filter)
                            {
                                ISearch.Filter ifilter = item as ISearch.Filter;
                                FilterCriteria _criteria = null;
                                
                                try
                                {
                                    // Operand1 holds the criterion name; a filter whose criterion
                                    // is not in the current dictionary is skipped without a log
                                    // entry.
                                    if (m_FilterCriteriaMainDictionary.ContainsKey(p_itemType)
                                    && m_FilterCriteriaMainDictionary[p_itemType].ContainsKey(ifilter.Operand1))
                                    {
                                        _criteria = m_FilterCriteriaMainDictionary[p_itemType][ifilter.Operand1];
                                    }

                                    if (_criteria != null)
                                    {
                                        // Operand2 and Operand3 carry the saved values: a start
                                        // and end date for date rows, the search text for text
                                        // rows.
                                        addFilterControlsToPanel(_criteria, ifilter);
                                    }
                                }
                                finally
                                {
                                    ifilter = null;
                                    _criteria = null;
                                }
                            }
                        }
                        catch (Exception exp)
                        {
                            SearchUserControl.LogError(CLASS_NAME, "LoadFilterControls,  foreach: p_filterDictionaryToLoad[FilterType.None] ", exp);
                            //continue
                        }
                    }
                }
            }
            catch (System.Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "LoadFilterControls", exp);
            }
        }

       

        /// <summary>
        /// Adds a visible item.
        /// </summary>
        private void AddMenuItemInToolStrip(ToolStripMenuItem p_dropDownButton, String p_Name, string p_Display_name)
        {
            try
            {
                AddMenuItemInToolStrip(p_dropDownButton, p_Name, p_Display_name, false);
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "AddMenuItemInToolStrip", exp);
            }
        }

        /// <summary>
        /// The item's Name is the criterion name, which the click handler later passes to
        /// addFilterControlsToPanel to find the criterion.
        /// </summary>
        private void AddMenuItemInToolStrip(ToolStripMenuItem p_dropDownButton, String p_Name, string p_Display_name, bool p_isHidden)
        {
            string Key = "";
            string LocalString = "";
            ToolStripItem _item = null;

            try
            {               
                _item = new ToolStripMenuItem();
                _item.Name = p_Name;

                Key = "SEARCHUSERCONTROL_CRITERIA_" + p_Name.ToUpper();
                // The item text comes only from resources keyed by the criterion name. When the
                // lookup returns an empty string, the new item keeps its empty default text.
                LocalString = ResourceFetcher.GetStringValue(Key);

                if (LocalString != "")
                {
                    _item.Text = LocalString;
                }
                else
                {
                    _item.Text = _item.Text;
                }

                _item.Visible = !p_isHidden;

                // A null submenu throws here; the exception is caught and logged below.
                p_dropDownButton.DropDownItems.Add(_item);
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "AddMenuItemInToolStrip", exp);
            }
        }

        /// <summary>
        /// Add Filter Controls for a criteria
        /// </summary>
        private void addFilterControlsToPanel(String p_name)
        {
            // Adds a row for the first dictionary, in enumeration order, that holds the name; a
            // name found in no dictionary does nothing.
            try
            {
                foreach (Dictionary<String, FilterCriteria> dict in m_FilterCriteriaMainDictionary.Values)
                {
                    FilterCriteria _criteria;
                    if (dict.TryGetValue(p_name, out _criteria))
                    {
                        addFilterControlsToPanel(_criteria, null);
                        break;
                    }
                }
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "addFilterControlsToPanel", exp);
            }
        }

        /// <summary>
        /// add filter control fields for loading saved queries
        /// </summary>
        private void addFilterControlsToPanel(FilterCriteria p_criteria, PrinoVex.ISearch.ISearch.Filter p_iSearchFilter)
        {
            // The widths of the parts this row does not use stay 0 and add nothing to the row
            // width computed below.
            int FilterControlsTotalWidth = 0,
                BooleanFilterWidth = 0,
                StringFilterWidth = 0,
                ConjunctionWidth = 0;
            try
            {
                Boolean enableConjunction;
                // The row panel's Name is the criterion name; StartQueryBuilding,
                // ClearFlowLayoutPanelFilters and crossBtn_Click all look the criterion up through
                // it.
                FlowLayoutPanel objFlowLayout = new FlowLayoutPanel();
                objFlowLayout.Name = p_criteria.Name;
                objFlowLayout.AutoSize = false;
                objFlowLayout.AutoScroll = false;
                objFlowLayout.WrapContents = false;
                objFlowLayout.Anchor = AnchorStyles.Left;
                // The handler is attached before any child is added, so every child gets its
                // click, key and text handlers as it is added.
                objFlowLayout.ControlAdded += new ControlEventHandler(flowLayoutPanel_ControlAdded);

                // Children are added left to right: picture, label, value editor, conjunction,
                // remove button.
                addFilterCriteriaImage(p_criteria.Name , p_criteria.ItemType, ref objFlowLayout);
                addFilterNameLable(p_criteria.Name, ref objFlowLayout);

                // Date rows get two pickers, filled from the saved filter when one is given, and a
                // disabled conjunction.
                if (m_objQueryBuilder.isDateFilter(p_criteria))
                {
                    FilterControlsTotalWidth = m_DateTimePicker_FilterControlWidth;

                    if (p_iSearchFilter != null)
                    {
                        addDateFilterControls(ref objFlowLayout, p_iSearchFilter.Operand2, p_iSearchFilter.Operand3);
                    }
                    else
                    {
                        addDateFilterControls(ref objFlowLayout, string.Empty, string.Empty);
                    }

                    enableConjunction = false;
                }
                else if (m_objQueryBuilder.isBooleanFilter(p_criteria))
                {
                    // Boolean rows are given the text box width; only Importance and HasAttachment
                    // actually get a combo of that width.
                    BooleanFilterWidth = m_TextBox_StringFilterControlWidth;

                    if (!String.IsNullOrEmpty(p_criteria.Name))
                    {
                        addComboBoxFilterForField(p_criteria,
                            new Size(m_TextBox_StringFilterControlWidth, m_Height), ref objFlowLayout);
                    }
                    enableConjunction = true;
                }
                else
                {
                    // Text rows start with the conjunction disabled; the text box's TextChanged
                    // handler enables it once the text is not blank.
                    StringFilterWidth = m_TextBox_StringFilterControlWidth;

                    if (p_iSearchFilter != null)
                    {
                        addStringFilterControls(ref objFlowLayout, p_iSearchFilter.Operand2);
                    }
                    else
                    {
                        addStringFilterControls(ref objFlowLayout, string.Empty);
                    }

                    enableConjunction = false;
                }

                List<string> _conjunctionList = GetConjunctionList();

                // Every row's conjunction combo has the same fixed Name, "Conjunction", and gets
                // its own localized list.
                ComboBox cmbBox_conjunction = CreateComboBox(ControlNames.Conjunction.ToString(), _conjunctionList, m_ConjunctionBoxSize);

                if (cmbBox_conjunction != null)
                {
                    ConjunctionWidth = m_ComboBox_ConjunctionWidth;
                }

                toolTip.SetToolTip(cmbBox_conjunction, ResourceFetcher.GetStringValue("SEARCHUSERCONTROL_TOOLTIP_CONJUNCTION"));
                objFlowLayout.Controls.Add(cmbBox_conjunction);
                cmbBox_conjunction.Enabled = enableConjunction;


                //setting conjunction value(m_conjunctionList) back to udnerlying conjunction system(m_ConjunctionList) type
                //example setting "AND", "OR" from non-English to English
                if (p_iSearchFilter != null)
                {
                    // A saved conjunction is matched by its upper-case text: "and" becomes "AND",
                    // which is index 2. Text not in the list gives IndexOf -1, which leaves
                    // nothing selected.
                    cmbBox_conjunction.SelectedIndex = m_ConjunctionList.IndexOf(p_iSearchFilter.Conjuntion.ToString().ToUpper());
                }

                if(m_objQueryBuilder.isDateFilter(p_criteria))
                {
                    // Date rows always end up with the last entry, AND in a full list, whatever
                    // was saved.
                    cmbBox_conjunction.SelectedIndex = cmbBox_conjunction.Items.Count-1;
                }
                
                addCrossButton(p_criteria.Name, ref objFlowLayout);

                // The date picker width is counted twice because date rows hold two pickers. A
                // date row is 21+60+97+97+60+21+30 = 386 pixels; a text or boolean row is
                // 21+60+200+60+21+30 = 392.
                objFlowLayout.Width = m_PictureBox_FilterCriteriaWidth + m_Label_FilterNameWidth + FilterControlsTotalWidth + FilterControlsTotalWidth + BooleanFilterWidth + StringFilterWidth + ConjunctionWidth + m_Button_CrossWidth + 30;
                objFlowLayout.Height = m_DynamicControlsFlowLayoutHeight;

                // An exception before this line means the row is never added to the panel.
                flowLayoutPanelFilters.Controls.Add(objFlowLayout);
                // The host is given the row's controls only after the row is in the panel.
                if (this.OnRegisterControlEvents != null)
                {
                    this.OnRegisterControlEvents(objFlowLayout.Controls);
                }
                // Taking the criterion out of the menu stops the same criterion from being added
                // twice through the menu.
                RemoveCriteriaFromToolStrip(p_criteria);
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "addFilterControlsToPanel", exp);
            }
        }

        /// <summary>
        /// Returns a new localized NONE, OR, AND list on each call. An entry whose lookup throws is
        /// left out, and the indices after it no longer match m_ConjunctionList.
        /// </summary>
        private List<string> GetConjunctionList()
        {
            String strMethodName = "GetConjunctionList";
            List<String> conjunctionList = new List<String>();
            try { 
                String _conjName;
                foreach (String conj in m_ConjunctionList)
                {
                    _conjName = "SEARCHUSERCONTROL_CONJUNCTION_" + conj.ToUpper();
                    try
                    {
                        _conjName = ResourceFetcher.GetStringValue(_conjName);
                        conjunctionList.Add(_conjName);
                    }
                    catch (Exception exp)
                    {
                        SearchUserControl.LogError(CLASS_NAME, strMethodName + "\nError while fetching conjunction source.", exp);
                    }
                    finally
                    {
                        _conjName = null;
                    }
                }
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, strMethodName + "\nError while Creating conjunction source.", exp);
            }
            return conjunctionList;
        }

        /// <summary>
        /// Only the Importance and HasAttachment criteria get a combo, named "comboBox_" plus the
        /// criterion name, with index 1 selected (Normal or Yes); any other criterion name gets no
        /// value control.
        /// </summary>
        private void addComboBoxFilterForField(FilterCriteria p_criteria, Size p_size, ref FlowLayoutPanel f_dynamicPanel)
        {
            String strMethodName = "addComboBoxFilterForField";

            try
            {
                if (p_criteria.Name.ToLower() == m_PropertyName_Importance.ToLower())
                {
                    Dictionary<string, string> _DictItemNameAndDisplayName = GetComboBoxItemNameAndDisplayNameForField(m_PropertyName_Importance);

                    addComboBoxFilter(m_NamingConvention_ComboBox + p_criteria.Name, _DictItemNameAndDisplayName, 1, p_size, ref f_dynamicPanel);
                }
                else if (p_criteria.Name.ToLower() == m_PropertyName_HasAttachment.ToLower())
                {
                    Dictionary<string, string> _DictItemNameAndDisplayName = GetComboBoxItemNameAndDisplayNameForField(m_PropertyName_HasAttachment);

                    addComboBoxFilter(m_NamingConvention_ComboBox + p_criteria.Name, _DictItemNameAndDisplayName, 1, p_size, ref f_dynamicPanel);
                }
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, strMethodName, exp);
            }
        }


        /// <summary>
        /// For different fields, different item names and displayname is set.
        /// Returns combobox items name and Item display name for a field
        /// </summary>
        /// <param name="FieldName"></param>
        /// <returns></returns>
        private Dictionary<String, String> GetComboBoxItemNameAndDisplayNameForField(string FieldName)
        {
            // Keys are the fixed English item names that GetBooleanString translates; values are
            // localized display names. Insertion order sets the combo order, so index 1 is Normal
            // or Yes. Any other field name gives an empty dictionary.
            String strMethodName = "GetComboBoxItemNameAndDisplayNameForField";
            Dictionary<string, string> _DictItemNameAndDisplayName = new Dictionary<string, string>();
            try
            {
                switch (FieldName)
                {
                    case m_PropertyName_HasAttachment:
                         _DictItemNameAndDisplayName.Add("No", ResourceFetcher.GetStringValue("SEARCHUSERCONTROL_COMBOBOX_ITEMNAME_NO"));
                         _DictItemNameAndDisplayName.Add("Yes", ResourceFetcher.GetStringValue("SEARCHUSERCONTROL_COMBOBOX_ITEMNAME_YES"));
                        break;
                    case m_PropertyName_Importance:
                        _DictItemNameAndDisplayName.Add("Low", ResourceFetcher.GetStringValue("SEARCHUSERCONTROL_COMBOBOX_ITEMNAME_LOW"));
                        _DictItemNameAndDisplayName.Add("Normal", ResourceFetcher.GetStringValue("SEARCHUSERCONTROL_COMBOBOX_ITEMNAME_NORMAL"));
                        _DictItemNameAndDisplayName.Add("High", ResourceFetcher.GetStringValue("SEARCHUSERCONTROL_COMBOBOX_ITEMNAME_HIGH"));
                        break;
                }
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, strMethodName, exp);
            }
            finally
            {
                FieldName = null;
            }
            return _DictItemNameAndDisplayName;
        }

        private void addComboBoxControl()
        {
            String strMethodName = "addComboBoxControl";
        }

        private void RemoveCriteriaFromToolStrip(FilterCriteria p_criteria)
        {
            try
            {
                // Removes the item by its Name, the criterion name; if no such item exists nothing
                // is removed. A null submenu throws and is logged.
                Get_SubCriteriaToolStripBtn(p_criteria).DropDownItems.RemoveByKey(p_criteria.Name);
                p_criteria.isAddedInToolStrip = false;
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "RemoveCriteriaFromToolStrip", exp);
            }
            finally
            {
                p_criteria = null;
            }
        }

        private void AddCriteriaToToolStrip(FilterCriteria newCriteria)
        {
            String strKey = null;
            try
            {
                // The criterion is marked as present in the menu before its item is built.
                newCriteria.isAddedInToolStrip = true;
                ToolStripItem _item = new ToolStripMenuItem();
                _item.Name = newCriteria.Name;

                strKey = "SEARCHUSERCONTROL_CRITERIA_" + newCriteria.Name.ToUpper();
                _item.Text = ResourceFetcher.GetStringValue(strKey);

                // The returned criterion is appended at the end of its submenu, so the menu order
                // can differ from the original XML order.
                Get_SubCriteriaToolStripBtn(newCriteria).DropDownItems.Add(_item);
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "AddCriteriaToToolStrip", exp);
            }
            finally
            {
                newCriteria = null;
                strKey = null;
            }
        }

        private void addCrossButton(String p_name, ref FlowLayoutPanel p_dynamicPanel)
        {
            this.Width = 0;
            try
            {
                Button cross = new Button();
                cross.Image = MessageClass.m_CrossButtonImage;
                cross.FlatStyle = FlatStyle.Flat;
                cross.FlatAppearance.BorderSize = 0;
                cross.Anchor = AnchorStyles.Right;
                cross.Width = m_Button_CrossWidth;
                cross.Height = m_Button_CrossHeight;
                // The name is the CrossBtn prefix plus the criterion name, for example
                // "CrossBtnImportance"; initLocalizationStrings finds remove buttons by that
                // prefix.
                cross.Name = ControlNames.CrossBtn.ToString() + p_name;
                cross.Click += new EventHandler(crossBtn_Click);
                this.Width = m_crossButtonSize.Width;
                toolTip.SetToolTip(cross, ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLTIP_DELETEFILTER"));
                p_dynamicPanel.Controls.Add(cross);
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "addCrossButton", exp);
            }
        }

        /// <summary>
        /// Adds the row's picture, whose fixed Name "ItemTypeImage" lets other methods find it in
        /// the row.
        /// </summary>
        private void addFilterCriteriaImage(string p_name, MessagingItemType p_itemType, ref FlowLayoutPanel p_dynamicPanel)
        {
            try
            {
                PictureBox img = new PictureBox();
                switch(p_itemType)
                {
                    case MessagingItemType.MAIL:
                        img.Image = MessageClass.m_mailIconImage;
                        toolTip.SetToolTip(img, ResourceFetcher.GetString("SEARCHUSERCONTROL_CRITERIA_MAIL"));
                        break;
                    case MessagingItemType.CONTACTITEM:
                         img.Image = MessageClass.m_ContactIcon;
                         toolTip.SetToolTip(img, ResourceFetcher.GetString("SEARCHUSERCONTROL_CRITERIA_CONTACT"));
                        break;
                }
               
                img.Width = m_PictureBox_FilterCriteriaWidth;
                img.Height = m_PictureBox_FilterCriteriaHeight;
                img.Name = ControlNames.ItemTypeImage.ToString();
                // The Tag carries the item type; StartQueryBuilding, ClearFlowLayoutPanelFilters,
                // crossBtn_Click and initLocalizationStrings read it back. Types other than MAIL
                // and CONTACT get no image or tooltip, but the Tag is still set.
                img.Tag = p_itemType;

                p_dynamicPanel.Controls.Add(img);
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "addFilterCriteriaImage", exp);
            }
            finally
            {
                p_name = null;
            }
        }

        /// <summary>
        /// Removes the clicked button's row and puts its criterion back into the menu.
        /// </summary>
        private void crossBtn_Click(object sender, EventArgs e)
        {
            FilterCriteria _criteria;
            try
            {
                Control tmpb = sender as Control;
                MessagingItemType ItemType = MessagingItemType.MAIL;
                // As elsewhere, a row with no picture is treated as a mail row.
                if(tmpb.Parent.Controls.ContainsKey(ControlNames.ItemTypeImage.ToString()))
                {
                    ItemType = (MessagingItemType)tmpb.Parent.Controls[ControlNames.ItemTypeImage.ToString()].Tag;
                }
                // The indexer throws if the item type has no dictionary; the exception is caught
                // and logged, and the row is then not removed.
                if (m_FilterCriteriaMainDictionary[ItemType].TryGetValue(tmpb.Parent.Name, out _criteria))
                {
                    AddCriteriaToToolStrip(_criteria);                    
                }

                // Disposing the row also removes it from flowLayoutPanelFilters, so
                // StartQueryBuilding no longer sees it.
                tmpb.Parent.Dispose();
            }

            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "crossBtn_Click", exp);
            }
            finally
            {
                _criteria = null;
            }
        }

        /// <summary>
        /// Builds a drop-down-only combo bound to a string list.
        /// </summary>
        private ComboBox CreateComboBox(String p_name, List<String> p_source, Size p_size)
        {
            ComboBox cmbBox = null;
            try
            {
                cmbBox = new ComboBox();

                if (!p_size.IsEmpty)
                {
                    cmbBox.Size = p_size;
                }
                else
                {
                    cmbBox.Text = p_name;
                }

                cmbBox.Margin = new Padding(3, 3, 3, 3);
                cmbBox.FlatStyle = FlatStyle.Popup;
                cmbBox.DropDownStyle = ComboBoxStyle.DropDownList;
                // A BindingContext of its own keeps this combo's selection from following any
                // other control bound to the same list.
                cmbBox.BindingContext = new BindingContext();
                // Binding the list selects its first entry, so a new conjunction combo starts at
                // NONE.
                cmbBox.DataSource = p_source;
                cmbBox.Anchor = AnchorStyles.Right;
                cmbBox.Name = p_name;
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "CreateComboBox", exp);
            }
            return cmbBox;
        }

        /// <summary>
        /// Builds a drop-down-only combo of ComboBoxItems, each made from a display name and an
        /// item name.
        /// </summary>
        private ComboBox CreateComboBox(String p_ComboBoxName, Dictionary<String, String> p_DictItemNameAndDisplayName, int SelectedIndex, Size p_size)
        {
            ComboBox cmbBox = null;
            try
            {
                cmbBox = new ComboBox();

                if (!p_size.IsEmpty)
                {
                    cmbBox.Size = p_size;
                }

                cmbBox.Margin = new Padding(3, 3, 3, 3);
                cmbBox.FlatStyle = FlatStyle.Popup;
                cmbBox.DropDownStyle = ComboBoxStyle.DropDownList;
                cmbBox.Anchor = AnchorStyles.Right;
                cmbBox.Name = p_ComboBoxName;


                foreach (KeyValuePair<String, String> itemNameToDisplayNameMapping in p_DictItemNameAndDisplayName)
                {
                    cmbBox.Items.Add(new ComboBoxItem(itemNameToDisplayNameMapping.Value, itemNameToDisplayNameMapping.Key));
                }

                if (cmbBox.Items.Count > 0)
                {
                    // An index past the last item throws; the exception is logged and the combo is
                    // returned with nothing selected.
                    cmbBox.SelectedItem = cmbBox.Items[SelectedIndex];
                }          
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "CreateComboBox", exp);
            }
            finally
            {
                p_ComboBoxName = null;
                p_DictItemNameAndDisplayName = null;
            }
            return cmbBox;
        }

        private void addBooleanFilterControls(ref FlowLayoutPanel p_dynamicPanel, string p_value)
        {
            try
            {
                addComboBoxForBooleanFilter(ControlNames.SearchWord.ToString(), p_value, ref p_dynamicPanel);
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "addBooleanFilterControls", exp);
            }
        }

        /// <summary>
        /// The items are bool.TrueString and bool.FalseString, the same text StartQueryBuilding
        /// compares with when it reads a SearchWord combo.
        /// </summary>
        private void addComboBoxForBooleanFilter(String p_name, string p_value, ref FlowLayoutPanel p_dynamicPanel)
        {
            try
            {
                ComboBox booleanFilterComboBox = null;

                booleanFilterComboBox = CreateComboBox(
                    p_name,
                    new List<string> { bool.TrueString, bool.FalseString },
                    new Size(m_ComboBox_BooleanFilterWidth, m_ComboBox_BooleanFilterHeight));

                booleanFilterComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

                if (!string.IsNullOrEmpty(p_value))
                {
                    booleanFilterComboBox.Text = p_value;
                    booleanFilterComboBox.SelectedText = p_value;
                }

                toolTip.SetToolTip(booleanFilterComboBox, ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLTIP_SEARCHWORD"));
                booleanFilterComboBox.Name = p_name;
                booleanFilterComboBox.SelectedIndex = 0; //selecting the first type component as per system search

                p_dynamicPanel.Controls.Add(booleanFilterComboBox);
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "addComboBoxForBooleanFilter", exp);
            }
            finally
            {
                p_name = null;
                p_value = null;
            }
        }

        /// <summary>
        /// Adds a field combo built from item-name and display-name pairs, anchored to stretch with
        /// the row.
        /// </summary>
        private void addComboBoxFilter(
            String p_ComboBoxName, Dictionary<String, String> ItemNameAndDispName,
            int SelectedIndex , Size p_size, ref FlowLayoutPanel p_dynamicPanel
        )
        {
            try
            {
                ComboBox booleanFilterComboBox = null;

                booleanFilterComboBox = CreateComboBox(
                    p_ComboBoxName,
                    ItemNameAndDispName,
                    SelectedIndex,
                    p_size);

                booleanFilterComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

                toolTip.SetToolTip(booleanFilterComboBox, ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLTIP_SEARCHWORD"));
                p_dynamicPanel.Controls.Add(booleanFilterComboBox);
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "addComboBoxFilter", exp);
            }
            finally
            {
                p_ComboBoxName = null;
                ItemNameAndDispName = null;
            }
        }

        /// <summary>
        /// Text rows get a 200-pixel text box named SearchWord, the name StartQueryBuilding reads
        /// the search text from.
        /// </summary>
        private void addStringFilterControls(ref FlowLayoutPanel p_dynamicPanel, string p_value)
        {
            try
            {
               this.addTextBox(ControlNames.SearchWord.ToString(), p_value, 
                    m_TextBox_StringFilterControlWidth, m_Height, 
                    ref p_dynamicPanel);

            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "addStringFilterControls", exp);
            }
        }

        /// <summary>
        /// The label's Name is the criterion name, which initLocalizationStrings uses to look up
        /// the label's text again later.
        /// </summary>
        private void addFilterNameLable(String p_name, ref FlowLayoutPanel p_dynamicPanel)
        {
            string Key = "";
            string LocalString = "";
            Label lbl = null;

            try
            {
                lbl = new Label();
                lbl.Name = p_name;
                lbl.TextAlign = ContentAlignment.MiddleLeft;
                lbl.AutoSize = false;
                lbl.AutoEllipsis = true;

                Key = "SEARCHUSERCONTROL_CRITERIA_" + p_name.ToUpper();
                LocalString = ResourceFetcher.GetStringValue(Key);

                lbl.Width = m_Label_FilterNameWidth;
                lbl.Height = m_Label_FilterNameHeight;

                // Characters that fit are estimated as client width divided by font size, rounded
                // up. For a 60-pixel label and an 8.25-point font, 60 / 8.25 = 7.27 gives 8, so a
                // 12-character text becomes its first 5 characters plus "...". Below 3, Substring
                // throws, and the label is not added.
                int x = (int)Math.Ceiling(lbl.ClientRectangle.Width / lbl.Font.Size);
                if (LocalString.Length > x)
                {
                    lbl.Text = LocalString.Substring(0, x - 3) + "...";
                }
                else
                {
                    lbl.Text = LocalString;
                }

                lbl.ForeColor = MessageClass.m_FilterLabelColor;
                // The tooltip always shows the full localized text, even when the label text is
                // shortened.
                toolTip.SetToolTip(lbl, LocalString);
                lbl.BorderStyle = BorderStyle.None;
                p_dynamicPanel.Controls.Add(lbl);
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "addFilterNameLable", exp);
            }
            finally
            {
                Key = "";
                LocalString = "";
            }
        }

        /// <summary>
        /// The saved value is written before the box joins the row, so the row's TextChanged
        /// handler is not attached yet at that moment.
        /// </summary>
        private void addTextBox(String p_name, string p_value, int width, int height, ref FlowLayoutPanel p_dynamicPanel)
        {
            TextBox txtSearchFilter = new TextBox();
            try
            {
                txtSearchFilter.Width = width;
                txtSearchFilter.Height = height;
                txtSearchFilter.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

                if (!string.IsNullOrEmpty(p_value))
                {
                    txtSearchFilter.Text = p_value;
                }

                toolTip.SetToolTip(txtSearchFilter, ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLTIP_SEARCHWORD"));
                txtSearchFilter.Name = p_name;
                p_dynamicPanel.Controls.Add(txtSearchFilter);
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "addTextBox", exp);
            }
            finally 
            {
                p_name = null;
                p_value = null;
            }
        }

        /// <summary>
        /// Gives its two pickers a fixed default range, from one month before today to now. Their
        /// width is 80 + 26 - 6 = 100 when the picker margins are 3 on each side.
        /// </summary>
        private void addDateFilterControls(ref Panel p_dynamicPanel)
        {
            try
            {
                DateTimePicker startDatePicker = new DateTimePicker();
                int singleWidthCell = m_defaultSize.Width + (m_defaultSize.Width / 3) - (startDatePicker.Margin.Left + startDatePicker.Margin.Right);
                startDatePicker.Size = new Size(singleWidthCell, m_defaultSize.Height);
                startDatePicker.CustomFormat = MessageClass.DateTimeFormat;
                startDatePicker.Format = DateTimePickerFormat.Custom;
                startDatePicker.Name = ControlNames.StartDate.ToString();
                startDatePicker.Value = DateTime.Today.AddMonths(-1);
                toolTip.SetToolTip(startDatePicker, ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLTIP_STARTDATE"));
                p_dynamicPanel.Controls.Add(startDatePicker);


                DateTimePicker endDatePicker = new DateTimePicker();
                endDatePicker.Size = new Size(singleWidthCell, m_defaultSize.Height);
                endDatePicker.Format = DateTimePickerFormat.Custom;
                endDatePicker.CustomFormat = MessageClass.DateTimeFormat;
                endDatePicker.Name = ControlNames.EndDate.ToString();
                endDatePicker.Value = DateTime.Now;
                toolTip.SetToolTip(endDatePicker, ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLTIP_ENDDATE"));
                p_dynamicPanel.Controls.Add(endDatePicker);

            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "addDateFilterControls", exp);
            }
        }

        /// <summary>
        /// Saved dates are parsed with Convert.ToDateTime in the current culture and written back
        /// through Text. A new row passes empty strings, so it does not get the one-month default
        /// range.
        /// </summary>
        private void addDateFilterControls(ref FlowLayoutPanel p_dynamicPanel, String p_startDate, String p_endDate)
        {
            try
            {
                DateTimePicker startDatePicker = new DateTimePicker();
                startDatePicker.Width = m_DateTimePicker_FilterControlWidth;
                startDatePicker.Height = m_DateTimePicker_FilterControlHeight;
                startDatePicker.CustomFormat = MessageClass.DateTimeFormat;
                startDatePicker.Format = DateTimePickerFormat.Custom;
                startDatePicker.Name = ControlNames.StartDate.ToString();

                if (!string.IsNullOrEmpty(p_startDate))
                {
                    // Text that cannot be parsed throws; the exception is logged here, any picker
                    // not yet added stays missing, and the row is still built.
                    DateTime startDate = Convert.ToDateTime(p_startDate);

                    startDatePicker.Text = Convert.ToString(startDate);
                }
                else
                {
                    startDatePicker.Text = p_startDate;
                }

                toolTip.SetToolTip(startDatePicker, ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLTIP_STARTDATE"));
                p_dynamicPanel.Controls.Add(startDatePicker);


                DateTimePicker endDatePicker = new DateTimePicker();
                endDatePicker.Size = new Size(m_DateTimePicker_FilterControlWidth, m_DateTimePicker_FilterControlHeight);
                endDatePicker.Format = DateTimePickerFormat.Custom;
                endDatePicker.CustomFormat = MessageClass.DateTimeFormat;
                endDatePicker.Name = ControlNames.EndDate.ToString();

                if (!string.IsNullOrEmpty(p_endDate))
                {
                    DateTime endDate = Convert.ToDateTime(p_endDate);

                    endDatePicker.Text = Convert.ToString(endDate);
                }
                else
                {
                    endDatePicker.Text = p_endDate;
                }

                toolTip.SetToolTip(endDatePicker, ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLTIP_ENDDATE"));
                p_dynamicPanel.Controls.Add(endDatePicker);

            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "addDateFilterControls", exp);
            }
        }

        /// <summary>
        /// This methods return true if the date is same otherwise it returns false
        /// </summary>
        /// <param name="StartDate"></param>
        /// <param name="EndDate"></param>
        /// <returns></returns>
        private bool IsDateSame(string StartDate, string EndDate)
        {
            // Compares only the calendar day: two times on the same day give true. Text that
            // cannot be parsed is logged and gives false.
            String strMethodName = "IsDateSame";

            bool isSame = false;

            string FirstDate = null;
            string SecondDate = null;
            try
            {
                DateTime dtStartDate = Convert.ToDateTime(StartDate);
                DateTime dtEndDate = Convert.ToDateTime(EndDate);

                FirstDate = dtStartDate.ToShortDateString();
                SecondDate = dtEndDate.ToShortDateString();


                if (string.Equals(FirstDate, SecondDate))
                {
                    isSame = true;
                }
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, strMethodName, exp);
            }
            finally
            {
                StartDate = null;
                EndDate = null;

                FirstDate = null;
                SecondDate = null;
                strMethodName = null;
            }

            return isSame;
        }

        #endregion dynamically adding filter forms to ui and related off shoot function

        #region Event Handlers

        /// <summary>
        /// Attaches handlers to each child as it joins a row. Removing each handler before adding
        /// it keeps a handler from being attached twice if the same control is added again.
        /// </summary>
        private void flowLayoutPanel_ControlAdded(object sender, ControlEventArgs e)
        {
            try
            {
                Control Childcontrol = e.Control;
                if (Childcontrol is TextBox || Childcontrol is ComboBox)
                {
                    if (Childcontrol is TextBox)
                    {
                        Childcontrol.KeyPress -= new KeyPressEventHandler(txtSearchString_KeyPress);
                        Childcontrol.KeyPress +=new KeyPressEventHandler(txtSearchString_KeyPress);
                        Childcontrol.TextChanged -= new EventHandler(txtSearchString_TextChanged);
                        Childcontrol.TextChanged += new EventHandler(txtSearchString_TextChanged);
                    }

                    Childcontrol.Click -= new EventHandler(ControlClicked);
                    Childcontrol.Click += new EventHandler(ControlClicked);
                }
                // Date pickers report selection on Enter, not on Click.
                if (Childcontrol is DateTimePicker)
                {
                    ((DateTimePicker)Childcontrol).Enter -= new EventHandler(this.ControlClicked);
                    ((DateTimePicker)Childcontrol).Enter  += new EventHandler(this.ControlClicked);
                }
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "flowLayoutPanel_ControlAdded", exp);
            }
        }


        /// <summary>
        /// Forwards every key press, not only Enter, to the host.
        /// </summary>
        private void txtSearchString_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                if (OnEnterKeyPressed != null)
                {
                    OnEnterKeyPressed(sender, e);
                }
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "txtSearchString_KeyPress", exp);
            }
        }

        /// <summary>
        /// Keeps a text row's conjunction in step with its text: non-blank text enables it, while
        /// blank text disables it and resets it to NONE. Errors here are dropped without a log
        /// entry.
        /// </summary>
        private void txtSearchString_TextChanged(object sender, EventArgs e)
        {
            try
            {
                TextBox txtsender = sender as TextBox;
                try
                {
                    Control _criteria = txtsender.Parent.Controls[ControlNames.Conjunction.ToString()];
                    if (_criteria != null)
                    {
                        // Trimming makes text made only of spaces count as blank.
                        if (!string.IsNullOrEmpty(txtsender.Text.Trim()))
                            _criteria.Enabled = true;
                        else
                        {
                            _criteria.Enabled = false;
                            if (_criteria is ComboBox)
                            {
                                ((ComboBox)_criteria).SelectedIndex = 0;
                            }
                        }
                    }

                    _criteria = null;
                }
                catch
                {
                }

                txtsender = null;
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "txtSearchString_TextChanged", exp);
            }
        }

        /// <summary>
        /// Wired to BtnAddCriteria, MAIL and CONTACT. Clicking MAIL or CONTACT themselves passes
        /// that name, which adds nothing unless a criterion has the same name.
        /// </summary>
        private void BtnAddCriteria_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            try
            {
                String toolStripMenuKey = e.ClickedItem.Name;
                String selectedFilter = e.ClickedItem.Text; //contains the value of the filter menu item selected
                if (!String.IsNullOrEmpty(toolStripMenuKey))
                {
                    addFilterControlsToPanel(toolStripMenuKey);
                }
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "BtnAddCriteria_DropDownItemClicked", exp);
            }
        }

        /// <summary>
        /// Checking the box disables the whole rows panel. StartQueryBuilding does not look at
        /// Enabled, so it still reads those rows.
        /// </summary>
        private void chkBoxOnlyAttachments_CheckStateChanged(object sender, EventArgs e)
        {
            try
            {
                bool state = (sender as CheckBox).Checked;
                this.flowLayoutPanelFilters.Enabled = !state;
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "chkBoxOnlyAttachments_CheckStateChanged", exp);
            }
        }

        /// <summary>
        /// Forwards clicks from rows, the check box and the Add Criteria button to the host's
        /// panel-selected subscribers.
        /// </summary>
        private void ControlClicked(object sender, EventArgs e)
        {
            try
            {
                if (OnSearchPanel_Select != null)
                {
                    OnSearchPanel_Select(sender, e);
                }
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "SearchPanel_Select", exp);
            }
        }

        #endregion

        /// <summary>
        /// The rows are children of flowLayoutPanelFilters, so base.Dispose takes them down with
        /// the rest of the control tree; components holds the tooltip.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Builds the fixed frame: a table with the rows panel in row 0 and the button panel in row
        /// 1, plus the Add Criteria drop-down whose MAIL and CONTACT items sit at indices 0 and 1,
        /// as Get_SubCriteriaToolStripBtn expects.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FiltersUserControl));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanelFilters = new System.Windows.Forms.FlowLayoutPanel();
            this.pnlFilterButtons = new System.Windows.Forms.Panel();
            this.chkBoxOnlyAttachments = new System.Windows.Forms.CheckBox();
            this.toolStripAddCriteria = new System.Windows.Forms.ToolStrip();
            this.BtnAddCriteria = new System.Windows.Forms.ToolStripDropDownButton();
            this.MAIL = new System.Windows.Forms.ToolStripMenuItem();
            this.CONTACT = new System.Windows.Forms.ToolStripMenuItem();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            this.pnlFilterButtons.SuspendLayout();
            this.toolStripAddCriteria.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanelFilters, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.pnlFilterButtons, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // flowLayoutPanelFilters
            // 
            resources.ApplyResources(this.flowLayoutPanelFilters, "flowLayoutPanelFilters");
            this.flowLayoutPanelFilters.Name = "flowLayoutPanelFilters";
            // 
            // pnlFilterButtons
            // 
            resources.ApplyResources(this.pnlFilterButtons, "pnlFilterButtons");
            this.pnlFilterButtons.Controls.Add(this.chkBoxOnlyAttachments);
            this.pnlFilterButtons.Controls.Add(this.toolStripAddCriteria);
            this.pnlFilterButtons.Name = "pnlFilterButtons";
            // 
            // chkBoxOnlyAttachments
            // 
            resources.ApplyResources(this.chkBoxOnlyAttachments, "chkBoxOnlyAttachments");
            this.chkBoxOnlyAttachments.Name = "chkBoxOnlyAttachments";
            this.chkBoxOnlyAttachments.UseVisualStyleBackColor = true;
            this.chkBoxOnlyAttachments.CheckStateChanged += new System.EventHandler(this.chkBoxOnlyAttachments_CheckStateChanged);
            this.chkBoxOnlyAttachments.Click += new System.EventHandler(this.ControlClicked);
            // 
            // toolStripAddCriteria
            // 
            this.toolStripAddCriteria.AllowMerge = false;
            resources.ApplyResources(this.toolStripAddCriteria, "toolStripAddCriteria");
            this.toolStripAddCriteria.CanOverflow = false;
            this.toolStripAddCriteria.GripMargin = new System.Windows.Forms.Padding(0);
            this.toolStripAddCriteria.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripAddCriteria.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.BtnAddCriteria});
            this.toolStripAddCriteria.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.toolStripAddCriteria.Name = "toolStripAddCriteria";
            this.toolStripAddCriteria.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStripAddCriteria.Stretch = true;
            // 
            // BtnAddCriteria
            // 
            this.BtnAddCriteria.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.BtnAddCriteria, "BtnAddCriteria");
            this.BtnAddCriteria.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MAIL,
            this.CONTACT});
            this.BtnAddCriteria.Margin = new System.Windows.Forms.Padding(0);
            this.BtnAddCriteria.MergeAction = System.Windows.Forms.MergeAction.Remove;
            this.BtnAddCriteria.MergeIndex = 0;
            this.BtnAddCriteria.Name = "BtnAddCriteria";
            this.BtnAddCriteria.Overflow = System.Windows.Forms.ToolStripItemOverflow.Always;
            this.BtnAddCriteria.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;
            this.BtnAddCriteria.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.BtnAddCriteria_DropDownItemClicked);
            this.BtnAddCriteria.Click += new System.EventHandler(this.ControlClicked);
            // 
            // MAIL
            // 
            this.MAIL.Image = global::SelriVel.Tools.SearchUI.Properties.Resources.Mail_Open;
            this.MAIL.Name = "MAIL";
            resources.ApplyResources(this.MAIL, "MAIL");
            this.MAIL.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.BtnAddCriteria_DropDownItemClicked);
            // 
            // CONTACT
            // 
            this.CONTACT.Image = global::SelriVel.Tools.SearchUI.Properties.Resources.Contact;
            this.CONTACT.Name = "CONTACT";
            resources.ApplyResources(this.CONTACT, "CONTACT");
            this.CONTACT.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.BtnAddCriteria_DropDownItemClicked);
            // 
            // FiltersUserControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = CLASS_NAME;
            this.tableLayoutPanel1.ResumeLayout(false);
            this.pnlFilterButtons.ResumeLayout(false);
            this.pnlFilterButtons.PerformLayout();
            this.toolStripAddCriteria.ResumeLayout(false);
            this.toolStripAddCriteria.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Container that owns the tooltip so Dispose can release it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        /// <summary>
        /// Holds only row panels; every row-walking method assumes each child is a row.
        /// </summary>
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelFilters;
        private System.Windows.Forms.Panel pnlFilterButtons;
        private System.Windows.Forms.CheckBox chkBoxOnlyAttachments;
        private System.Windows.Forms.ToolStrip toolStripAddCriteria;
        /// <summary>
        /// Internal so other code in the assembly can reach the Add Criteria button.
        /// </summary>
        internal System.Windows.Forms.ToolStripDropDownButton BtnAddCriteria;
        private System.Windows.Forms.ToolTip toolTip;
        /// <summary>
        /// Submenu holding mail criterion items; its dropdown clicks go to the same handler as
        /// BtnAddCriteria.
        /// </summary>
        private ToolStripMenuItem MAIL;
        /// <summary>
        /// Submenu holding contact criterion items; init and initSavedUI show it only when contacts
        /// are switched on.
        /// </summary>
        private ToolStripMenuItem CONTACT;
    }
}
