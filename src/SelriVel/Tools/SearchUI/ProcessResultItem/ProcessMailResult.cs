using System;
using System.IO;
using System.Windows.Forms;
using TORTEZA.SysMessagingItems;



namespace SelriVel.Tools.SearchUI.ProcessResultItem
{
    /// <summary>
    /// Mail-specific result handling. Names it does not handle fall through to the base class.
    /// </summary>
    internal class ProcessMailResult : ProcessResultItem
    {
        private const string CLASS_NAME = "ProcessMailResult";

        /// <summary>
        /// This is the main function which fetch the requested information
        /// </summary>
        protected override object tryGetPropertyValue(object p_objectToInsert, string p_propertyName)
        {
            object objResult = string.Empty;
            try
            {
                if (string.IsNullOrEmpty(p_propertyName))
                    return objResult;//Found Nothing to Look for;

                //Get the current action for the current object
                string action = p_propertyName.ToUpper();
                // Matching is done on the upper-cased name, so "senderEmailAddress" and
                // "SENDEREMAILADDRESS" both reach the first case.
                switch (action)
                {
                    case "SENDEREMAILADDRESS":
                        return GetFromValue(p_objectToInsert);


                    default:
                        return base.tryGetPropertyValue(p_objectToInsert, p_propertyName);
                }
            }
            catch (Exception exc)
            {
                // On failure the caller gets an empty string, not null.
                SearchUserControl.LogError(CLASS_NAME, "tryGetPropertyValue", exc);
            }
            return objResult;
        }

        /// <summary>
        /// This function is used to get the From field of the given Mail Object. 
        /// It first try to find out the email address. If it can not find email address, returns display name
        /// </summary>
        private string GetFromValue(object p_objToAdd)
        {
            string strValueToReturn = string.Empty ;
            Mail objMail = null;

            try
            {
                // Anything other than a Mail, including null, yields an empty string.
                if (!(p_objToAdd is Mail))
                    return strValueToReturn;
                
                objMail= (Mail)p_objToAdd;
                // The address takes precedence. The name is used only when the address is null or
                // empty, and if both are empty the result is an empty string.
                if (!string.IsNullOrEmpty(objMail.SenderEmailAddress))
                    strValueToReturn = objMail.SenderEmailAddress;
                else if (!string.IsNullOrEmpty(objMail.SenderName))
                    strValueToReturn = objMail.SenderName;                

            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "GetFromValue", exp);
            }

            finally
            {
                p_objToAdd = null;
                objMail = null;
            }
            return strValueToReturn;
        }

        internal override bool TryFetchObject(int p_index, out object p_objResult, out object p_objToAdd)
        {
            bool retVal = false;
            FileInfo objFi = null;

            p_objResult = null;
            p_objToAdd = null;
            try
            {
                // The base fetch runs first. The cleanup below only looks at what it returned.
                retVal = base.TryFetchObject(p_index, out p_objResult, out p_objToAdd);

                if (p_objToAdd != null && p_objToAdd is Mail)
                {
                    //If the data is from email unique file path, As it is temporary converted user can not explore 
                    //the file, so delete it
                    string filePath = ((Mail)p_objToAdd).m_strEMLFilePath;
                    if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
                    {
                        objFi = new FileInfo(filePath);
                        // Only files that sit directly in the conversion folder are removed. This
                        // is an exact, case-sensitive string comparison, so a path in a subfolder
                        // or one that differs in case or trailing separator is kept.
                        if (objFi.DirectoryName.Equals(MessageClass.str_DestinationPath))
                        {
                            DeleteFile(filePath);
                        }
                    }
                    filePath = null;
                }
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "TryFetchObject", exp);
                // Any failure, including one during cleanup, reports the fetch as unsuccessful.
                retVal = false;
            }

            return retVal;      
        }

        /// <summary>
        /// Deletes file at the specified path
        /// </summary>
        internal void DeleteFile(string FilePath)
        {
            // Errors while deleting are swallowed, so a locked file is simply left behind.
            try
            {
                if (File.Exists(FilePath))
                {
                    File.Delete(FilePath);
                }
            }
            catch(Exception)
            {
            }
        }

        /// <summary>
        ///  This function will Check or uncheck all the rows attached with this grid as par the Check variable value
        /// It will work for a particular tab page
        /// </summary>
        /// <param name="p_TabPage"> The tab page in which has to check unckeck all</param>
        /// <param name="p_CheckState">  If True : It will check all; False : it will uncheck all</param>
        internal void CheckOrUncheckAll(TabPage p_TabPage, bool p_CheckState)
        {
            try
            {
                // Expects the grid to be the tab page's first control. Otherwise the cast yields
                // null and the next line throws, which is logged below.
                TreeListViewForResults objTreeListView = p_TabPage.Controls[0] as TreeListViewForResults;
                if (objTreeListView.m_DataTableWithPaging.CheckedRows == null)
                {
                    if (p_CheckState)
                    {                        
                        // A fresh copy of the mail row IDs is made, so later edits to CheckedRows
                        // do not alter m_CheckRowIDForMail.
                        objTreeListView.m_DataTableWithPaging.CheckedRows = new System.Collections.ArrayList(m_CheckRowIDForMail);                        
                    }
                    else
                    {                        
                        objTreeListView.m_DataTableWithPaging.CheckedRows = null;
                    }
                }
                else
                {
                    if (p_CheckState)
                    {
                        objTreeListView.m_DataTableWithPaging.CheckedRows.Clear();
                        objTreeListView.m_DataTableWithPaging.CheckedRows = null;
                        objTreeListView.m_DataTableWithPaging.CheckedRows = new System.Collections.ArrayList(m_CheckRowIDForMail);
                    }
                    else
                    {
                        objTreeListView.m_DataTableWithPaging.CheckedRows.Clear();
                        objTreeListView.m_DataTableWithPaging.CheckedRows = null;
                    }
                }

                // The visible cells are updated to match. A failure on one row is logged and the
                // remaining rows are still processed.
                for (int i = 0; i < objTreeListView.m_treeListView.Rows.Count; i++)
                {
                    try
                    {
                        if (p_CheckState)
                            objTreeListView.m_treeListView.Rows[i].Cells[0].Value = CheckState.Checked;
                        else
                            objTreeListView.m_treeListView.Rows[i].Cells[0].Value = CheckState.Unchecked;
                    }
                    catch (Exception ex)
                    {
                        SearchUserControl.LogError(CLASS_NAME, "CheckOrUncheckAll", ex);
                    }
                }

                objTreeListView.m_treeListView.Update();
                objTreeListView.m_treeListView.Refresh();
            }
            catch (Exception exc)
            {
                SearchUserControl.LogError(CLASS_NAME, "CheckOrUncheckAll", exc);
            }
        }
    }
}
