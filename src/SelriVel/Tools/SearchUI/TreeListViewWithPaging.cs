/*
 * Shows a paged table of search results in a flat grid and keeps the grid's rows in step with the
 * table as pages move. SetBindingDataSource builds the columns from the table and subscribes to
 * the table's row-inserted, row-removed and cleared events. Scroll-bar and mouse-wheel handlers
 * queue an update on the thread pool with a position (Start or End) and a size of change. The
 * table then raises its row events from that worker thread, and the handlers replay them on the UI
 * thread. There they insert or remove grid rows at the top or bottom. Rows are found later by
 * their Tag, which holds the value of the unique-key cell, so GetCellValue and SetCellValue can
 * read or replace one cell of a shown row.
 */
#region using directives

using System;
using System.Collections.Generic;
using System.Drawing;
using CG.Controls.Grid;
using CG.Controls.Grid.Data;
using CG.Controls.Grid.Columns;
using CG.Controls.Grid.Filter;
using CG.Controls.Grid.Render;
using System.IO;
using System.Data;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using CG.Controls.Grid.Cells;
using System.Threading;
using Logger;
using SelriVel.Tools.SearchUI.ProcessResultItem;
#endregion

namespace SelriVel.Tools.SearchUI
{
    class TreeListViewWithPaging : TreeListView
    {
        #region class level variables

        /// <summary>
        /// Passed as the class name to every SearchUserControl.LogError call in this class.
        /// </summary>
        private const string CLASS_NAME = "TreeListViewWithPaging";
        /// <summary>
        /// The paged table the grid mirrors. SetBindingDataSource and the ObjDataTableWithPaging
        /// setter both assign it, and the scroll, wheel and row handlers all read it.
        /// </summary>
        private DataTableWithPaging m_objDataTableWithPaging = null;
        /// <summary>
        /// Backing delegate for OnAddRowDetails. It is invoked for each newly built row that has no
        /// RowDetails yet.
        /// </summary>
        private AddRowDetails m_addRowDetails;
        /// <summary>
        /// Maps a data column's name to the number given when its grid column was created. Created
        /// lazily, and only the first number stored for a name is kept. Entries stay for the life
        /// of the control.
        /// </summary>
        private Dictionary<string, int> m_HeaderColumnNameAndColIndex;
        //15px + 10 px(for padding) = 25 px
        private readonly int m_ImageColumnWidth;
        //18 px
        private readonly int m_ImageCellHeight;
        #endregion
        #region properties

        /// <summary>
        /// Assigning through this setter does not subscribe to the table's row events, unlike
        /// SetBindingDataSource.
        /// </summary>
        public DataTableWithPaging ObjDataTableWithPaging
        {
            get
            {
                return m_objDataTableWithPaging;
            }
            set
            {
                m_objDataTableWithPaging = value;
            }
        }
        #endregion
        #region event and delegates declarations

        public delegate void AddRowDetails(TreeListRow p_treeListRow);
        private delegate void delegate_RefreshTreeListView();
        private delegate void delegate_InsertRow(DataRow p_dataRow, int p_index);
        internal delegate void delegate_LanguageChanged(string p_language);

        /// <summary>
        /// The Synchronized attribute makes add and remove lock on this instance, so concurrent
        /// subscriptions cannot lose a handler.
        /// </summary>
        public event AddRowDetails OnAddRowDetails
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_addRowDetails += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_addRowDetails -= value;
            }
        }
        #endregion
        #region constructors

        /// <summary>
        /// The readonly sizes must be set here before SetProperties runs. SetProperties wires the
        /// scroll and wheel handlers that drive paging.
        /// </summary>
        public TreeListViewWithPaging()
        {
            m_ImageColumnWidth = 25;
            m_ImageCellHeight = 18;
            try
            {
                SetProperties();
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "SysTreeListView", exp);
            }
        }
        #endregion

        #region Reset

        /// <summary>
        /// Only the rows are cleared. The columns, the bound table and the event subscriptions stay
        /// in place.
        /// </summary>
        internal void Reset()
        {
            try
            {
                if (Rows != null)
                {
                    Rows.Clear();
                }
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "Reset", exp);
            }
        }
        #endregion
        #region OnLanguageChanged

        internal void OnLanguageChanged(string p_language)
        {
            try
            {
                // Invoke needs a window handle, so before the handle exists the call is dropped
                // rather than marshalled.
                if (!IsHandleCreated)
                {
                    return;
                }
                // Column headers may only be changed on the UI thread, so a call from another
                // thread is re-run there with the same language.
                if (InvokeRequired)
                {
                    Invoke(new delegate_LanguageChanged(OnLanguageChanged), new object[] { p_language });
                    return;
                }
                try
                {
                    if (Columns != null)
                    {
                        foreach (TreeListColumn treeListColumn in Columns)
                        {
                            try
                            {
                                // Each column gets its text from the resource lookup. A failure on
                                // one column is swallowed so the others still update. A column
                                // with no resource entry gets an empty header text.
                                treeListColumn.Text = getColumnDisplayName(treeListColumn.Name);
                            }
                            catch (Exception) { }
                        }
                    }
                }
                catch (Exception exp)
                {
                    SearchUserControl.LogError(CLASS_NAME, "OnLanguageChanged", exp);
                }
            }
            catch (Exception) { }
            finally
            {
                p_language = null;
            }
        }
        #endregion
        #region SetProperties

        private void SetProperties()
        {
            try
            {
                // The grid is set up as a flat, single-select, row-selecting list with horizontal
                // grid lines only.
                base.ShowSelectionBorder = true;
                base.ColumnAdjustMode = ColumnAdjustMode.FullAdjustment;
                base.SelectionType = SelectionType.Row;
                base.ShowRowHeaders = false;
                base.ShowHeaderSelection = false;
                // Sorting stays off so the grid's row order follows the table's order. Paged rows
                // are only ever added or removed at the first or last position.
                base.AllowSort = false;
                base.Renderer = new Office2007TreeListRenderer();
                base.MultiSelect = false;
                base.TreeMode = false;

                base.GridLineColorHorizontal = System.Drawing.Color.FromArgb(200, 220, 255);
                base.GridLines = GridLines.Horizontal;
                // These two subscriptions are what turn user scrolling into page requests on the
                // bound table.
                base.VerticalScrollBar.Scroll += new ScrollEventHandler(VerticalScrollBar_Scroll);
                this.MouseWheel += new MouseEventHandler(TreeListViewWithPaging_MouseWheel);
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "SetProperties", exp);
            }
        }

        #endregion

        #region getColumnDisplayName

        /// <summary>
        /// Builds a resource key from a fixed prefix and the upper-cased column name. For example,
        /// "Subject" becomes "SEARSEARCHUSERCONTROL_TREEVIEWCOLUMN_SUBJECT", and the key's value is
        /// returned. On any exception, such as a null name, the error is logged and "" is returned.
        /// </summary>
        private string getColumnDisplayName(string p_name)
        {
            string l_strLabelResourceKeyName =  "";
            string l_strDisplayName = "";
            try
            {
                l_strLabelResourceKeyName = "SEARSEARCHUSERCONTROL_TREEVIEWCOLUMN_" + p_name.ToUpper();
                l_strDisplayName = ResourceFetcher.GetStringValue(l_strLabelResourceKeyName);
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "getColumnDisplayName", exp);
            }
            finally
            {
                l_strLabelResourceKeyName = null;
            }
            return l_strDisplayName;
        }
        #endregion
        #region SetBindingDataSource

        /// <summary>
        /// Binds the table, subscribes to its row events and adds one grid column per table column,
        /// in table order. It must run before any rows arrive, because createTreeListRow adds cells
        /// by position. Each call subscribes again, so a second call on the same table makes every
        /// row event be handled twice.
        /// </summary>
        public void SetBindingDataSource(DataTableWithPaging p_objDataTableWithPaging, Dictionary<string, ClassDataTable.GridViewHeaderDetails> p_visibleColumnsDictionary)
        {
            try
            {
                m_objDataTableWithPaging = p_objDataTableWithPaging;
                RegisterDataTableEvents(true);

                int l_colCount = 0;
                foreach (DataColumn objDataColumn in m_objDataTableWithPaging.Columns)
                {
                    // When the table carries a checkbox column, its first column becomes a
                    // "Select" checkbox column instead of a text column.
                    if (m_objDataTableWithPaging.AddCheckBoxColumn &&
                        m_objDataTableWithPaging.Columns[0] == objDataColumn)
                    {
                        string l_strCheckBoxName = "Select";
                        addCheckBoxColumn(l_strCheckBoxName);
                    }
                    else
                    {
                        string l_strColumnName = objDataColumn.ColumnName;
                        string l_strColumnDispName = objDataColumn.ColumnName;
                        try
                        {
                            // The table column's position, used below to decide whether the grid
                            // column is hidden.
                            int l_index = m_objDataTableWithPaging.Columns.IndexOf(objDataColumn);
                            if (p_visibleColumnsDictionary != null)
                                if (p_visibleColumnsDictionary.ContainsKey(l_strColumnName))
                                {
                                    // A caller-supplied display name replaces the raw column name.
                                    // It is only used when no resource text or header image
                                    // applies in createTreeListColumn.
                                    l_strColumnDispName = p_visibleColumnsDictionary[l_strColumnName].ColumnDispName;
                                }
                            // Counts only non-checkbox columns, starting at 1. With the checkbox
                            // column present, the stored number equals the column's position in
                            // Columns.
                            l_colCount++;
                            TreeListColumn objTreeListColumn = createTreeListColumn(l_strColumnName, l_strColumnDispName, l_colCount);

                            if (l_index > 0)
                            {
                                //0th position is for the checkbox
                                if (m_objDataTableWithPaging.ColumnsToHide != null)
                                {
                                    // Columns at positions 1 through ColumnsToHide.Length are
                                    // hidden. For example, with a three-element array, columns 1,
                                    // 2 and 3 are invisible and column 4 onward are shown.
                                    if (l_index <= m_objDataTableWithPaging.ColumnsToHide.Length)
                                    {
                                        objTreeListColumn.Visible = false;
                                    }
                                }
                            }

                            // A column that throws while being built is logged and skipped, and
                            // the loop goes on with the next column.
                            Columns.Add(objTreeListColumn);
                        }
                        catch (Exception exp)
                        {
                            SearchUserControl.LogError(CLASS_NAME, "SetBindingDataSource", exp);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "SetBindingDataSource", exp);
            }
        }
        #endregion
        #region RegisterDataTableEvents

        /// <summary>
        /// Passing true subscribes the three row handlers and false removes them. Removal with new
        /// delegate instances works because delegates compare equal by target and method.
        /// </summary>
        internal void RegisterDataTableEvents(bool p_register)
        {
            try
            {
                if (m_objDataTableWithPaging != null)
                {
                    if (p_register)
                    {
                        m_objDataTableWithPaging.OnRowRemoved += new DataTableWithPaging.RowRemoved(m_objDataTableWithPaging_OnRowRemoved);
                        m_objDataTableWithPaging.OnRowInserted += new DataTableWithPaging.RowInserted(m_objDataTableWithPaging_OnRowInserted);
                        m_objDataTableWithPaging.OnDataTableCleared += new DataTableWithPaging.DataTableCleared(m_objDataTableWithPaging_OnDataTableCleared);
                    }
                    else
                    {
                        m_objDataTableWithPaging.OnRowRemoved -= new DataTableWithPaging.RowRemoved(m_objDataTableWithPaging_OnRowRemoved);
                        m_objDataTableWithPaging.OnRowInserted -= new DataTableWithPaging.RowInserted(m_objDataTableWithPaging_OnRowInserted);
                        m_objDataTableWithPaging.OnDataTableCleared -= new DataTableWithPaging.DataTableCleared(m_objDataTableWithPaging_OnDataTableCleared);
                    }
                }
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "RegisterDataTableEvents", exp);
            }
        }
        #endregion
        #region TreeListViewWithPaging_DataSourceChanged

        private void TreeListViewWithPaging_DataSourceChanged(object sender, EventArgs e)
        {
        }
        #endregion
        #region m_objDataTableWithPaging_OnUnbindDataTable

        private void m_objDataTableWithPaging_OnUnbindDataTable()
        {
            try
            {
                if (!m_objDataTableWithPaging.Stop)
                {
                    Invoke(new delegate_RefreshTreeListView(unbindDataTable));
                }
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "m_objDataTableWithPaging_OnUnbindDataTable", exp);
            }
        }
        #endregion
        #region unbindDataTable

        private void unbindDataTable()
        {
            try
            {
                DataSource = null;
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "unbindDataTable", exp);
            }
        }
        #endregion
        #region TreeListViewWithPaging_DataError

        private void TreeListViewWithPaging_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
        }
        #endregion

        #region GetCellValue

        /// <summary>
        /// Scans the rows in order and returns the named cell of the first row whose Tag equals
        /// TagValue. MatchFound tells a missing row apart from a row whose cell value is null. A
        /// row with a null Tag throws on Equals, which ends the scan through the catch.
        /// </summary>
        internal object GetCellValue(object TagValue, string ColumnName, out bool MatchFound)
        {
            string l_strMethodName = "GetCellValue";
            object objCellValue = null;
            MatchFound = false;
            try
            {
                if (Rows != null && Rows.Count > 0)
                {
                    for (int i = 0; i < Rows.Count; i++)
                    {
                        if (Rows[i].Tag.Equals(TagValue))
                        {
                            MatchFound = true;
                            objCellValue = Rows[i].Cells[ColumnName].Value;
                            break;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, l_strMethodName, exp);
            }
            finally
            {
                TagValue = null;
                ColumnName = null;
            }
            return objCellValue;
        }
        #endregion
        #region SetCellValue

        /// <summary>
        /// Builds a copy of the matching row with one cell changed, then removes the old row and
        /// inserts the copy at the same index. The row's position in the grid is kept, and the grid
        /// is repainted. Only the first matching row is changed.
        /// </summary>
        internal void SetCellValue(object TagValue, string ColumnName, object ColumnValue)
        {
            try
            {
                if (Rows != null && Rows.Count > 0)
                {
                    for (int i = 0; i < Rows.Count; i++)
                    {
                        if (Rows[i].Tag.Equals(TagValue))
                        {
                            TreeListRow NewItem = SetCellValueToTreeListRow(Rows[i], ColumnName, ColumnValue);
                            Rows.Remove(Rows[i]);
                            Rows.Insert(i, NewItem);
                            Update();
                            RefreshTreeListRow();
                            break;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "SetCellValue", exp);
            }
        }

        /// <summary>
        /// Returns a new row that reuses every cell of p_row except the one in ColumnName, and
        /// keeps the row's Tag and RowDetails. The changed cell becomes a new ImageCell when the
        /// old cell is an ImageCell or its column has a header image. Otherwise the existing cell
        /// object's value is overwritten. For an image, ColumnValue must be a byte array, and null
        /// gives an empty image.
        /// </summary>
        private TreeListRow SetCellValueToTreeListRow(TreeListRow p_row, string ColumnName, object ColumnValue)
        {
            TreeListRow objTreeListRow = null;
            try
            {
                if (p_row != null)
                {
                    if (p_row.Cells.Count > 0)
                    {
                        objTreeListRow = new TreeListRow(p_row.TreeListView);
                        objTreeListRow.Height = m_ImageCellHeight;
                        for (int i = 0; i < p_row.Cells.Count; i++)
                        {
                            if (p_row.Cells[i].ParentColumn.Name == ColumnName)
                            {
                                if (p_row.Cells[i].GetType() == typeof(ImageCell))
                                {
                                    ImageCell ic = new ImageCell();
                                    Image img = null;
                                    if (ColumnValue != null)
                                    {
                                        img = GetImageFromByteArray(((byte[])ColumnValue));
                                    }

                                    ic.CellImage = img;
                                    ic.Height = m_ImageCellHeight;
                                    objTreeListRow.Cells.Add(ic);
                                }
                                else
                                {
                                    // A cell that is not yet an ImageCell can still belong to an
                                    // image column. This is decided by the header image of the
                                    // column at the stored index.
                                    int l_ColIndex = GetColumnIndexFromColName(ColumnName);
                                    bool l_bIsImageColumn = IsImageColumn(l_ColIndex);
                                    if (!l_bIsImageColumn)
                                    {
                                        CG.Controls.Grid.Data.TreeListCell objTreeListCell = p_row.Cells[i];
                                        objTreeListCell.Value = ColumnValue;
                                        objTreeListRow.Cells.Add(objTreeListCell);
                                    }
                                    else
                                    {
                                        ImageCell ic = new ImageCell();
                                        Image img = null;
                                        if (ColumnValue != null)
                                        {
                                            img = GetImageFromByteArray(((byte[])ColumnValue));
                                        }

                                        ic.CellImage = img;
                                        ic.Height = m_ImageCellHeight;
                                        objTreeListRow.Cells.Add(ic);
                                    }
                                }
                            }
                            else
                            {
                                objTreeListRow.Cells.Add(p_row.Cells[i]);
                            }
                        }
                        objTreeListRow.Tag = p_row.Tag;
                        objTreeListRow.RowDetails = p_row.RowDetails;
                    }
                    else
                    {
                        // A row without cells is replaced by an empty row that only carries the
                        // Tag over.
                        objTreeListRow = new TreeListRow(p_row.TreeListView);
                        objTreeListRow.Tag = p_row.Tag;
                    }
                }
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "SetCellValueToTreeListRow", exp);
            }
            return objTreeListRow;
        }
        #endregion

        #region IsImageColumn

        /// <summary>
        /// Reports whether the column at ColIndex shows a header image. An index of -1, returned
        /// for an unknown name, throws inside the try, so the result is false.
        /// </summary>
        private bool IsImageColumn(int ColIndex)
        {
            string l_strMethodName = "IsImageColumn";
            bool blnIsImageColumn = false;
            try
            {
                if (Columns.Count > 0)
                {
                    TreeListColumn col = Columns[ColIndex];
                    if (col.ColumnImage != null)
                    {
                        blnIsImageColumn = true;
                    }
                }
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, l_strMethodName, exp);
            }
            return blnIsImageColumn;
        }

        #endregion

        #region createTreeListColumns

        /// <summary>
        /// Sets the header in this order of choice: resource text, then the given display name if
        /// there is no header image, then the image alone. An image-only column has a fixed width
        /// of 25 and cannot be resized. The name is recorded for GetColumnIndexFromColName, and
        /// cells cannot be edited.
        /// </summary>
        private TreeListColumn createTreeListColumn(string p_name, string p_displayName, int ColumnIndex)
        {
            string l_strheaderColumnDisplayName = "";
            TreeListColumn objTreeListColumn = new TreeListColumn();
            Image objImage = null;

            try
            {
                objTreeListColumn.WordWrap = true;

                l_strheaderColumnDisplayName = getColumnDisplayName(p_name);

                SaveColumnNameAndItsIndex(p_name, ColumnIndex);
                objImage = GetHeaderColumnImage(p_name);

                if (!l_strheaderColumnDisplayName.Equals(""))
                {
                    objTreeListColumn.Text = l_strheaderColumnDisplayName;
                }
                else if (objImage == null)
                {
                    objTreeListColumn.Text = p_displayName;
                }
                else
                {
                    objTreeListColumn.Text = "";
                    objTreeListColumn.ColumnImage = objImage;
                    objTreeListColumn.Width = m_ImageColumnWidth;
                    objTreeListColumn.AllowResize = false;
                }

                objTreeListColumn.Name = p_name;
                objTreeListColumn.AllowEdit = false;
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "createTreeListColumn", exp);
            }
            return objTreeListColumn;
        }
        #endregion

        #region GetHeaderColumnImage

        /// <summary>
        /// Looks the name up in the shared MessageClass name-to-image map and returns null when the
        /// map is missing, empty or has no entry.
        /// </summary>
        private Image GetHeaderColumnImage(string ColumnName)
        {
            Image l_objImage = null;
            try
            {
                if (MessageClass.m_HeaderColNamesAndTheirImages != null)
                {
                    if (MessageClass.m_HeaderColNamesAndTheirImages.Count > 0)
                    {
                        if (MessageClass.m_HeaderColNamesAndTheirImages.ContainsKey(ColumnName))
                        {
                            l_objImage = MessageClass.m_HeaderColNamesAndTheirImages[ColumnName];
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "GetHeaderColumnImage", exp);
            }
            return l_objImage;
        }
        #endregion

        #region SaveColumnNameAndItsIndex

        /// <summary>
        /// A name already present keeps its first index, so a later call with the same name changes
        /// nothing.
        /// </summary>
        private void SaveColumnNameAndItsIndex(string ColumnName, int ColumnIndex)
        {
            try
            {
                if (m_HeaderColumnNameAndColIndex == null)
                {
                    m_HeaderColumnNameAndColIndex = new Dictionary<string, int>();
                }
                if (!m_HeaderColumnNameAndColIndex.ContainsKey(ColumnName))
                {
                    m_HeaderColumnNameAndColIndex.Add(ColumnName, ColumnIndex);
                }
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "SaveColumnNameAndItsIndex", exp);
            }
        }
        #endregion

        #region GetColumnIndexFromColName

        /// <summary>
        /// Returns the number stored for the column name, or -1 when the map is missing, empty or
        /// lacks the name.
        /// </summary>
        private int GetColumnIndexFromColName(string COlumnName)
        {
            string l_strMethodName = "GetColumnIndexFromColName";
            int l_iRetVal = -1;
            try
            {
                if (m_HeaderColumnNameAndColIndex != null)
                {
                    if (m_HeaderColumnNameAndColIndex.Count > 0)
                    {
                        if (m_HeaderColumnNameAndColIndex.ContainsKey(COlumnName))
                        {
                            l_iRetVal = m_HeaderColumnNameAndColIndex[COlumnName];
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, l_strMethodName, exp);
            }
            return l_iRetVal;
        }
        #endregion
        #region addCheckBoxColumn

        /// <summary>
        /// Adds a fixed 22-pixel checkbox column that cannot be resized or edited. Its filter has
        /// no UI and uses the SelectionsTrue mode.
        /// </summary>
        private void addCheckBoxColumn(string checkBoxName)
        {
            try
            {
                TreeListCheckBoxColumn checkBoxColumn = new TreeListCheckBoxColumn();
                checkBoxColumn.Name = checkBoxName;
                checkBoxColumn.Filter = new CheckBoxColumnFilter(this);
                checkBoxColumn.Filter.HasUI = false;
                checkBoxColumn.Filter.FilterMode = EnFiltermode.SelectionsTrue;
                checkBoxColumn.AlignCellHorizontal = StringAlignment.Center;
                checkBoxColumn.AlignHeaderHorizontal = StringAlignment.Center;
                checkBoxColumn.Width = 22;
                checkBoxColumn.AllowEdit = false;
                checkBoxColumn.AllowResize = false;
                Columns.Add(checkBoxColumn);
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "addCheckBoxColumn", exp);
            }
        }
        #endregion

        #region m_objDataTableWithPaging_OnDataTableCleared

        private void m_objDataTableWithPaging_OnDataTableCleared()
        {
            try
            {
                // The grid's rows change only on the UI thread, where they are painted, so a
                // table changed on a worker thread has the change replayed there.
                if (InvokeRequired)
                {
                    Invoke(new DataTableWithPaging.DataTableCleared(m_objDataTableWithPaging_OnDataTableCleared));
                    return;
                }
                Rows.Clear();
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "m_objDataTableWithPaging_OnDataTableCleared", exp);
            }
        }
        #endregion
        #region m_objDataTableWithPaging_OnRowInserted

        /// <summary>
        /// Builds the grid row on the UI thread, then places it at the top for Start or at the
        /// bottom for End. A row built after the table is stopped is discarded. Any other position
        /// adds nothing.
        /// </summary>
        private void m_objDataTableWithPaging_OnRowInserted(DataTableWithPaging.UpdatePosition p_updatePosition, DataRow p_dataRow)
        {
            TreeListRow objTreeListRow = null;
            try
            {
                if (InvokeRequired)
                {
                    Invoke(new DataTableWithPaging.RowInserted(m_objDataTableWithPaging_OnRowInserted), new object[] { p_updatePosition, p_dataRow });
                    return;
                }
                objTreeListRow = createTreeListRow(p_dataRow);
                if (m_objDataTableWithPaging.Stop)
                {
                    return;
                }
                switch (p_updatePosition)
                {
                    case DataTableWithPaging.UpdatePosition.Start:
                        Rows.Insert(0, objTreeListRow);
                        break;
                    case DataTableWithPaging.UpdatePosition.End:
                        Rows.Insert(Rows.Count, objTreeListRow);
                        break;
                }
                if (!m_objDataTableWithPaging.Stop)
                {
                    if (IsHandleCreated)
                    {
                        Invoke(new delegate_RefreshTreeListView(RefreshTreeListRow));
                    }
                }
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "m_objDataTableWithPaging_OnRowInserted", exp);
            }
            finally
            {
                objTreeListRow = null;
                p_dataRow = null;
            }
        }
        #endregion
        #region m_objDataTableWithPaging_OnRowRemoved

        /// <summary>
        /// Start removes the first grid row and End removes the last. On an empty grid, End asks
        /// for index -1, and removeTreeListRowAt swallows the resulting exception.
        /// </summary>
        private void m_objDataTableWithPaging_OnRowRemoved(DataTableWithPaging.UpdatePosition p_updatePosition)
        {
            try
            {
                if (InvokeRequired)
                {
                    Invoke(new DataTableWithPaging.RowRemoved(m_objDataTableWithPaging_OnRowRemoved), new object[] { p_updatePosition });
                    return;
                }
                switch (p_updatePosition)
                {
                    case DataTableWithPaging.UpdatePosition.Start:
                        removeTreeListRowAt(0);
                        break;
                    case DataTableWithPaging.UpdatePosition.End:
                        removeTreeListRowAt(Rows.Count - 1);
                        break;
                }
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "m_objDataTableWithPaging_OnRowRemoved", exp);
            }
        }
        #endregion
        #region RefreshTreeListRow

        /// <summary>
        /// Repaints the grid on the UI thread, and does nothing once the control is disposed.
        /// </summary>
        private void RefreshTreeListRow()
        {
            try
            {
                if (InvokeRequired)
                {
                    Invoke(new delegate_RefreshTreeListView(RefreshTreeListRow));
                    return;
                }
                if (!IsDisposed)
                {
                    Refresh();
                }
            }
            catch (ThreadAbortException) { }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "RefreshTreeListRow", exp);
            }
        }
        #endregion
        #region createTreeListRow

        /// <summary>
        /// Turns a table row into grid cells in column order. The first value becomes a checkbox
        /// when the table has a checkbox column, byte arrays become image cells, and everything
        /// else becomes a text cell. A value that fails to convert still adds an empty cell, so
        /// later cells stay under their own columns. The row's Tag is taken from the unique-key
        /// cell, and subscribers may then attach row details.
        /// </summary>
        private TreeListRow createTreeListRow(DataRow p_dataRow)
        {
            TreeListRow objTreeListRow = null;
            try
            {
                objTreeListRow = CreateRow();
                objTreeListRow.Height = m_ImageCellHeight;
                int i = -1;
                foreach (Object cellValue in p_dataRow.ItemArray)
                {
                    try
                    {
                        i++;
                        //to add checkbox at 0th position
                        if (m_objDataTableWithPaging.AddCheckBoxColumn && i == 0)
                        {
                            // The first value is read as a boolean. True gives a checked box, and
                            // anything else that converts gives an unchecked one.
                            if (Convert.ToBoolean(p_dataRow.ItemArray[0]) == true)
                            {
                                objTreeListRow.Cells.Add(new CheckBoxCell(CheckState.Checked));
                            }
                            else
                            {
                                objTreeListRow.Cells.Add(new CheckBoxCell(CheckState.Unchecked));
                            }
                        }
                        else
                        {
                            if (cellValue.GetType() == typeof(byte[]))
                            {
                                Image objImage = GetImageFromByteArray(((byte[])cellValue));
                                ImageCell ic = new ImageCell();
                                ic.CellImage = objImage;
                                ic.Height = m_ImageCellHeight;
                                objTreeListRow.Cells.Add(ic);
                            }
                            else
                            {
                                objTreeListRow.Cells.Add(new TreeListCell(cellValue));
                            }
                        }
                    }
                    catch (Exception)
                    {
                        objTreeListRow.Cells.Add(new TreeListCell(null));
                        continue;
                    }
                }
                // If the unique-key cell does not exist, the index exception is swallowed below.
                // The row is still returned, without a Tag and without raising the details event.
                objTreeListRow.Tag = objTreeListRow.Cells[MessageClass.m_uniqueKey].Value;
                RaiseEventAddRowDetails(objTreeListRow);
            }
            catch (IndexOutOfRangeException) { }
            catch (ArgumentOutOfRangeException) { }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "createTreeListRow", exp);
            }
            finally
            {
                p_dataRow = null;
            }
            return objTreeListRow;
        }
        #endregion

        #region GetImageFromByteArray

        /// <summary>
        /// Decodes image bytes with GDI+. The stream is left open, because an image read from a
        /// stream needs that stream for its lifetime. Bytes that are not a valid image are logged,
        /// and the method returns null.
        /// </summary>
        private Image GetImageFromByteArray(byte[] imageBytes)
        {
            Image objImage = null;
            try
            {
                MemoryStream imgMemoryStream = new MemoryStream(imageBytes);
                objImage = Image.FromStream(imgMemoryStream);
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "GetImageFromByteArray", exp);
            }
            return objImage;
        }
        #endregion

        #region RaiseEventAddRowDetails

        /// <summary>
        /// Fires OnAddRowDetails synchronously, and only for rows that have no RowDetails yet. A
        /// row that already carries details is never handed to subscribers again.
        /// </summary>
        private void RaiseEventAddRowDetails(Object p_objTreeListRow)
        {
            try
            {
                TreeListRow objTreeListRow = (TreeListRow)p_objTreeListRow;
                if (m_addRowDetails != null && objTreeListRow.RowDetails == null)
                {
                    m_addRowDetails.Invoke(objTreeListRow);
                }
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "RaiseEventAddRowDetails", exp);
            }
        }
        #endregion
        #region removeTreeListRowAt

        private void removeTreeListRowAt(int p_index)
        {
            try
            {
                Rows.RemoveAt(p_index);
            }
            catch (IndexOutOfRangeException) { }
            catch (ArgumentOutOfRangeException) { }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "addTreeListRow", exp);
            }
        }
        #endregion
        #region VerticalScrollBar_Scroll

        /// <summary>
        /// Converts a vertical scroll into a page request. The direction gives Start or End, and
        /// thumb drags or page clicks ask for a VeryLargeChange. Only scrolls that start below the
        /// top are paged here.
        /// </summary>
        private void VerticalScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            try
            {
                int l_maxValue = VerticalScrollBar.Maximum;
                int l_minValue = VerticalScrollBar.Minimum;
                if (e.OldValue > 0)
                {
                    //when the results are is added, ignore scroll event
                    if ((m_objDataTableWithPaging as ProcessResultItem.ProcessResultItem).IsInProcess)
                    {
                        // While the table is still adding results, the scroll is undone by
                        // restoring the old value, so no page request overlaps the running one.
                        VerticalScrollBar.Value = e.OldValue;
                        return;
                    }

                    DataTableWithPaging.UpdatePosition l_updatePosition = DataTableWithPaging.UpdatePosition.End;
                    DataTableWithPaging.UpdateType l_updateType = DataTableWithPaging.UpdateType.SmallChange;
                    int l_valueDiff = e.NewValue - e.OldValue;
                    if (l_valueDiff < 0)
                    {
                        l_valueDiff *= -1;
                        l_updatePosition = DataTableWithPaging.UpdatePosition.Start;
                    }

                    if (e.Type == ScrollEventType.ThumbTrack
                        || e.Type == ScrollEventType.LargeDecrement
                        || e.Type == ScrollEventType.LargeIncrement)
                    {
                        l_updateType = DataTableWithPaging.UpdateType.VeryLargeChange;
                    }

                    // A page is requested when the jump exceeds a third of the range, or when
                    // scrolling up into the first third or down into the last third. For example,
                    // with Maximum 300, a move from 150 to 210 requests End, a move from 150 to 90
                    // requests Start, and a move from 150 to 160 requests nothing.
                    if ((l_valueDiff > (l_maxValue / 3)) ||
                        (((l_maxValue / 3) >= e.NewValue && 0 <= e.NewValue && l_updatePosition == DataTableWithPaging.UpdatePosition.Start) ||
                        (((l_maxValue / 3) * 2) <= e.NewValue && l_maxValue >= e.NewValue && DataTableWithPaging.UpdatePosition.End == l_updatePosition)))
                    {
                        RaiseEventUpdateDataTable(l_updatePosition, l_updateType);
                    }
                    else
                    {
                        // Reaching either end of the bar outside those cases still requests a very
                        // large page in that direction.
                        if (e.NewValue == l_maxValue || e.Type == ScrollEventType.Last)
                        {
                            RaiseEventUpdateDataTable(DataTableWithPaging.UpdatePosition.End, DataTableWithPaging.UpdateType.VeryLargeChange);
                        }
                        if (e.NewValue == 0 || e.Type == ScrollEventType.First)
                        {
                            RaiseEventUpdateDataTable(DataTableWithPaging.UpdatePosition.Start, DataTableWithPaging.UpdateType.VeryLargeChange);
                        }
                    }
                }
                else if ((e.ScrollOrientation == ScrollOrientation.HorizontalScroll))
                {
                    if (e.NewValue == 0)
                    {
                        RaiseEventUpdateDataTable(DataTableWithPaging.UpdatePosition.Start, DataTableWithPaging.UpdateType.VeryLargeChange);
                    }
                    else if (e.NewValue == VerticalScrollBar.Maximum)
                    {
                        RaiseEventUpdateDataTable(DataTableWithPaging.UpdatePosition.End, DataTableWithPaging.UpdateType.VeryLargeChange);
                    }
                }
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "VerticalScrollBar_Scroll", exp);
            }
        }
        #endregion
        #region TreeListViewWithPaging_MouseWheel

        /// <summary>
        /// A wheel turn toward the user (negative delta) requests the next page at End, and a turn
        /// away requests one at Start. Both use LargeChange, and both are skipped while results are
        /// being added.
        /// </summary>
        private void TreeListViewWithPaging_MouseWheel(object sender, MouseEventArgs e)
        {
            try
            {
                int l_delta = e.Delta;
                int l_value = VerticalScrollBar.Value;
                if (l_delta < 0)
                {
                    //when the results are is added, ignore scroll event
                    if (!(m_objDataTableWithPaging as ProcessResultItem.ProcessResultItem).IsInProcess)
                    {
                        RaiseEventUpdateDataTable(DataTableWithPaging.UpdatePosition.End, DataTableWithPaging.UpdateType.LargeChange);
                    }
                }
                else if (l_delta > 0)
                {
                    //when the results are is added, ignore scroll event
                    if (!(m_objDataTableWithPaging as ProcessResultItem.ProcessResultItem).IsInProcess)
                    {
                        RaiseEventUpdateDataTable(DataTableWithPaging.UpdatePosition.Start, DataTableWithPaging.UpdateType.LargeChange);
                    }
                }
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "TreeListViewWithPaging_MouseWheel", exp);
            }
        }
        #endregion
        #region DataTableUpdateHandler(UpdateDataTable)

        /// <summary>
        /// Packs the position and size of change into event args for the table's UpdateDataTable,
        /// which runs later on a worker thread. This method returns at once, without waiting for
        /// that update.
        /// </summary>
        private void RaiseEventUpdateDataTable(DataTableWithPaging.UpdatePosition f_updatePosition,
            DataTableWithPaging.UpdateType f_updateType)
        {
            try
            {
                object ObjEventArgs = new DataTableWithPaging.DataTableUpdateEventArgs(f_updatePosition, f_updateType);
                // The table update runs on a thread pool thread, so the UI thread is not blocked.
                // The row events it raises therefore arrive off the UI thread, which is why the
                // row handlers replay them there through Invoke.
                ThreadPool.QueueUserWorkItem(new WaitCallback(m_objDataTableWithPaging.UpdateDataTable), ObjEventArgs);
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError(CLASS_NAME, "RaiseEventUpdateDataTable", exp);
            }
        }
        #endregion
    }
}
