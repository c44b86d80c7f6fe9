/*
 * Supplies display values for attachment search results and handles the check-box state of their
 * result grid. tryGetPropertyValue upper-cases the requested property name and sends FILENAME and
 * FILESIZE to the helpers here; every other name goes to the base class. File names come from the
 * attachment name or "Untitled"; embedded messages get a ".eml" name, falling back to the message
 * subject. Exceptions are logged through SearchUserControl.LogError and turned into a default
 * value, so callers never see them. The two check methods act on the TreeListViewForResults that
 * is the first control of a tab page and on the CheckedRows list of its paging table.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using TORTEZA.SysMessagingItems;
using PrinoVex.ISearch;


namespace SelriVel.Tools.SearchUI.ProcessResultItem
{
    /// <summary>
    /// This class is used to process the search Results for Attachment search type
    /// </summary>
    public class ProcessAttachmentResult : ProcessResultItem
    {
        /// <summary>
        /// Source name passed to SearchUserControl.LogError with every logged error.
        /// </summary>
        private const string CLASS_NAME = "ProcessAttachmentResult";
        /// <summary>
        /// CHECK_AND_ADD_DEFAULT appends ".eml" only when the name has no extension;
        /// REPLACE_ANY_WAY swaps any extension for ".eml".
        /// </summary>
        private enum enum_AddExtensionType
        {
            CHECK_AND_ADD_DEFAULT,
            REPLACE_ANY_WAY,
        }


        #region Functions

        /// <summary>
        /// This is the main function which fetch the requested information
        /// </summary>
        protected override object tryGetPropertyValue(object p_objectToInsert, string p_propertyName)
        {
            // Stays null, so an empty property name or a caught exception gives the caller null.
            object objResult =  null;
            try
            {
                if (string.IsNullOrEmpty(p_propertyName))
                    return objResult;//Found Nothing to Look for;

                //Get the current action for the current object
                string action = p_propertyName.ToUpper();
                // Matching is on the upper-cased name, so "FileName" and "filesize" also match.
                switch (action)
                {
                    case "FILENAME":
                        return GetFileNameForEmbededFile(p_objectToInsert);                       

                    case "FILESIZE":
                        return CalCulateSizeOfAttachment(p_objectToInsert);          

                    default:
                        return base.tryGetPropertyValue(p_objectToInsert, p_propertyName);
                }
            }
            catch (Exception exc)
            {
                SearchUserControl.LogError(CLASS_NAME, "tryGetPropertyValue", exc);
            }
            return objResult;
        }      

        /// <summary>
        /// Returns the size in kilobytes as a string, using integer division by 1024 that rounds
        /// down. It returns "0" for a non-Attachment, for an embedded message that is not a Mail,
        /// for a zero file size, or after a caught exception.
        /// </summary>
        private string CalCulateSizeOfAttachment(object p_objToAdd)
        {
            Attachment objAttch = null;
            string strSize = "0";

            try
            {
                if (!(p_objToAdd is Attachment))
                    return strSize;
                objAttch = (Attachment)p_objToAdd;

                if (objAttch.IsEmbeded)
                {
                    Mail objMail = null;
                    try
                    {
                        if (objAttch.EmbeddedMessage is Mail)
                        {
                            // For embedded mail no lower bound is applied: a Size of 800 gives
                            // "0", and 3000 gives "2".
                            objMail = (Mail)objAttch.EmbeddedMessage;                                                       
                            if (objMail != null)
                                return System.Convert.ToString(objMail.Size / 1024);
                        }
                        
                        return strSize;
                    }
                    finally
                    {
                        objMail = null;
                    }
                }
                else
                {
                    if (objAttch.FileSize == 0)
                        return strSize;

                    // Non-zero sizes below 1 KB are raised to "1": 500 bytes gives "1", 2047 gives
                    // "1" and 2048 gives "2".
                    return System.Convert.ToString(objAttch.FileSize / 1024) == "0" ? "1" : System.Convert.ToString(objAttch.FileSize / 1024);
                }

            }
            catch (Exception exc)
            {
                SearchUserControl.LogError(CLASS_NAME, "CalCllateSizeOfAttachment", exc);
            }
            finally
            {
                p_objToAdd = null;
                objAttch = null;
            }
            return strSize;
        }

        /// <summary>
        /// This function is used to get the File Name of the supplied Embeded File.
        /// </summary>
        private string GetFileNameForEmbededFile(object p_objToAdd)
        {
            // Returned unchanged for null input, for a non-Attachment, or when an exception occurs
            // before the name is read.
            string strFileName = string.Empty;
            Attachment objAttch = null;

            try
            {
                if (p_objToAdd == null)
                    return strFileName;

                if (!(p_objToAdd is Attachment))
                {
                    // A wrong input type is logged as an error but not thrown.
                    string errorMsg = "Can not handle attachment of type : " + p_objToAdd.GetType();
                    SearchUserControl.LogError (CLASS_NAME, "GetFileNameForEmbededFile" , new Exception(errorMsg));
                    errorMsg = null;
                    return strFileName;
                }

                objAttch = (Attachment)p_objToAdd;
                strFileName = objAttch.FileName;
                // A missing name becomes "Untitled", so non-embedded attachments always get some
                // name; an embedded message falls back to its subject below.
                if (string.IsNullOrEmpty(strFileName) && !objAttch.IsEmbeded)
                    strFileName = "Untitled";

                // For an embedded message, any extension is replaced, so "Report.msg" becomes
                // "Report.eml". An empty name stays empty, because InitializeFileName leaves empty
                // input alone, and that empty result triggers the subject fallback below.
                if (objAttch.IsEmbeded)
                {
                    //First try to get the filename from attachment data
                    strFileName = InitializeFileName(strFileName,enum_AddExtensionType.REPLACE_ANY_WAY);

                    //If file name is null from above troy to get subject
                    if (string.IsNullOrEmpty(strFileName))
                    {
                        // If the embedded message is not a Mail, the cast throws; the exception is
                        // logged and the empty name is returned. The subject is cleaned and given
                        // ".eml" only if it has no extension, so "Q3/plan" becomes "Q3_plan.eml".
                        // A subject with a dot, such as "v1.2 notes", counts as already having an
                        // extension and is left without ".eml".
                        Mail objMail = (Mail)objAttch.EmbeddedMessage;
                        strFileName = objMail.Subject;
                        strFileName = InitializeFileName(strFileName, enum_AddExtensionType.CHECK_AND_ADD_DEFAULT);
                    }                                      
                }

            }
            catch (Exception exc)
            {
                SearchUserControl.LogError(CLASS_NAME, "GetFileNameForEmbededFile", exc);
            }
            finally
            {
                p_objToAdd = null;
                objAttch = null;
            }
            return strFileName;
        }

        /// <summary>
        /// This function initializes the File Name , removes any invalid char and adds suitable extension
        /// </summary>
        private string InitializeFileName(string p_fileName, enum_AddExtensionType p_addExtensionType)
        {
            try
            {
                if (!string.IsNullOrEmpty(p_fileName))
                {
                    // Trailing NUL characters are stripped before the invalid-character pass, so
                    // they do not become trailing underscores.
                    p_fileName = p_fileName.TrimEnd('\0');                                              

                    // Separators are among the invalid characters, so after this step
                    // Path.GetFileNameWithoutExtension below only drops the extension.
                    p_fileName = RemoveInvalidCharsFromFileName(p_fileName);
                    switch (p_addExtensionType)
                    {
                        case enum_AddExtensionType.CHECK_AND_ADD_DEFAULT:
                            string strExtension = string.Empty;
                            strExtension = Path.GetExtension(p_fileName);
                            if (string.IsNullOrEmpty(strExtension))
                                p_fileName += ".eml";
                            strExtension = null;                                                        
                            break;

                        case enum_AddExtensionType.REPLACE_ANY_WAY :
                            // Only the last extension is dropped: "a.b.msg" becomes "a.b.eml" and
                            // "notes" becomes "notes.eml".
                            p_fileName = Path.GetFileNameWithoutExtension(p_fileName) + ".eml";
                            break;
                    }                    
                }
            }
            catch (Exception exc)
            {
                SearchUserControl.LogError(CLASS_NAME, "InitializeFileName", exc);
            }

            // After a caught exception, returns the name as far as it had been processed.
            return p_fileName;
        }

        /// <summary>
        /// Replace invalid path charactres with "_". Truncates the name if it is too long.
        /// </summary>
        /// <returns>Returns valid filename</returns>
        public string RemoveInvalidCharsFromFileName(string filename)
        {
            // Each character in Path.GetInvalidFileNameChars becomes '_', and the result is cut to
            // 250 characters. InitializeFileName adds ".eml" after the cut, so its names can reach
            // 254 characters. Callers in this class pass only non-empty strings.
            string newFilename = filename;

            char[] invalidFolderChars = Path.GetInvalidFileNameChars();
            foreach (char invalidChar in invalidFolderChars)
            {
                newFilename = newFilename.Replace(invalidChar, '_');
            }

            if (newFilename.Length > 250)
                newFilename = newFilename.Substring(0, 250);

            return newFilename;
        }

        /// <summary>
        ///  This function will Check or uncheck all the rows attched with this grid as par the Check variable value
        /// It will work for a particular tab page
        /// </summary>
        /// <param name="p_TabPage"> The tab page in which has to check unckeck all</param>
        /// <param name="p_CheckState">  If True : It will check all; False : it will uncheck all</param>
        internal void CheckOrUncheckAll(TabPage p_TabPage, bool p_CheckState)
        {
            try
            {
                int resultCount = m_ResultArray.Length;
                // If the first control is not a TreeListViewForResults, the as-cast yields null;
                // the NullReferenceException is caught and logged, and nothing changes.
                Control objFirstControl = p_TabPage.Controls[0];
                TreeListViewForResults objTreeListView = objFirstControl as TreeListViewForResults;
                if (objTreeListView.m_DataTableWithPaging.CheckedRows == null)
                {
                    if (p_CheckState)
                    {                       
                        // Checking all copies the IDs in m_CheckRowIDForAttachment into a new
                        // list, and unchecking leaves CheckedRows null. Both branches of the null
                        // test end in the same state.
                        objTreeListView.m_DataTableWithPaging.CheckedRows = new System.Collections.ArrayList(m_CheckRowIDForAttachment);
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
                        // Clearing the old list before replacing it also empties it for any other
                        // code that still holds that list.
                        objTreeListView.m_DataTableWithPaging.CheckedRows.Clear();
                        objTreeListView.m_DataTableWithPaging.CheckedRows = null;
                        objTreeListView.m_DataTableWithPaging.CheckedRows = new System.Collections.ArrayList(m_CheckRowIDForAttachment);
                    }
                    else
                    {                       
                        objTreeListView.m_DataTableWithPaging.CheckedRows.Clear();
                        objTreeListView.m_DataTableWithPaging.CheckedRows = null;
                    }
                }

                // Only cell 0 of the rows now in the tree-list view is set; CheckedRows holds the
                // IDs apart from these cells.
                for (int i = 0; i < objTreeListView.m_treeListView.Rows.Count; i++)
                {
                    if (p_CheckState)
                        objTreeListView.m_treeListView.Rows[i].Cells[0].Value = CheckState.Checked;
                    else
                        objTreeListView.m_treeListView.Rows[i].Cells[0].Value = CheckState.Unchecked;
                }

                // Update processes pending paint requests, and Refresh invalidates and repaints
                // the view with the new check marks.
                objTreeListView.m_treeListView.Update();
                objTreeListView.m_treeListView.Refresh();
            }
            catch (Exception exc)
            {
                SearchUserControl.LogError(CLASS_NAME, "CheckOrUncheckAll", exc);
            }
        }

        /// <summary>
        /// Toggles the IDs of every result in m_ResultArray as a group, without touching the grid
        /// cells. The direction comes from the first result alone: if its ItemID is already in
        /// CheckedRows, every result ID is removed; otherwise each missing ID is added, without
        /// duplicates. For example, with CheckedRows {5} and result IDs 5, 6 the list becomes {},
        /// but with result IDs 6, 5 it becomes {5, 6}. A null list is first replaced by an empty
        /// one, so it exists afterwards. Errors on one item skip that item, and any other exception
        /// is swallowed without logging.
        /// </summary>
        internal void CheckOrUncheckAllResultArray(TabPage p_TabPage)
        {
            System.Collections.ArrayList checkedRows = null;
            bool itemsAlreadyExist = false;
            try
            {                
                TreeListViewForResults objTreeListView = p_TabPage.Controls[0] as TreeListViewForResults;
                if (objTreeListView.m_DataTableWithPaging.CheckedRows == null)
                    objTreeListView.m_DataTableWithPaging.CheckedRows = new System.Collections.ArrayList();

                checkedRows = objTreeListView.m_DataTableWithPaging.CheckedRows;

                //Check it whether item is already checked or not
                if (checkedRows.Count != 0)
                {
                    // An empty m_ResultArray with a non-empty CheckedRows throws here, and the
                    // outer catch ends the method with nothing changed.
                    ISearch.Result objResultCheck = (ISearch.Result)m_ResultArray.GetValue(0);
                    if (checkedRows.Contains(objResultCheck.ItemID))
                    {
                        itemsAlreadyExist = true;
                    }
                    else
                    {
                        itemsAlreadyExist = false;
                    }
                }

                if (itemsAlreadyExist)
                {
                    foreach (ISearch.Result currentResult in m_ResultArray)
                    {
                        try
                        {
                            if (checkedRows.Contains(currentResult.ItemID))
                                checkedRows.Remove(currentResult.ItemID);
                        }
                        catch (Exception)
                        {
                            continue;
                        }
                    }
                }
                else
                {
                    foreach (ISearch.Result currentResult in m_ResultArray)
                    {
                        try
                        {
                            if (!checkedRows.Contains(currentResult.ItemID))
                                checkedRows.Add(currentResult.ItemID);
                        }
                        catch (Exception)
                        {
                            continue;
                        }


                    }
                }

            }
            catch (Exception)
            {
            }
        }

        #endregion
    }
}
