/*
 * Loads regular-expression templates, grouped by category, and a list of searchable mail fields
 * from two XML files when the presenter is built. It fills the category and template combo boxes
 * from the first file and turns the selected template into a QueryBuilderClass. All reading
 * happens in the constructor, so m_regularExpCategoryAndTemplates and m_searchFields do not change
 * afterwards and are shared by the fill and generate methods. The expected order is
 * FillComboBoxWithCategories, then FillComboBoxWithCategoryTempates for the chosen category, then
 * GenerateQueryBuilderClass, which reads both selections back from m_PredefinedSearch. Every
 * presenter method catches and logs its own exceptions, so failures show up as empty or partial
 * data rather than exceptions reaching the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using TORTEZA.MailExaminerCommon;
using SelriVel.Tools.SearchUI.UserControls;
using SysMessagingItems;

namespace SelriVel.Tools.SearchUI.Classes
{
    internal class PreDefinedSearchPresenter
    {
        #region global Declarations

        
        private const string CLASS_NAME = "PreDefinedSearchPresenter";

        /// <summary>
        /// Used only in log messages; the path actually read is built in the constructor.
        /// </summary>
        private const string PreDefinedSearch_XML_File_Name = "PreDefinedSearch.xml";
        /// <summary>
        /// Element and attribute names expected in PreDefinedSearch.xml; Category and Template tags
        /// are compared case-insensitively, and attribute names are looked up as written.
        /// </summary>
        private const string TagName_Category = "Category";
        private const string TagName_Template = "Template";
        private const string Attribute_Name = "Name";
        private const string Attribute_Expression = "Expression";
        private const string Attribute_Visible = "Visible";
        

        /// <summary>
        /// View whose comboBox_Category and comboBox_ExpressionTemplate selections
        /// GenerateQueryBuilderClass reads.
        /// </summary>
        private PreDefinedSearch m_PredefinedSearch;

        private string m_SearchField_Mail_TagName;
        private string m_SearchField_Contact_TagName;

        private string m_SearchField_Attribute_Name;
        private string m_SearchField_Attribute_DisplayName;
        private string m_SearchField_Attribute_Type;

        private string m_SearchField_XMLFileName;
        private string m_SearchField_XMLPath;

        private string PreDefinedSearch_XML_PATH;
        
        /// <summary>
        /// Category Name attribute mapped to a dictionary of template Name attribute to its
        /// details; only templates marked Visible="true" are present.
        /// </summary>
        private Dictionary<string, Dictionary<string, RegularExpressionDetails>> m_regularExpCategoryAndTemplates;

        /// <summary>
        /// Fields read from IndexAttribute.xml; every one of them gets a filter when the
        /// GetFieldNamesToSearchInEvent subscriber returns no field names.
        /// </summary>
        internal List<AdvanceSearchPresenter.SearchField> m_searchFields;
        #endregion

        /// <summary>
        /// Used with Control.Invoke to re-run the fill methods on the combo box's UI thread.
        /// </summary>
        delegate void FillComboBoxWithCategoriesDelegate(ref ComboBox p_comboBox);
        delegate void FillComboBoxWithCategoryTempatesDelegate(string Category, ref ComboBox p_comboBox);
        internal delegate List<string> GetFieldNamesToSearchInDelegate(RegularExpressionDetails regularExpressionDetails);
        /// <summary>
        /// Lets the owner choose which fields a template searches; a null or empty answer falls
        /// back to m_searchFields.
        /// </summary>
        internal event GetFieldNamesToSearchInDelegate GetFieldNamesToSearchInEvent;

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="p_PredefinedSearch">PreDefinedSearch type object.</param>
        public PreDefinedSearchPresenter(PreDefinedSearch p_PredefinedSearch)
        {
            m_SearchField_Mail_TagName = "Index";
            m_SearchField_Contact_TagName = "ContactField";
            m_SearchField_Attribute_Name = Attribute_Name;
            // Attribute names for each Index element; all three must be present for a field to be
            // kept.
            m_SearchField_Attribute_DisplayName = "Display_name";
            m_SearchField_Attribute_Type = "Type";
            m_SearchField_XMLFileName = "IndexAttribute.xml";

            // If a step here throws, the fields assigned after it stay null; the fill and generate
            // methods check for null before using them.
            try
            {
                m_PredefinedSearch = p_PredefinedSearch;

                // The template file is found next to the executing assembly, while the field file
                // below uses Application.StartupPath, so the two folders can differ.
                PreDefinedSearch_XML_PATH = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\XML\PreDefinedSearch.xml";

                m_regularExpCategoryAndTemplates = GetRegularExpressionCategoryAndTemplatesFromXML(PreDefinedSearch_XML_PATH);

                m_SearchField_XMLPath = Application.StartupPath + @"\XML" + "\\" + m_SearchField_XMLFileName;
                m_searchFields = GetSearchFieldsFromXmlFile(m_SearchField_XMLPath);
            }
            catch (System.Exception ex)
            {
                MessageClass.m_objLogFile.Error("PreDefinedSearchPresenter->PreDefinedSearchPresenter:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("PreDefinedSearchPresenter->PreDefinedSearchPresenter:: StackTrace:'" + ex.StackTrace + "'");
            }

        }

        #endregion

        #region RegEx Category and template Load from XMl File + FillDropdown with categories and templates

        /// <summary>
        /// gets category and templates from xml file and returns Dictionary with key as
        /// category and value as dictionary os template and its value.
        /// </summary>
        /// <param name="XmlFilePath"></param>
        /// <returns></returns>
        private Dictionary<string, Dictionary<string, RegularExpressionDetails>> GetRegularExpressionCategoryAndTemplatesFromXML(string XmlFilePath)
        {
            // Returned even on failure, so the caller always gets a dictionary, possibly empty.
            Dictionary<string, Dictionary<string, RegularExpressionDetails>> dict = new Dictionary<string, Dictionary<string, RegularExpressionDetails>>();

            XmlDocument xmldoc = null;
            FileProtection objfilePro = null;
            string xmlContent = null;

            try
            {
                if (File.Exists(XmlFilePath))
                {
                    xmldoc = new XmlDocument();
                    // With no resolver, external entities and DTDs referenced by the document are
                    // not fetched.
                    xmldoc.XmlResolver = null;
                    objfilePro = new FileProtection();
                    // The file is read through FileProtection.DecryptXMLFile and the returned
                    // string is parsed, so the file on disk is not loaded as plain XML.
                    xmlContent = objfilePro.DecryptXMLFile(XmlFilePath);
                    xmldoc.LoadXml(xmlContent);
                    
                    // GetElementsByTagName finds Category elements at any depth, in document
                    // order.
                    XmlNodeList xmlnode = xmldoc.GetElementsByTagName(TagName_Category);

                    if (xmlnode != null && xmlnode.Count > 0)
                    {
                        foreach (XmlNode node in xmlnode)
                        {
                            try
                            {
                                if (node.Name.ToLower() == TagName_Category.ToLower())
                                {
                                    // A category without a Name attribute is skipped without
                                    // logging.
                                    if (node.Attributes[Attribute_Name] != null)
                                    {
                                        Dictionary<string, RegularExpressionDetails> templates = GetTemplatesForCategory(node);
                                        // A repeated category name makes Add throw; the inner
                                        // catch logs it and the loop continues, so the first
                                        // category with that name is kept.
                                        dict.Add(node.Attributes[Attribute_Name].Value, templates);
                                        templates = null;

                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                MessageClass.m_objLogFile.Error("PreDefinedSearchPresenter->GetRegularExpressionCategoryAndTemplatesFromXML:: foreach :: Message:'" + ex.Message + "'");
                            }
                        }
                    }
                    else
                    {
                        MessageClass.m_objLogFile.Error("PreDefinedSearchPresenter->GetRegularExpressionCategoryAndTemplatesFromXML:: Message:' Unable to find Tag '" + TagName_Category + "' in " + PreDefinedSearch_XML_File_Name);
                    }
                }
                else
                {
                    MessageClass.m_objLogFile.Error("PreDefinedSearchPresenter->GetRegularExpressionCategoryAndTemplatesFromXML:: Message:' Unable to find " + PreDefinedSearch_XML_File_Name);
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("PreDefinedSearchPresenter->GetRegularExpressionCategoryAndTemplatesFromXML:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("PreDefinedSearchPresenter->GetRegularExpressionCategoryAndTemplatesFromXML:: StackTrace:'" + ex.StackTrace + "'");
            }
            finally
            {
                xmldoc = null;
                XmlFilePath = null;
                xmlContent = null;
                objfilePro = null;
            }

            return dict;
        }

        /// <summary>
        /// gets templates for category .
        /// returns dictionary where 
        /// key : name of template and value is its regular expression details
        /// </summary>
        /// <param name="p_CategoryNode"></param>
        /// <returns></returns>
        private Dictionary<string, RegularExpressionDetails> GetTemplatesForCategory(XmlNode p_CategoryNode)
        {
            Dictionary<string, RegularExpressionDetails> dict = new Dictionary<string, RegularExpressionDetails>();

            try
            {
                if (p_CategoryNode != null && p_CategoryNode.HasChildNodes)
                {
                    foreach (XmlNode node in p_CategoryNode.ChildNodes)
                    {
                        if (node.Name.ToLower() == TagName_Template.ToLower())
                        {
                            // A template is kept only with Name, Expression and a Visible value
                            // equal to "true" in any letter case; anything else is dropped without
                            // logging.
                            if (node.Attributes[Attribute_Name] != null && node.Attributes[Attribute_Expression] != null
                                 && node.Attributes[Attribute_Visible] != null && node.Attributes[Attribute_Visible].Value.ToLower() == "true")                                
                            {
                                RegularExpressionDetails regularExpressionDetails = new RegularExpressionDetails();
                                // The category name is copied into each entry so the event
                                // subscriber in GenerateQueryBuilderClass knows where the template
                                // came from.
                                regularExpressionDetails.Category = p_CategoryNode.Attributes[Attribute_Name].Value;
                                regularExpressionDetails.TemplateName = node.Attributes[Attribute_Name].Value;
                                regularExpressionDetails.Expression = node.Attributes[Attribute_Expression].Value;
                                // A repeated template name makes Add throw; the outer catch ends
                                // the loop, so only templates before the duplicate are returned.
                                dict.Add(node.Attributes[Attribute_Name].Value, regularExpressionDetails);

                                regularExpressionDetails = null;
                            }
                        }
                        else
                        {
                            // Any child that is not a Template element, comment nodes included,
                            // logs this message.
                            MessageClass.m_objLogFile.Error("PreDefinedSearchPresenter->GetTemplatesForCategory:: Message: 'Unable to find childNode named 'Templatei under node named 'Category'");
                        }
                    }
                }
                else
                {
                    MessageClass.m_objLogFile.Error("PreDefinedSearchPresenter->GetTemplatesForCategory:: Message: 'either caregoryNode is null or there are no childNodes'.");
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("PreDefinedSearchPresenter->GetTemplatesForCategory:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("PreDefinedSearchPresenter->GetTemplatesForCategory:: StackTrace:'" + ex.StackTrace + "'");
            }
            finally { p_CategoryNode = null; }
            return dict;
        }

        /// <summary>
        /// fills combobox with categories
        /// </summary>
        /// <param name="p_comboBox"></param>
        internal void FillComboBoxWithCategories(ref ComboBox p_comboBox)
        {
            try
            {
                // Calls from a worker thread are re-sent to the UI thread, and Invoke waits until
                // the fill finishes.
                if (p_comboBox.InvokeRequired)
                {
                    p_comboBox.Invoke(new FillComboBoxWithCategoriesDelegate(FillComboBoxWithCategories), new object[] { p_comboBox });
                }
                else
                {
                    //Clear comboItems
                    p_comboBox.Items.Clear();

                    if (m_regularExpCategoryAndTemplates != null && m_regularExpCategoryAndTemplates.Count > 0)
                    {                        
                        string predefinedTemplatesCategories;
                        foreach (KeyValuePair<string, Dictionary<string, RegularExpressionDetails>> kvp in m_regularExpCategoryAndTemplates)
                        {
                            // The display text comes from a resource key built from the category
                            // name, upper-cased with non-alphanumerics removed; for example "My
                            // Category" looks up "PREDEFINED_TEMPLATES_MYCATEGORY".
                            predefinedTemplatesCategories = ResourceFetcher.GetStringValue("PREDEFINED_TEMPLATES_" + RemoveWhiteSpace(kvp.Key.ToUpper()));
                                // The category key is passed alongside the display text;
                                // GenerateQueryBuilderClass looks up the dictionary with the
                                // item's ItemName, so that value must match the key.
                                p_comboBox.Items.Add(new ComboBoxItem(predefinedTemplatesCategories, kvp.Key));
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("PreDefinedSearchPresenter->FillComboBoxWithCategories:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("PreDefinedSearchPresenter->FillComboBoxWithCategories:: StackTrace:'" + ex.StackTrace + "'");
            }
        }

        /// <summary>
        /// remove white space from string
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private string RemoveWhiteSpace(string str)
        {
            // Returns null for null or empty input, or when no letters or digits remain.
            string retStr = null;
            try
            {
                if (!string.IsNullOrEmpty(str))
                {
                    foreach (char ch in str)
                    {
                        // Only letters and digits are kept, so punctuation is dropped as well as
                        // spaces; "A-b c" becomes "Abc".
                        if (!Char.IsWhiteSpace(ch) && Char.IsLetterOrDigit(ch))
                        {
                            retStr += ch;
                        }
                    }
                    if (!string.IsNullOrEmpty(retStr))
                    {
                        retStr = retStr.Trim();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("PreDefinedSearchPresenter->RemoveWhiteSpace:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("PreDefinedSearchPresenter->RemoveWhiteSpace:: StackTrace:'" + ex.StackTrace + "'");
            }

            return retStr;
        }

        /// <summary>
        /// based on Category selection fill templates for that category
        /// </summary>
        /// <param name="Category"></param>
        internal void FillComboBoxWithCategoryTempates(string Category, ref ComboBox p_comboBox)
        {
            try
            {
                if (p_comboBox.InvokeRequired)
                {
                    p_comboBox.Invoke(new FillComboBoxWithCategoryTempatesDelegate(FillComboBoxWithCategoryTempates), new object[] { Category, p_comboBox });
                }
                else
                {
                    // The box is cleared first, so an empty or unknown category leaves it empty.
                    p_comboBox.Items.Clear();
                    if (!string.IsNullOrEmpty(Category))
                    {
                        if (m_regularExpCategoryAndTemplates != null && m_regularExpCategoryAndTemplates.Count > 0)
                        {
                            // The indexer throws KeyNotFoundException for an unknown category; the
                            // catch below logs it and the box stays empty.
                            Dictionary<string, RegularExpressionDetails> templates = m_regularExpCategoryAndTemplates[Category];
                            if (templates != null && templates.Count > 0)
                            {                                
                                string predefinedTemplatesTemplates;
                                foreach (KeyValuePair<string, RegularExpressionDetails> kvp in templates)
                                {
                                    // Templates use the same resource key scheme as categories, so
                                    // template and category names share one key space.
                                    predefinedTemplatesTemplates = ResourceFetcher.GetStringValue("PREDEFINED_TEMPLATES_" + RemoveWhiteSpace(kvp.Key.ToUpper()));

                                    p_comboBox.Items.Add(new ComboBoxItem(predefinedTemplatesTemplates, kvp.Key));
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("PreDefinedSearchPresenter->FillComboBoxWithCategoryTempates:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("PreDefinedSearchPresenter->FillComboBoxWithCategoryTempates:: StackTrace:'" + ex.StackTrace + "'");
            }

        }


        /// <summary>
        /// gets all fields from 'IndexAttribute.xml' Element name 'Index
        /// </summary>
        /// <param name="p_XMlFilePath"></param>
        /// <returns></returns>
        private List<AdvanceSearchPresenter.SearchField> GetSearchFieldsFromXmlFile(string p_XMlFilePath)
        {
            List<AdvanceSearchPresenter.SearchField> searchFields = new List<AdvanceSearchPresenter.SearchField>();

            XmlDocument xmldoc = null;
            FileProtection objfilePro = null;
            string xmlContent = null;

            try
            {
                // A missing file is logged and an empty list is returned, leaving
                // GenerateQueryBuilderClass with no fallback fields.
                if (File.Exists(p_XMlFilePath))
                {
                    xmldoc = new XmlDocument();
                    xmldoc.XmlResolver = null;
                    objfilePro = new FileProtection();
                    xmlContent = objfilePro.DecryptXMLFile(p_XMlFilePath);
                    xmldoc.LoadXml(xmlContent);

                    XmlNodeList xmlnode = xmldoc.GetElementsByTagName(m_SearchField_Mail_TagName);
                    if (xmlnode != null && xmlnode.Count > 0)
                    {
                        foreach (XmlNode node in xmlnode)
                        {
                            // Unlike the category parser, the Index tag name here is compared
                            // case-sensitively.
                            if (node.Name == m_SearchField_Mail_TagName)
                            {
                                if (node.Attributes[m_SearchField_Attribute_Name] != null &&
                                    node.Attributes[m_SearchField_Attribute_DisplayName] != null &&
                                    node.Attributes[m_SearchField_Attribute_Type] != null)
                                {
                                    AdvanceSearchPresenter.SearchField tempSearchField = new AdvanceSearchPresenter.SearchField();
                                    tempSearchField.Name = node.Attributes[m_SearchField_Attribute_Name].Value;
                                    tempSearchField.DisplayName = node.Attributes[m_SearchField_Attribute_DisplayName].Value;
                                    tempSearchField.Type = node.Attributes[m_SearchField_Attribute_Type].Value;

                                    // Duplicate detection depends on how SearchField defines
                                    // equality.
                                    if (!searchFields.Contains(tempSearchField))
                                    {
                                        searchFields.Add(tempSearchField);
                                    }
                                    tempSearchField = null;
                                }
                            }
                        }
                    }
                    else
                    {
                        MessageClass.m_objLogFile.Error("PreDefinedSearchPresenter->GetSearchFieldsFromXmlFile:: Message: unable to find tag '" + m_SearchField_Mail_TagName + "' in '" + m_SearchField_XMLFileName + "'");
                    }
                }
                else
                {
                    MessageClass.m_objLogFile.Error("PreDefinedSearchPresenter->GetSearchFieldsFromXmlFile:: Message: unable to find xml file '" + m_SearchField_XMLFileName + "'");
                }
            }

            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("PreDefinedSearchPresenter->GetSearchFieldsFromXmlFile:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("PreDefinedSearchPresenter->GetSearchFieldsFromXmlFile:: StackTrace:'" + ex.StackTrace + "'");
            }
            finally
            {
                xmldoc = null;
                p_XMlFilePath = null;
                xmlContent = null;
                objfilePro = null;
            }

            return searchFields;
        }
        #endregion

        

        internal QueryBuilderClass GenerateQueryBuilderClass()
        {
            QueryBuilderClass objQueryBuilderClass = null;
            string Category = null;
            string Template_Name = null;
            string Expression = null;
            RegularExpressionDetails regularExpressionDetails = null;
            List<string> fieldNames = null;

            try
            {
                // The builder is created before anything else, so the method returns a non-null
                // builder, with no filters if a later step fails.
                objQueryBuilderClass = new QueryBuilderClass();

                // With nothing selected, SelectedItem is null and reading ItemName throws; the
                // catch logs it and the empty builder is returned.
                Category = ((ComboBoxItem)m_PredefinedSearch.comboBox_Category.SelectedItem).ItemName;
                if (Category != null && Category != "")
                {
                    Template_Name = ((ComboBoxItem)m_PredefinedSearch.comboBox_ExpressionTemplate.SelectedItem).ItemName;
                    // Unlike FillComboBoxWithCategoryTempates, the keys are checked first, so an
                    // unknown category or template just leaves Expression null.
                    if (Template_Name != null && Template_Name != "" && m_regularExpCategoryAndTemplates != null && m_regularExpCategoryAndTemplates.Count > 0

                         && m_regularExpCategoryAndTemplates.ContainsKey(Category))
                    {
                        Dictionary<string, RegularExpressionDetails> templates = m_regularExpCategoryAndTemplates[Category];
                        if (templates != null && templates.Count > 0 && templates.ContainsKey(Template_Name))
                        {
                            regularExpressionDetails = templates[Template_Name];
                            Expression = regularExpressionDetails.Expression;
                            // The expression is stored as an XML attribute, so "&amp;" is turned
                            // back into "&" before it is used as a pattern.
                            Expression = ReplaceXMlReserverCharsWithNormalChars(Expression);
                        }
                    }
                }



                // No expression means no filters, so an empty builder is returned.
                if (!string.IsNullOrEmpty(Expression))
                {
                    if (GetFieldNamesToSearchInEvent != null)
                    {
                        // The subscriber receives the selected template's details and decides
                        // which fields to search.
                        fieldNames = GetFieldNamesToSearchInEvent(regularExpressionDetails);
                    }

                    // Fallback: the same expression filter is added for every field from
                    // IndexAttribute.xml, so three fields give three filters.
                    if (fieldNames == null || fieldNames.Count == 0)
                    {
                        if (m_searchFields != null && m_searchFields.Count > 0)
                        {

                            foreach (AdvanceSearchPresenter.SearchField field_name in m_searchFields)
                            {
                                objQueryBuilderClass.AddTextFilterToFiltersList(field_name.Name, Expression, null, "1", MessagingItemType.MAIL, FilterType.None);
                            }
                        }
                    }
                    else
                    {
                        foreach (string field_name in fieldNames)
                        {
                            objQueryBuilderClass.AddTextFilterToFiltersList(field_name, Expression, null, "1", MessagingItemType.MAIL, FilterType.None);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("PreDefinedSearchPresenter->GenerateQueryBuilderClass:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("PreDefinedSearchPresenter->GenerateQueryBuilderClass:: StackTrace:'" + ex.StackTrace + "'");
            }

            return objQueryBuilderClass;
        }

        /// <summary>
        /// Returns null for null or empty input; otherwise only "&amp;amp;" is decoded, so
        /// "x&amp;amp;y" becomes "x&amp;y" and other entities such as "&amp;lt;" stay as written.
        /// </summary>
        private string ReplaceXMlReserverCharsWithNormalChars(string str)
        {
            string Norstr = null;
            try
            {
                if (!string.IsNullOrEmpty(str))
                {
                    if (str.Contains("&amp;"))
                    {
                        Norstr = str.Replace("&amp;", "&");
                    }
                    else
                    {
                        Norstr = str;
                    }

                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("PreDefinedSearchPresenter->ReplaceXMlReserverCharsWithNormalChars:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("PreDefinedSearchPresenter->ReplaceXMlReserverCharsWithNormalChars:: StackTrace:'" + ex.StackTrace + "'");
            }

            return Norstr;
        }
    }

    /// <summary>
    /// One template as read from PreDefinedSearch.xml: its category name, template name and the
    /// Expression attribute text, which GenerateQueryBuilderClass decodes before use.
    /// </summary>
    public class RegularExpressionDetails
    {
        public string Category;
        public string TemplateName;
        public string Expression;
    }
}
