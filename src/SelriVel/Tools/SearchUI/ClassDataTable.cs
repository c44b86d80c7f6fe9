/*
 * Builds a DataTable at run time and fills its rows by reflection. CreateDataTable takes its
 * columns from the public fields of one object and from the header list that a decrypted XML file
 * gives for the other object's runtime type name. It returns the table and that header dictionary,
 * but it does not store the table. The row methods (AddDataTableRow, InsertRowAt, RemoveRowAt)
 * work on m_dataTable, so a table must first be assigned through DataTableForBinding. Each new row
 * goes through createDataRow and InsertValuesInDataTableRow, which pick an image byte array, a
 * field value or a property value for each column. Errors are logged through
 * SearchUserControl.LogError and turned into false or null results instead of being thrown.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Reflection;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Xml;
using TORTEZA.SysMessagingItems;
using TORTEZA.MailExaminerCommon;

namespace SelriVel.Tools.SearchUI
{
    /// <summary>
    /// Subclasses can override getCheckBoxValue, tryGetPropertyValue and tryGetFieldValue to change
    /// how each cell of a row is filled.
    /// </summary>
    public class ClassDataTable
    {
        #region Private variables

        /// <summary>
        /// Passed as the class name in every log entry this class writes.
        /// </summary>
        private const string CLASS_NAME = "ClassDataTable";

        protected DataTable m_dataTable;
        /// <summary>
        /// When true, CreateDataTable puts a bool "CheckAll" column first, and
        /// InsertValuesInDataTableRow writes getCheckBoxValue into column index 0. The flag must
        /// have the same value when the table is built and when rows are filled; otherwise index 0
        /// would be the first field column.
        /// </summary>
        private bool m_addCheckBoxColumn;

        #endregion Private variables

        #region Private Properties

        public bool AddCheckBoxColumn
        {
            get { return m_addCheckBoxColumn; }
            set { m_addCheckBoxColumn = value; }
        }


        /// <summary>
        /// Backing access to m_dataTable, the table that createDataRow, RemoveRowAt and InsertRowAt
        /// read. While it is null, createDataRow returns null and no row can be added.
        /// </summary>
        protected DataTable DataTableForBinding
        {
            get
            {
                return m_dataTable;
            }
            set { m_dataTable = value; }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Fills a detached row column by column, including the CheckAll column. A null value is
        /// never written, so a column keeps its default, or the value from getCheckBoxValue, when
        /// nothing is found. An exception in one column is logged with that column's name, and the
        /// loop goes on to the next column. For that reason the method still returns true when some
        /// cells failed; it returns false only if something fails outside the loop.
        /// </summary>
        internal bool InsertValuesInDataTableRow(ref DataRow p_dataRow, object p_objToInsertWithAllValues, object p_objWithPartialValues)
        {
            String l_columnName = null;
            try
            {
                if (AddCheckBoxColumn)
                {
                    // The check value goes in first. A CheckAll field or property found later in
                    // the loop would overwrite it.
                    p_dataRow[0] = getCheckBoxValue(p_objToInsertWithAllValues);
                }
                bool l_isImageColumn = false;
                foreach (DataColumn l_dataColumnItem in p_dataRow.Table.Columns)
                {
                    l_columnName = l_dataColumnItem.ColumnName;
                    l_isImageColumn = false;
                    try
                    {
                        object l_columnObject = null;

                        //For Creating an Image Column
                        if (MessageClass.m_HeaderColNamesAndTheirImages != null && MessageClass.m_HeaderColNamesAndTheirImages.Count > 0 && MessageClass.m_HeaderColNamesAndTheirImages.ContainsKey(l_columnName))
                        {
                            // The column is named in the shared image map. Once this flag is set,
                            // the field and property lookup below is skipped for this column, even
                            // when nothing is written here.
                            l_isImageColumn = true;
                            l_columnObject = MessageClass.m_HeaderColNamesAndTheirImages[l_columnName];

                            // This is an exact type match, so a subclass of Mail does not qualify.
                            // For any other type the image cell is left at its default.
                            if (p_objWithPartialValues.GetType() == typeof(TORTEZA.SysMessagingItems.Mail))
                            {
                                Object l_boolItem = tryGetPropertyValue(p_objWithPartialValues, l_columnName);
                                bool l_isTrue;
                                // The property value is turned into a string and parsed. Only text
                                // such as "True" or "true" gives true; null, a missing property or
                                // a non-boolean value gives false.
                                Boolean.TryParse(Convert.ToString(l_boolItem), out l_isTrue);
                                Image l_image = null;

                                if (l_isTrue)
                                {
                                    if (l_columnObject != null)
                                    {
                                        l_image = (Image)l_columnObject;
                                    }
                                    if (l_columnObject != null)
                                    {
                                        // The mapped image becomes a byte array so that it fits a
                                        // byte[] column. Its own RawFormat is passed as the
                                        // fallback format.
                                        l_columnObject = imageToByteArray(l_image, l_image.RawFormat);
                                    }
                                }
                                else
                                {
                                    // When the flag is false, no image is stored for this row.
                                    l_columnObject = null;
                                }
                                p_dataRow[l_dataColumnItem] = l_columnObject;
                            }
                        }
                        if (!l_isImageColumn)
                        {
                            // The public field of the full object comes first. Example: if both
                            // objects expose Subject and the field holds a non-null value, the
                            // field's value is used.
                            if (p_objToInsertWithAllValues != null)
                            {
                                l_columnObject = tryGetFieldValue(p_objToInsertWithAllValues, l_columnName);
                            }
                            if (l_columnObject == null)
                            {
                                // The property of the partial object is used only when no non-null
                                // field value was found.
                                l_columnObject = tryGetPropertyValue(p_objWithPartialValues, l_columnName);
                            }
                            if (l_columnObject != null)
                                p_dataRow[l_dataColumnItem] = l_columnObject;
                        }
                    }
                    catch (Exception l_ex)
                    {
                        SearchUserControl.LogError(CLASS_NAME, "InsertValuesInDataTableRow:  dataColumn: " + l_columnName, l_ex);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "InsertValuesInDataTableRow", ex);
                return false;
            }
            finally
            {
                p_objWithPartialValues = null;
            }
        }

        /// <summary>
        /// Saves the image into memory in the known format that matches its RawFormat, or else in
        /// DefaultFormat. It returns null for a null image, and also when saving fails, after
        /// logging the error.
        /// </summary>
        private static byte[] imageToByteArray(Image imageIn, System.Drawing.Imaging.ImageFormat DefaultFormat)
        {
            try
            {
                if (imageIn != null)
                {
                    MemoryStream ms = new MemoryStream();
                    {
                        if (imageIn.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Png))
                            imageIn.Save(ms, imageIn.RawFormat);

                        else if (imageIn.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Bmp))
                            imageIn.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
                        else if (imageIn.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Emf))
                            imageIn.Save(ms, System.Drawing.Imaging.ImageFormat.Emf);
                        else if (imageIn.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Exif))
                            imageIn.Save(ms, System.Drawing.Imaging.ImageFormat.Exif);
                        else if (imageIn.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Gif))
                            imageIn.Save(ms, System.Drawing.Imaging.ImageFormat.Gif);
                        else if (imageIn.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Icon))
                            imageIn.Save(ms, System.Drawing.Imaging.ImageFormat.Icon);
                        else if (imageIn.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Jpeg))
                            imageIn.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                        else if (imageIn.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Png))
                            imageIn.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                        else if (imageIn.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Tiff))
                            imageIn.Save(ms, System.Drawing.Imaging.ImageFormat.Tiff);
                        else
                            imageIn.Save(ms, DefaultFormat);

                        return ms.ToArray();
                    }
                }

                return null;
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "imageToByteArray", ex);
            }
            finally
            {
                imageIn = null;
            }
            return null;
        }

        /// <summary>
        /// The base version always returns false, so every row starts unchecked unless a subclass
        /// overrides this method.
        /// </summary>
        protected virtual bool getCheckBoxValue(object p_objToInsertWithAllValues)
        {
            try
            {
                return false;
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "getCheckBoxValue", ex);
                return false;
            }
            finally
            {
                p_objToInsertWithAllValues = null;
            }
        }

        /// <summary>
        /// Looks up a public property by its exact, case-sensitive name through GetProperty. It
        /// returns null when the object is null, when no such property exists, or when reading it
        /// throws (that case is logged).
        /// </summary>
        protected virtual object tryGetPropertyValue(object p_objectToInsert, string p_propertyName)
        {
            Object l_attribVal = null;
            try
            {
                PropertyInfo l_propInfo = GetProperty(p_objectToInsert, p_propertyName);
                if (l_propInfo != null && string.Equals(p_propertyName, l_propInfo.Name, StringComparison.OrdinalIgnoreCase))
                {
                    l_attribVal = l_propInfo.GetValue(p_objectToInsert, null);
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "tryGetPropertyValue", ex);
            }
            return l_attribVal;
        }

        /// <summary>
        /// Reads a public field by its exact name. A null object throws inside the try block and is
        /// logged, so the result is null; InsertValuesInDataTableRow checks for null before
        /// calling.
        /// </summary>
        protected virtual object tryGetFieldValue(object p_objectToInsert, string p_fieldName)
        {
            Object l_attribVal = null;
            try
            {
                FieldInfo l_fieldInfo = p_objectToInsert.GetType().GetField(p_fieldName);
                if (l_fieldInfo != null && string.Equals(p_fieldName, l_fieldInfo.Name, StringComparison.OrdinalIgnoreCase))
                {
                    l_attribVal = l_fieldInfo.GetValue(p_objectToInsert);
                }

            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "tryGetFieldValue", ex);
            }
            return l_attribVal;
        }

        /// <summary>
        /// p_success becomes true only after the row was built and Rows.Add accepted it. If the
        /// table is missing, filling fails or Add throws (for example a constraint violation), it
        /// stays false and the error is logged.
        /// </summary>
        protected void AddDataTableRow(object p_objResult, object p_objToAdd, out bool p_success)
        {
            p_success = false;
            try
            {
                try
                {
                    DataRow l_dataRow = createDataRow(p_objResult, p_objToAdd);
                    if (l_dataRow != null)
                    {
                        m_dataTable.Rows.Add(l_dataRow);
                        p_success = true;
                    }
                }
                catch (Exception ex)
                {
                    SearchUserControl.LogError(CLASS_NAME, "AddDataTableRow", ex);
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "AddDataTableRow", ex);
            }
            finally
            {
                p_objResult = null;
                p_objToAdd = null;
            }
        }

        /// <summary>
        /// NewRow gives a detached row with the table's columns and default values, and this row is
        /// then filled. Setting l_dataRow to null in finally does not change the value that is
        /// already being returned.
        /// </summary>
        protected DataRow createDataRow(object p_objResult, object p_objToAdd)
        {
            DataRow l_dataRow = null;
            try
            {
                // With no bound table, null is returned, and callers treat that as failure.
                if (m_dataTable == null)
                    return l_dataRow;

                l_dataRow = m_dataTable.NewRow();
                if (InsertValuesInDataTableRow(ref l_dataRow, p_objResult, p_objToAdd))
                {
                    return l_dataRow;
                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "createDataRow", ex);
                return null;
            }
            finally
            {
                l_dataRow = null;
            }
        }

        /// <summary>
        /// Returns false, after logging, when the index is out of range or no table is bound.
        /// </summary>
        protected bool RemoveRowAt(int p_index)
        {
            bool l_retVal = false;
            try
            {
                m_dataTable.Rows.RemoveAt(p_index);
                l_retVal = true;
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "RemoveRowAt", ex);
                l_retVal = false;
            }
            return l_retVal;
        }

        /// <summary>
        /// Same as AddDataTableRow, but the row goes to p_index. DataRowCollection.InsertAt adds
        /// the row at the end when p_index is greater than the row count.
        /// </summary>
        protected bool InsertRowAt(object p_objResult, object p_objToAdd, int p_index)
        {
            bool l_retVal = false;
            try
            {
                try
                {
                    DataRow l_dataRow = createDataRow(p_objResult, p_objToAdd);
                    if (l_dataRow != null)
                    {
                        m_dataTable.Rows.InsertAt(l_dataRow, p_index);
                        l_retVal = true;
                    }
                }
                catch (Exception ex)
                {
                    SearchUserControl.LogError(CLASS_NAME, "InsertRowAt", ex);
                    l_retVal = false;
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "InsertRowAt", ex);
                l_retVal = false;
            }
            finally
            {
                p_objResult = null;
                p_objToAdd = null;
            }
            return l_retVal;
        }

        #endregion Private Methods

        #region Create DataTable at run-time

        /// <summary>
        /// p_objWithPartialValues must not be null: its type name is read before the try block.
        /// That name is also the table name and the XML element that ReadXML looks up. Columns are
        /// added in this order: CheckAll (optional), then each public field of p_objWithAllValues
        /// as an object column, then each XML property that exists on the partial object.
        /// </summary>
        internal virtual DataTable CreateDataTable(object p_objWithAllValues, object p_objWithPartialValues, out Dictionary<string, GridViewHeaderDetails> p_dictionary)
        {
            String className = p_objWithPartialValues.GetType().Name;
            DataTable l_dataTable = new DataTable(className);
            p_dictionary = null;

            DataColumn l_dataColumn = null;

            if (m_addCheckBoxColumn)
            {
                l_dataColumn = new DataColumn("CheckAll", typeof(bool));
                l_dataColumn.DefaultValue = null;
                l_dataTable.Columns.Add(l_dataColumn);
                l_dataColumn = null;
            }
            FieldInfo[] l_field = null;
            try
            {
                if (p_objWithAllValues != null)
                {
                    l_field = p_objWithAllValues.GetType().GetFields();
                    foreach (var field in l_field)
                    {
                        // Field columns have type object and default to an empty string.
                        l_dataColumn = new DataColumn(field.Name, typeof(object));
                        l_dataColumn.DefaultValue = string.Empty;
                        l_dataTable.Columns.Add(l_dataColumn);
                        l_dataColumn = null;
                    }
                }
                // The dictionary holds every header entry read for this type, including entries
                // that get no column because the property is missing.
                p_dictionary = ReadXML(className);
                foreach (KeyValuePair<String, GridViewHeaderDetails> item in p_dictionary)
                {
                    try
                    {
                        // A column whose name is already in use makes Add throw. The inner catch
                        // logs that error and skips only this header entry.
                        if (HasProperty(p_objWithPartialValues, item.Key))
                        {
                            // GetType maps only "string" and "byte[]", ignoring case. Any other
                            // DataType text becomes a string column.
                            Type dataType = GetType(item.Value.DataType);
                            l_dataColumn = new DataColumn(item.Key, dataType);
                            if (dataType == typeof(string))
                            {
                                l_dataColumn.DefaultValue = string.Empty;
                            }
                            else if (dataType == typeof(Byte[]))
                            {
                                // Image columns default to null, not to an empty string.
                                l_dataColumn.DefaultValue = null;
                            }
                            else
                            {
                                l_dataColumn.DefaultValue = string.Empty;
                            }
                            l_dataTable.Columns.Add(l_dataColumn);
                            l_dataColumn = null;
                        }
                    }
                    catch (Exception ex)
                    {
                        SearchUserControl.LogError(CLASS_NAME, "CreateDataTable", ex);
                    }
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "CreateDataTable", ex);
            }
            finally
            {
                l_field = null;
            }
            return l_dataTable;
        }

        /// <summary>
        /// Converts the DataType text from the XML into a column type. If the text is null, ToLower
        /// throws, the error is logged, and null is returned.
        /// </summary>
        private Type GetType(String ColumnType)
        {
            Type l_type = null;
            try
            {
                switch (ColumnType.ToLower())
                {
                    case "string":
                        l_type = typeof(string);
                        break;
                    case "byte[]":
                        l_type = typeof(byte[]);
                        break;
                    default:
                        l_type = typeof(string);
                        break;
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "GetType", ex);
            }
            return l_type;
        }

        /// <summary>
        /// Reads the header list for p_name from the file named in
        /// MessageClass.m_gridViewHeadersXMLFileName. It returns an empty dictionary when the
        /// decrypted text is empty or reading fails.
        /// </summary>
        private Dictionary<String, GridViewHeaderDetails> ReadXML(String p_name)
        {
            Dictionary<String, GridViewHeaderDetails> l_dictionary = new Dictionary<string, GridViewHeaderDetails>();
            try
            {
                FileProtection fp = new FileProtection();
                String decryptedXmlString = fp.DecryptXMLFile(MessageClass.m_gridViewHeadersXMLFileName);
                if (!String.IsNullOrEmpty(decryptedXmlString))
                {
                    XmlDocument l_document = new XmlDocument();
                    // With no resolver, LoadXml does not fetch external DTDs or entities
                    // referenced by the document.
                    l_document.XmlResolver = null;
                    l_document.LoadXml(decryptedXmlString);

                    // Selects the Property elements under any element named p_name below the
                    // Headers root. Example: <Headers><Grid><Mail><Property name="Subject"
                    // DataType="string">Subject</Property></Mail></Grid></Headers> gives one entry
                    // keyed "Subject" when p_name is "Mail".
                    XmlNodeList l_nodelist = l_document.SelectNodes("Headers//" + p_name + "/Property");
                    GridViewHeaderDetails l_details;
                    foreach (XmlNode node in l_nodelist)
                    {
                        l_details = new GridViewHeaderDetails();
                        // The element text is the display name; the name and DataType attributes
                        // give the column name and type.
                        l_details.ColumnDispName = node.InnerText;
                        l_details.ColumnName = node.Attributes["name"].Value;
                        l_details.DataType = node.Attributes["DataType"].Value;
                        // A missing attribute or a repeated name throws here. The loop stops, the
                        // error is logged, and only the entries read so far are returned.
                        l_dictionary.Add(node.Attributes["name"].Value, l_details);
                        l_details = null;
                    }
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "ReadXMLError in reading XML file (\"GridViewHeaders.xml\") at path" + MessageClass.m_gridViewHeadersXMLFileName, ex);
            }
            return l_dictionary;
        }
        #endregion

        #region Check Property
        /// <summary>
        /// True only when GetProperty finds a public property with this exact name.
        /// </summary>
        public bool HasProperty(object objectToCheck, string propertyName)
        {
            try
            {
                return GetProperty(objectToCheck, propertyName) != null;
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "HasProperty", ex);
                return false;
            }
        }

        /// <summary>
        /// Type.GetProperty(string) looks for public properties with a case-sensitive name. An
        /// ambiguous match throws; that error is logged and null is returned, as it is for a null
        /// object.
        /// </summary>
        public PropertyInfo GetProperty(object objectToCheck, string propertyName)
        {
            try
            {
                if (objectToCheck == null)
                {
                    return null;
                }
                Type objectType = objectToCheck.GetType();
                return objectType.GetProperty(propertyName);
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "GetProperty", ex);
                return null;
            }
        }
        #endregion

        #region Nested classes

        /// <summary>
        /// Holds one Property entry from the headers XML: the column name from the name attribute,
        /// the display text from the element, and the DataType text that GetType maps to a column
        /// type.
        /// </summary>
        public class GridViewHeaderDetails
        {
            internal string ColumnName;
            internal string ColumnDispName;
            internal string DataType;
        }

        #endregion Nested classes
    }
}
