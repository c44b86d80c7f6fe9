using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace SelriVel.Tools.SearchUI
{
    /// <summary>
    /// A result table that holds one page (PagingSize rows; below zero, all) of a longer list of
    /// results, fetched by index through TryFetchObject. Scrolling moves the page through
    /// UpdateDataTable; each row change is raised for the grid that shows the table.
    /// </summary>
    public class DataTableWithPaging : ClassDataTable
    {
        private const string CLASS_NAME = "DataTableWithPaging";

        public enum UpdatePosition
        {
            Start,
            End
        }

        public enum UpdateType
        {
            SmallChange,
            LargeChange,
            VeryLargeChange
        }

        public class DataTableUpdateEventArgs
        {
            internal UpdatePosition m_objPosition;
            internal UpdateType m_objType;

            public DataTableUpdateEventArgs(UpdatePosition p_objPosition, UpdateType p_objType)
            {
                m_objPosition = p_objPosition;
                m_objType = p_objType;
            }
        }

        public delegate void DataTableUpdated(int p_start, int p_end);
        public event DataTableUpdated OnDataTableUpdated;

        public delegate void RowInserted(UpdatePosition p_updatePosition, DataRow p_dataRow);
        public event RowInserted OnRowInserted;

        public delegate void RowRemoved(UpdatePosition p_updatePosition);
        public event RowRemoved OnRowRemoved;

        public delegate void DataTableCleared();
        public event DataTableCleared OnDataTableCleared;

        /// <summary>
        /// Index, in the list of results, of the first row of the page.
        /// </summary>
        private int m_intStartIndex;

        public string TableName
        {
            get { return m_dataTable == null ? null : m_dataTable.TableName; }
        }

        public DataColumnCollection Columns
        {
            get { return m_dataTable.Columns; }
        }

        /// <summary>
        /// The kind of item in the table, from the table's name (the item's class name).
        /// </summary>
        public MessagingItemType ResultItemType
        {
            get
            {
                MessagingItemType l_objItemType;
                Enum.TryParse(TableName, true, out l_objItemType);
                return l_objItemType;
            }
        }

        public int PagingSize { get; set; }

        public bool Stop { get; set; }

        public int TotalItemsFoundCount { get; set; }

        /// <summary>
        /// The ItemIDs of the ticked rows.
        /// </summary>
        public ArrayList CheckedRows { get; set; }

        public string[] ColumnsToHide { get; set; }

        /// <summary>
        /// The found count as the result list shows it.
        /// </summary>
        internal string FoundCountString
        {
            get { return GetFoundCountString(); }
        }

        protected virtual string GetFoundCountString()
        {
            return Convert.ToString(TotalItemsFoundCount);
        }

        internal virtual void Reset()
        {
            m_intStartIndex = 0;
            TotalItemsFoundCount = 0;
            Stop = false;
            if (OnDataTableCleared != null)
            {
                OnDataTableCleared();
            }
        }

        /// <summary>
        /// The result at the index and the item it stands for; false when there is none.
        /// </summary>
        internal virtual bool TryFetchObject(int p_index, out object p_objResult, out object p_objToAdd)
        {
            p_objResult = null;
            p_objToAdd = null;
            return false;
        }

        /// <summary>
        /// Moves the page (a DataTableUpdateEventArgs) towards the start or the end of the results,
        /// by a tenth, a quarter or half a page.
        /// </summary>
        public virtual void UpdateDataTable(object p_dataTableUpdateEventArgs)
        {
            try
            {
                DataTableUpdateEventArgs l_objArgs = (DataTableUpdateEventArgs)p_dataTableUpdateEventArgs;
                if (m_dataTable == null || PagingSize <= 0)
                {
                    return;
                }
                int l_intStep = Math.Max(1, PagingSize / (l_objArgs.m_objType == UpdateType.SmallChange ? 10 : l_objArgs.m_objType == UpdateType.LargeChange ? 4 : 2));
                for (int i = 0; i < l_intStep && !Stop; i++)
                {
                    bool l_blnAtEnd = l_objArgs.m_objPosition == UpdatePosition.End;
                    int l_intIndex = l_blnAtEnd ? m_intStartIndex + m_dataTable.Rows.Count : m_intStartIndex - 1;
                    object l_objResult, l_objToAdd;
                    if (l_intIndex < 0 || l_intIndex >= TotalItemsFoundCount || !TryFetchObject(l_intIndex, out l_objResult, out l_objToAdd))
                    {
                        break;
                    }
                    AddDataTableRow(l_objResult, l_objToAdd, l_blnAtEnd ? m_dataTable.Rows.Count : 0);
                    m_intStartIndex += l_blnAtEnd ? 0 : -1;
                    if (m_dataTable.Rows.Count > PagingSize && RemoveRowAt(l_blnAtEnd ? 0 : m_dataTable.Rows.Count - 1))
                    {
                        m_intStartIndex += l_blnAtEnd ? 1 : 0;
                        if (OnRowRemoved != null)
                        {
                            OnRowRemoved(l_blnAtEnd ? UpdatePosition.Start : UpdatePosition.End);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "UpdateDataTable", ex);
            }
            finally
            {
                m_OnDataTableUpdateComplete();
            }
        }

        /// <summary>
        /// Inserts the row for a result and its item at the index; the grid adds it at the start
        /// for index 0, else at the end.
        /// </summary>
        protected virtual bool AddDataTableRow(object p_objResult, object p_objToAdd, int p_index)
        {
            return InsertRow(createDataRow(p_objResult, p_objToAdd), p_index);
        }

        /// <summary>
        /// Inserts the row for an item whose fields come from the item's properties and, by column
        /// name, from the extra values.
        /// </summary>
        protected bool m_OnAddDataTableRow(object p_objToAdd, Dictionary<string, object> p_dicExtraFieldValues, int p_index)
        {
            DataRow l_objRow = createDataRow(null, p_objToAdd);
            foreach (KeyValuePair<string, object> l_objField in p_dicExtraFieldValues)
            {
                if (l_objRow != null && l_objField.Value != null && m_dataTable.Columns.Contains(l_objField.Key))
                {
                    l_objRow[l_objField.Key] = l_objField.Value;
                }
            }
            return InsertRow(l_objRow, p_index);
        }

        private bool InsertRow(DataRow p_objRow, int p_index)
        {
            if (p_objRow == null)
            {
                return false;
            }
            m_dataTable.Rows.InsertAt(p_objRow, p_index);
            if (OnRowInserted != null)
            {
                OnRowInserted(p_index == 0 ? UpdatePosition.Start : UpdatePosition.End, p_objRow);
            }
            return true;
        }

        protected void ClearDataTable()
        {
            m_intStartIndex = 0;
            if (m_dataTable != null)
            {
                m_dataTable.Rows.Clear();
            }
            if (OnDataTableCleared != null)
            {
                OnDataTableCleared();
            }
        }

        /// <summary>
        /// Raises the page's first and last result numbers (from 1).
        /// </summary>
        protected void m_OnDataTableUpdateComplete()
        {
            if (OnDataTableUpdated != null && m_dataTable != null)
            {
                OnDataTableUpdated(m_intStartIndex + 1, m_intStartIndex + m_dataTable.Rows.Count);
            }
        }
    }
}
