/*
 * Specializes result processing for contact hits by handing table building and row filling to
 * outside handlers. While no table exists, CreateDataTable makes one named after the displayed
 * object's type, fires OnCreateView, and then asks OnCreateDataTable for the table it returns;
 * once a table exists, it only fires OnCreateView. AddDataTableRow gathers the named fields of the
 * raw hit into a name-to-value map. It passes that map, with the object to show, to the base row
 * callback.
 */
using System;
using System.Collections.Generic;
using System.Data;

using SelriVel.Tools.SearchUI;

namespace SelriVel.Tools.SearchUI.ProcessResultItem
{
    class ProcessContactResult : ProcessResultItem
    {
        private const string CLASS_NAME = "ProcessContactResult";

        #region Events
        /// <summary>
        /// Receives the object to display and returns the table to use; with no handler attached,
        /// CreateDataTable returns null.
        /// </summary>
        internal delegate DataTable EventCreateDataTable(object p_objWithPartialValues);
        internal event EventCreateDataTable OnCreateDataTable;

        internal delegate void CreateView(DataTableWithPaging p_dataTableWithPaging);
        internal event CreateView OnCreateView;
        #endregion

        internal override DataTable CreateDataTable(object p_objWithAllValues, object p_objWithPartialValues, out Dictionary<string, ClassDataTable.GridViewHeaderDetails> p_dictionary)
        {
            DataTable dt = null;
            // p_dictionary stays null on every path, so callers get no visible-column details from
            // this class.
            p_dictionary = null;
            try
            {
                // The load loop assigns the returned value to m_dataTable, which replaces the
                // table created on the next lines.
                if (m_dataTable == null)
                {
                    String tblName = p_objWithPartialValues.GetType().Name;
                    m_dataTable = new DataTable(tblName);
                    m_dataTable.TableName = tblName;
                    if (OnCreateView != null)
                    {
                        OnCreateView(this);
                    }
                    if (OnCreateDataTable != null)
                    {
                        dt = OnCreateDataTable(p_objWithPartialValues);
                    }
                    if (dt != null)
                    {
                        dt.TableName = tblName;
                    }
                }
                else
                {
                    // When a table already exists, only the view is refreshed and null is
                    // returned, which lets the load loop call this with null arguments.
                    if (OnCreateView != null)
                    {
                        OnCreateView(this);
                    }
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "CreateDataTable", ex);
            }
            finally
            {
                p_objWithAllValues = null;
                p_objWithPartialValues = null;
            }
            return dt;
        }

        protected override bool AddDataTableRow(object p_objResult, object p_objToAdd, int p_index)
        {
            bool success = false;
            Dictionary<string, object> extraFieldValues = null;
            string key = null;
            object extraCellValue = null;
            try
            {
                extraFieldValues = new Dictionary<string, object>();
                if (ColumnsToHide == null)
                {
                    // When it is not set beforehand, the field names are taken from the hit,
                    // whose fields are read below.
                    ColumnsToHide = getAllFieldNames(p_objResult);
                }

                // ColumnsToHide stays set after the first row, so later rows read the same field
                // names taken from the first hit until the load loop clears it.
                foreach (string field in ColumnsToHide)
                {
                    try
                    {
                        key = field;
                        extraCellValue = tryGetFieldValue(p_objResult, field);
                        extraFieldValues.Add(key, extraCellValue);
                    }
                    catch (Exception ex)
                    {
                        // A field that cannot be read is logged and skipped, and the remaining
                        // fields still go into the map.
                        SearchUserControl.LogError(CLASS_NAME, "AddDataTableRow, adding extraColumns.", ex);
                    }
                    finally
                    {
                        key = null;
                        extraCellValue = null;
                    }
                    
                }

                // The base callback builds the row, and its result is what this method returns.
                success = m_OnAddDataTableRow(p_objToAdd, extraFieldValues, p_index);
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "AddDataTableRow", ex);
                success = false;
            }
            finally
            {
                p_objResult = null;
                p_objToAdd = null;
                extraFieldValues = null;
            }
            return success;
        }
    }// end of class	

}
