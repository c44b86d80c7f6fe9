/*
 * Turns one batch of search hits into a paged DataTable and keeps the views that depend on it in
 * step. ProcessResult stores the hits, sorts mail and attachment IDs into lists and runs
 * startProcessingResultArray. That method fetches each hit's displayable object through
 * OnGetResultObject, builds the table from the first one and adds rows until the page fills or
 * Stop is raised. RemoveDuplicates reloads on a pool thread keeping the first hit per
 * unique-column value, and ShowDuplicates reloads everything; m_isDuplicatesRemoved picks the list
 * TryFetchObject reads. IsInProcess keeps UpdateDataTable from overlapping a load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using System.Threading;

using SelriVel.Tools.SearchUI;
using PrinoVex.ISearch;
using TORTEZA.SysMessagingItems;

namespace SelriVel.Tools.SearchUI.ProcessResultItem
{
	public class ProcessResultItem : DataTableWithPaging
    {
        /// <summary>
        /// Not const because the load loop rewrites it to include the type and table names for
        /// later log lines.
        /// </summary>
        private string CLASS_NAME = "ProcessResultItem";

        /// <summary>
        /// Starts unsignaled, is set when ProcessResult finishes and is reset by Reset, so a waiter
        /// can block until the current batch has been handled.
        /// </summary>
        private ManualResetEvent m_StopSearchManualResetEvent = new ManualResetEvent(false);

        #region Events
        internal delegate void DataTableCreated(DataTableWithPaging p_dataTableWithPaging, Dictionary<string, ClassDataTable.GridViewHeaderDetails> visibleColumnsDictionary);
        /// <summary>
        /// Fired with a null column map when an existing table is reused, and with the map from
        /// CreateDataTable when a new table is built.
        /// </summary>
        internal event DataTableCreated OnDataTableCreated;

        internal delegate object GetResultObject(object p_ID);
        /// <summary>
        /// Items are fetched only through this event, so with no handler attached every hit is
        /// skipped and no rows are added.
        /// </summary>
        internal event GetResultObject OnGetResultObject;

        internal delegate void ShowProcessing(string p_tableName);
        internal event ShowProcessing OnShowProcessing;

        internal delegate void HideProcessing(string p_tableName);
        internal event HideProcessing OnHideProcessing;
        #endregion

        #region Properties

        public bool IsInProcess { get { return m_isInProcess; } set { m_isInProcess = value; } }
        public string HashCodeColumnName { get { return m_uniqueColumnName; } set { m_uniqueColumnName = value; } }
        public bool isItemFound { get { return m_isItemFound; } set { m_isItemFound = value; } }

        public ManualResetEvent StopSearchManualResetEvent { get { return m_StopSearchManualResetEvent; } set { m_StopSearchManualResetEvent = value; } }
        #endregion

        #region Internal member Variables
        /// <summary>
        /// Holds the mail item IDs from every ProcessResult call since the list was last replaced;
        /// removeDuplicates prunes it and may rebuild CheckedRows from it.
        /// </summary>
        internal System.Collections.ArrayList m_CheckRowIDForMail;
        internal System.Collections.ArrayList m_CheckRowIDForAttachment;
        #endregion

        #region Protected member Variables		
        /// <summary>
        /// Holds the full hit array of the last batch, so RemoveDuplicates and ShowDuplicates can
        /// rebuild the table without a new search.
        /// </summary>
        protected internal ISearch.Result[] m_ResultArray;
        /// <summary>
        /// Holds the unique hits in their original order; removeDuplicates fills it and
        /// TryFetchObject reads it while m_isDuplicatesRemoved is true.
        /// </summary>
        protected ArrayList m_deduplicateResultArray;
        protected bool m_isDuplicatesRemoved;
        private bool m_isInProcess;
        /// <summary>
        /// Name of the hit field whose value decides whether two hits are duplicates.
        /// </summary>
        protected string m_uniqueColumnName = string.Empty;
        private bool m_isItemFound;
        #endregion

        #region Protected member functions
        protected override string GetFoundCountString()
        {
            string l_count = string.Empty;
            try
            {
                l_count = Convert.ToString(TotalItemsFoundCount);
                l_count = GetNumberInFormat(TotalItemsFoundCount);
                // Example: 10 hits reduced to 7 unique gives "7", a space, the localized label,
                // "3" and "]".
                if (m_isDuplicatesRemoved)
                {
                    l_count = l_count + " " + MessageClass.m_objLocalLibrary.GetString("SEARCHUSERCONTROL_LABEL_FORMATEDSTRING", MessageClass.SELECTED_LANGUAGE) + GetNumberInFormat(m_ResultArray.Length - TotalItemsFoundCount) + "]"; ;

                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "GetFoundCountString", ex);
            }
            return l_count;
        }
        #endregion

        #region Internal member functions

        internal override void Reset()
        {
            try
            {
                SearchUserControl.LogInfo(CLASS_NAME, "Reset", "Start");
                // Only the rows are dropped, and the table and its columns stay for the next load.
                if (m_dataTable != null && m_dataTable.Rows != null)
                {
                    m_dataTable.Rows.Clear();
                }

                m_ResultArray = null;
                
                m_isItemFound = false;
                m_isInProcess = false;
                // With this false, TryFetchObject ignores any leftover m_deduplicateResultArray.
                m_isDuplicatesRemoved = false;
                // Returns the event to unsignaled, so the next batch can be waited on again.
                m_StopSearchManualResetEvent.Reset();
                CheckedRows = null;
                base.Reset();
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "Reset", ex);
            }
            finally
            {
                SearchUserControl.LogInfo(CLASS_NAME, "Reset", "End");
            }

        }
        #endregion

        #region Private member functions

        private void GetDataRow(int p_index, bool p_success)
        {
            ISearch.Result l_objResult = null;
            try
            {
                if (m_ResultArray.Length > p_index)
                {
                    l_objResult = m_ResultArray[p_index];
                    object l_itemID = l_objResult.ItemID;
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "GetDataRow: fire event OnRequestResultItemObject()", ex);
            }
            finally
            {
                l_objResult = null;
            }
        }


        /// <summary>
        /// Runs synchronously on the caller's thread, and m_isItemFound is true only while it runs.
        /// </summary>
        public void ProcessResult(object p_ResultArray)
        {
            ISearch.Result[] l_resultArray = null;
            try
            {
                m_isItemFound = true;
                // An argument that is not a result array throws here; the error is logged and the
                // finally block still runs.
                l_resultArray = (ISearch.Result[])p_ResultArray;

                if (l_resultArray == null)
                {
                    // This early return still passes through finally, so the stop event and the
                    // shared count are still signaled.
                    return;
                }
				
                m_ResultArray = l_resultArray;
                for (int i = 0; i < l_resultArray.Length; i++)
                {
                    try
                    {
                        ISearch.Result l_result = l_resultArray[i];
                        // The ID lists are appended to, not cleared, so repeated calls accumulate
                        // IDs until ClearAllCheckedEntry replaces them.
                        if (m_CheckRowIDForMail == null)
                            m_CheckRowIDForMail = new ArrayList();
                        if (m_CheckRowIDForAttachment == null)
                            m_CheckRowIDForAttachment = new ArrayList();
                        // IDs of any other type are not tracked.
                        if (l_result.ItemID is MailID)
                        {
                            m_CheckRowIDForMail.Add(l_result.ItemID);
                        }
                        else if (l_result.ItemID is AttachmentID)
                        {
                            m_CheckRowIDForAttachment.Add(l_result.ItemID);
                        }
                    }
                    catch (Exception ex)
                    {
                        SearchUserControl.LogError(CLASS_NAME, "ProcessResult", ex);
                    }
                }
                startProcessingResultArray();
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "ProcessResult", ex);
            }
            finally
            {
                m_isItemFound = false;
                m_StopSearchManualResetEvent.Set();
                // Each call decrements the shared count once, and only the call that brings it to
                // zero sets KeywordLoadEvwnt, so waiters wake after the last of several concurrent
                // loads.
                if (System.Threading.Interlocked.Decrement(ref MessageClass.KeywordLoadCount) == 0)
                {
                    MessageClass.KeywordLoadEvwnt.Set();
                }
                l_resultArray = null;
            }
        }

        /// <summary>
        /// Replaces the ID list of the given kind with a new empty one; any other kind leaves both
        /// lists as they are.
        /// </summary>
        internal void ClearAllCheckedEntry(MessagingItemType p_MsgType)
        {
            string l_strErrorMessage = "ClearAllCheckedEntry";
            try
            {
                if (p_MsgType == MessagingItemType.MAIL)
                    m_CheckRowIDForMail = new System.Collections.ArrayList();
                else if (p_MsgType == MessagingItemType.ATTACHMENT)
                    m_CheckRowIDForAttachment = new System.Collections.ArrayList();
            }
            catch (Exception ex)
            {

                SearchUserControl.LogError(CLASS_NAME, l_strErrorMessage, ex);
            }
        }

        /// <summary>
        /// Fills the table from the hit array on the calling thread. Its finally block clears
        /// IsInProcess and ColumnsToHide and runs m_OnDataTableUpdateComplete on every exit,
        /// including the early return.
        /// </summary>
        private void startProcessingResultArray()
        {
            ISearch.Result[] l_resultArray = null;
            SearchUserControl.LogInfo(CLASS_NAME, "startProcessingResultArray", "Start");
            int l_rowIndex = 0;
            try
            {
                if (m_ResultArray == null)
                {
                    return;
                }

                IsInProcess = true;
                l_resultArray = m_ResultArray;
                // Set to the full hit count even when the page holds fewer rows.
                TotalItemsFoundCount = l_resultArray.Length;
                // A table left from an earlier load is reused: listeners are told it exists, or
                // else CreateDataTable with null arguments fires only its view event.
                if (m_dataTable != null)
                {
                    if (OnDataTableCreated != null)
                    {
                        OnDataTableCreated(this, null);
                    }
                    else
                    {
                        Dictionary<string, ClassDataTable.GridViewHeaderDetails> visibleColumnsDictionary;
                        CreateDataTable(null, null, out visibleColumnsDictionary);
                    }

                    if (OnShowProcessing != null)
                    {
                        OnShowProcessing(TableName);
                    }
                }

                // A negative PagingSize means no limit. l_rowIndex counts rows added, not hits
                // visited, so skipped hits use no page slots: with PagingSize 50 and 3 unfetchable
                // hits, 53 hits are visited.
                for (int i = 0; (PagingSize < 0 || l_rowIndex < PagingSize) && i < m_ResultArray.Length; i++)
                {
                    object objResult = null;
                    object objToAdd = null;
                    try
                    {
                        // Stop is checked before and after each fetch, and again before table
                        // creation and row adding, so a stop request ends the loop before the
                        // current row is added.
                        if (Stop)
                        {
                            break;
                        }

                        TryFetchObject(i, out objResult, out objToAdd);

                        if (Stop)
                        {
                            break;
                        }

                        // Hits whose item cannot be fetched are skipped and add no row.
                        if (objResult == null || objToAdd == null)
                        {
                            continue;
                        }

                        if (m_dataTable == null)
                        {
                            Dictionary<string, ClassDataTable.GridViewHeaderDetails> visibleColumnsDictionary;

                            // Field names come from the first fetched hit before the table is
                            // made, and AddDataTableRow reuses them for every later row of this
                            // load.
                            ColumnsToHide = getAllFieldNames(objResult);

                            if (Stop)
                            {
                                break;
                            }
                            m_dataTable = CreateDataTable(objResult, objToAdd, out visibleColumnsDictionary);
                            CLASS_NAME = this.GetType().Name + ", Table Name: " + objToAdd.GetType().Name;
                            if (OnDataTableCreated != null)
                            {
                                SearchUserControl.LogInfo(CLASS_NAME, "startProcessingResultArray", "OnDataTableCreated,  tableName:" + m_dataTable.TableName);
                                OnDataTableCreated(this, visibleColumnsDictionary);
                            }

                            if (OnShowProcessing != null)
                            {
                                OnShowProcessing(TableName);
                            }
                        }

                        if (Stop)
                        {
                            break;
                        }

                        if (objToAdd != null)
                        {
                            AddDataTableRow(objResult, objToAdd, l_rowIndex);
                            l_rowIndex++;
                        }
                    }
                    catch (Exception ex)
                    {
                        SearchUserControl.LogError(CLASS_NAME, "startProcessingResultArray", ex);
                    }
                    finally
                    {
                        objResult = null;
                        objToAdd = null;
                    }
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "startProcessingResultArray", ex);

            }
            finally
            {
                l_resultArray = null;
                IsInProcess = false;
                // Cleared so the next load reads field names afresh from its first hit.
                ColumnsToHide = null;
                m_OnDataTableUpdateComplete();
                SearchUserControl.LogInfo(CLASS_NAME, "startProcessingResultArray", "End");
            }
        }

        /// <summary>
        /// Returns true only for a hit whose ItemID is in CheckedRows; any other argument gives
        /// false.
        /// </summary>
        protected override bool getCheckBoxValue(object p_objToInsertWithAllValues)
        {
            try
            {
                Object l_ItemID = null;
                try
                {
                    if (p_objToInsertWithAllValues is ISearch.Result)
                    {
                        l_ItemID = (p_objToInsertWithAllValues as ISearch.Result).ItemID;
                        if (CheckedRows != null && CheckedRows.Contains(l_ItemID))
                        {
                            return true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    SearchUserControl.LogError(CLASS_NAME, "getCheckBoxValue", ex);
                }
                finally
                {
                    l_ItemID = null;
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "getCheckBoxValue", ex);
            }
            finally
            {
                p_objToInsertWithAllValues = null;
            }
            return false;
        }

        private object GetItem(object p_ItemId)
        {
            object l_objValue = null;
            try
            {
                // With no OnGetResultObject handler, or when the handler throws, the result is
                // null.
                if (OnGetResultObject != null)
                {
                    l_objValue = OnGetResultObject(p_ItemId);
                }
                return l_objValue;
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "GetItem", ex);
                return l_objValue;
            }
            finally
            {
                l_objValue = null;
                p_ItemId = null;
            }
        }

        protected string[] getAllFieldNames(object result)
        {
            List<string> l_list = new List<string>();
            try
            {
                // GetFields with no binding flags returns public fields only; a null result
                // throws, is logged and yields an empty array.
                FieldInfo[] fileds = result.GetType().GetFields();
                foreach (FieldInfo info in fileds)
                {
                    l_list.Add(info.Name);
                }
            }
            catch (Exception ex)
            {

                SearchUserControl.LogError(CLASS_NAME, "getAllFieldNames", ex);

            }
            return l_list.ToArray();
        }
        #endregion

        /// <summary>
        /// The call is ignored while a load or dedupe is running. If it throws, IsInProcess is
        /// reset so that later updates still run.
        /// </summary>
        public override void UpdateDataTable(object p_dataTableUpdateEventArgs)
        {
            try
            {
                // The early return still passes through finally, so OnHideProcessing fires even
                // for an ignored call.
                if (IsInProcess)
                {
                    return;
                }

                IsInProcess = true;
                if (OnShowProcessing != null)
                {
                    OnShowProcessing(TableName);
                }
                base.UpdateDataTable(p_dataTableUpdateEventArgs);
                IsInProcess = false;
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "UpdateDataTable", ex);
                IsInProcess = false;
            }
            finally
            {
                p_dataTableUpdateEventArgs = null;
                if (OnHideProcessing != null)
                {
                    OnHideProcessing(TableName);
                }
            }
        }


        internal override bool TryFetchObject(int p_index, out object p_objResult, out object p_objToAdd)
        {
            p_objResult = null;
            p_objToAdd = null;
            ISearch.Result l_objResult = null;
            try
            {
                // Once duplicates are removed, the index runs through the unique hits.
                IList l_arrResults = m_isDuplicatesRemoved ? (IList)m_deduplicateResultArray : m_ResultArray;
                // An index past the end leaves the hit null, and the method returns false.
                if (l_arrResults.Count > p_index)
                {
                    l_objResult = (ISearch.Result)l_arrResults[p_index];
                }
                if (l_objResult != null && l_objResult.ItemID!=null)
                {
                    p_objToAdd = GetItem(l_objResult.ItemID);
                }
                if (p_objToAdd == null)
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "TryFetchObject", ex);
                return false;
            }
            finally
            {
                // The hit is handed back even when its item could not be fetched, so callers must
                // check the return value or both outputs.
                if (l_objResult != null)
                {
                    p_objResult = l_objResult;
                }
                l_objResult = null;
            }
        }

        internal void RemoveDuplicates()
        {
            try
            {
                // Returns at once; the work runs on a thread-pool thread and raises
                // OnHideProcessing when it ends.
                ThreadPool.QueueUserWorkItem(removeDuplicates, null);
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "RemoveDuplicates", ex);
            }
        }

        protected virtual void removeDuplicates(object sender)
        {
            List<object> l_valueList = new List<object>();
            try
            {
                // Both flags are set before the null check, so even with no results TryFetchObject
                // switches to the empty unique list.
                m_isInProcess = true;
                m_isDuplicatesRemoved = true;
                m_deduplicateResultArray = new ArrayList();
                if (m_ResultArray == null)
                {
                    return;
                }

                ClearDataTable();

                // Example: hits A, B, C, D with unique values x, y, x and null keep A and B,
                // remove C's ID from the mail list, skip D and leave TotalItemsFoundCount at 2.
                for (int i = 0; i < m_ResultArray.Length; i++)
                {
                    object value = null;

                    try
                    {

                        // A hit whose unique field is null is dropped and counts neither as kept
                        // nor as a duplicate. List.Contains compares by Equals and scans every
                        // kept value.
                        value = tryGetFieldValue(m_ResultArray[i], m_uniqueColumnName);
                        if (value != null)
                        {
                            if (!l_valueList.Contains(value))
                            {
                                l_valueList.Add(value);

                                m_deduplicateResultArray.Add(m_ResultArray[i]);
                                // Rows are added only while the page has room; hits beyond it are
                                // still recorded as unique.
                                if (PagingSize < 0 || m_dataTable.Rows.Count < PagingSize)
                                {
                                    object objResult = null;
                                    object objToAdd = null;
                                    try
                                    {
                                        // A hit whose item cannot be fetched adds no row; the
                                        // others go at the end of the page.
                                        if (TryFetchObject(m_deduplicateResultArray.Count - 1, out objResult, out objToAdd))
                                        {
                                            // The row index is the current row count, so each kept
                                            // hit is appended after the rows already shown.
                                            AddDataTableRow(objResult, objToAdd, m_dataTable.Rows.Count);
                                        }
                                    }
                                    finally
                                    {
                                        objResult = null;
                                        objToAdd = null;
                                    }
                                }
                            }
                            else
                            {
                                // IDs of dropped duplicates leave the mail checked list, so they
                                // no longer count as checked.
                                if (m_CheckRowIDForMail != null && m_CheckRowIDForMail.Contains(m_ResultArray[i].ItemID))
                                {
                                    m_CheckRowIDForMail.Remove(m_ResultArray[i].ItemID);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        SearchUserControl.LogError(CLASS_NAME, "RemoveDuplicates", ex);
                    }
                    finally
                    {
                        value = null;
                    }
                }
                TotalItemsFoundCount = m_deduplicateResultArray.Count;
                // CheckedRows is rebuilt from the pruned mail list only when it holds more
                // entries; for example, 5 checked rows and 3 remaining mail IDs leave CheckedRows
                // holding those 3.
                if(CheckedRows.Count>m_CheckRowIDForMail.Count)
                {
                    CheckedRows.Clear();
                    for (int l_counter = 0; l_counter < m_CheckRowIDForMail.Count; l_counter++)
                    {
                        try
                        {
                            if (!CheckedRows.Contains( m_CheckRowIDForMail[l_counter]))
                            {
                                CheckedRows.Add(m_CheckRowIDForMail[l_counter]);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "RemoveDuplicates", ex);
            }
            finally
            {
                l_valueList = null;
                m_isInProcess = false;
                if (OnHideProcessing != null)
                {
                    OnHideProcessing(TableName);
                }
            }

        }

        /// <summary>
        /// Runs synchronously and reloads the full hit array into the cleared table.
        /// </summary>
        internal void ShowDuplicates()
        {
            try
            {
                if (m_ResultArray == null)
                {
                    return;
                }

                ClearDataTable();
                m_isDuplicatesRemoved = false;
                startProcessingResultArray();
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "RemoveDuplicates", ex);
            }
        }

        internal string GetNumberInFormat(long Number)
        {
            string strErrorMessage = "GetNumberInFormat";
            string ReturnValue = null;
            System.Globalization.NumberFormatInfo l_CurrencyInfo = null;


            try
            {
                l_CurrencyInfo = new System.Globalization.NumberFormatInfo();
                l_CurrencyInfo.CurrencyGroupSeparator = ",";
                l_CurrencyInfo.CurrencyGroupSizes = new int[] { 3, 2 };
                l_CurrencyInfo.CurrencySymbol = "";
                // "c0" with group sizes 3 then 2 and an empty symbol turns 1234567 into
                // "12,34,567" with no decimals; the default negative currency pattern puts
                // negative values in parentheses.
                ReturnValue = Number.ToString("c0", l_CurrencyInfo);
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, strErrorMessage, ex);
            }
            l_CurrencyInfo = null;
            return ReturnValue;
        }
    }
}
