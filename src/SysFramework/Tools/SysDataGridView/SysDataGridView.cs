/*
 * Extends DataGridView with a fixed read-only, full-row-select look and shows rows from a
 * DataTable held in m_dtCacheSource. SetVirtualDataSource and ClearSysGridView change that table
 * and then call UpdateSysGridView, which sets RowCount to the table's row count. The
 * CellValueNeeded handler reads each cell from the same row and column index in the table.
 * Clicking a check box column flips the boolean stored in the table. The scroll and wheel handlers
 * count pages with ceiling division by PagingSize and call initGrid for the next page. Every
 * handler swallows its exceptions, so a bad index or missing table leaves the grid as it was.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SysFramework.Tools.SysDataGridView
{
    public class SysDataGridView:DataGridView
    {
        /// <summary>
        /// Paging state updated by the scroll and wheel handlers; m_TotalPage is the ceiling of row
        /// count over m_PagingSize.
        /// </summary>
        private int m_TotalPage;
        private int m_CurrentPage;
        private int m_RecordCount;
        private System.Data.DataTable m_PageTable;


        /// <summary>
        /// Page-count divisor; a zero value makes the page count throw DivideByZeroException, which
        /// the handlers swallow.
        /// </summary>
        private int m_PagingSize;

        /// <summary>
        /// Public, so callers can replace the table directly, but RowCount only follows such a
        /// change after UpdateSysGridView is called.
        /// </summary>
        public System.Data.DataTable m_dtCacheSource;

        public int PagingSize
        {
            get
            {
                return m_PagingSize;
            }
            set
            {
                m_PagingSize = value;
            }
        }

        public SysDataGridView()
        {
            // Styling and event wiring happen here, so every instance has the same look and
            // handlers.
            SetGridProperties();
        }

        #region Clear
        /// <summary>
        /// ClearCache
        /// </summary>
        public void ClearSysGridView()
        {
            // With no table set, the Clear call throws, the exception is swallowed and RowCount is
            // left unchanged.
            try
            {
                // clear cache memory of data table

                m_dtCacheSource.Rows.Clear();

                // Update grid after clearing a virtual source 
                UpdateSysGridView();
            }
            catch (Exception)
            {

            }
        }
        #endregion

        #region SetSource
        /// <summary>
        /// SetVirtualDataSource

        /// </summary>
        /// <param name="p_objDataTable"></param>
        public void SetVirtualDataSource(System.Data.DataTable p_objDataTable)
        {
            try
            {
                // The caller's table is stored as given, so later changes to it are seen by
                // CellValueNeeded, but RowCount only changes on the next update.
                m_dtCacheSource = p_objDataTable;
                // virtual data source change, update ui
                UpdateSysGridView();
            }
            catch
            {

            }

        }
        #endregion

        #region Update
        public void UpdateSysGridView()
        {
            try
            {
                if (m_dtCacheSource != null && m_dtCacheSource.Rows != null)
                {
                    // Setting RowCount makes the grid request that many rows through
                    // CellValueNeeded.
                    RowCount = m_dtCacheSource.Rows.Count;
                }
                else
                {
                    RowCount = 0;
                }
            }
            catch (Exception)
            {
                RowCount = 0;
            }
        }
        #endregion

        public void SetPageControlData(ref System.Data.DataTable p_objRecordTable,
            int p_intPagingSize, string p_strFolderName)
        {
            try
            {
                initGrid();
                // The current page is reset to the first only when an earlier count found more
                // than one page.
                if (m_TotalPage > 1)
                {
                    m_CurrentPage = 0;
                }
            }
            catch (Exception)
            {

            }
        }


        #region SetGridProperties
        private void SetGridProperties()
        {
            try
            {
                this.GridColor = System.Drawing.Color.FromArgb(190, 218, 255);
                this.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
                this.ReadOnly = true;
                this.RowHeadersVisible = false;
                this.Dock = DockStyle.Fill;
                this.BackgroundColor = System.Drawing.Color.White;
                this.EnableHeadersVisualStyles = false;
                this.AllowUserToResizeRows = false;
                // Rows cannot be added, deleted or resized by the user, so the row count stays
                // equal to the table's row count.
                this.AllowUserToAddRows = false;
                this.AllowUserToDeleteRows = false;
                this.RowHeadersVisible = false;
                this.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
                this.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.EnableResizing;
                this.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
                this.ColumnHeadersDefaultCellStyle.BackColor = System.Drawing.Color.AliceBlue;
                // Paitning Events
                this.CellPainting += new DataGridViewCellPaintingEventHandler(SysDataGridView_CellPainting);
                this.CellClick += new DataGridViewCellEventHandler(SysDataGridView_CellClick);
                // Cell values are fetched from m_dtCacheSource on demand rather than through
                // DataSource binding.
                this.CellValueNeeded += new DataGridViewCellValueEventHandler(SysDataGridView_CellValueNeeded);
            }
            catch (Exception)
            {

            }
        }
        #endregion

        #region CellClickEvent
        private void SysDataGridView_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // Ignore clicks that are not in our check box column.

                if (this.Columns[e.ColumnIndex].GetType() == typeof(System.Windows.Forms.DataGridViewCheckBoxColumn))
                {
                    // The grid's row and column indexes are used directly on the DataTable, so its
                    // columns must be in the grid's order; header clicks (row -1) and DBNull
                    // values throw and are swallowed.
                    Boolean cellValue = Convert.ToBoolean(this.m_dtCacheSource.Rows[e.RowIndex][e.ColumnIndex]);
                    this.m_dtCacheSource.Rows[e.RowIndex][e.ColumnIndex] = !cellValue;
                    // Repainting makes the grid read the flipped value back through
                    // CellValueNeeded.
                    this.Refresh();
                }
            }
            catch
            {

            }
        }
        #endregion
        #region CellValueNeeded

        public void SysDataGridView_CellValueNeeded(object sender,
            DataGridViewCellValueEventArgs e)
        {
            try
            {
                // Any index outside the table throws and is swallowed, leaving the cell empty.
                e.Value = this.m_dtCacheSource.Rows[e.RowIndex][e.ColumnIndex];
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region MouseWheel
        private void SysDataGridView_MouseWheel(object sender, MouseEventArgs e)
        {
            try
            {
                int delta = e.Delta;
                // scroll wheel is clicked down
                if (this.DataSource != null)
                {
                    System.Data.DataTable dt = (System.Data.DataTable)this.DataSource;
                    if (delta < 0)
                    {
                        // Ceiling division: 25 rows with a paging size of 10 gives 25 / 10 + 1 = 3
                        // pages, while 20 rows gives exactly 2.
                        m_RecordCount = dt.Rows.Count;
                        if (m_RecordCount % m_PagingSize == 0)
                        {
                            m_TotalPage = dt.Rows.Count / m_PagingSize;
                        }
                        else
                        {
                            m_TotalPage = (dt.Rows.Count / m_PagingSize) + 1;
                        }

                        // Only a downward turn of the wheel (negative delta) advances the page;
                        // the page is advanced before the check, so m_CurrentPage keeps rising
                        // even after passing m_TotalPage.
                        m_CurrentPage++;
                        if (m_CurrentPage <= m_TotalPage)
                        {
                            initGrid();
                        }
                    }
                }
            }
            catch
            {
            }

        }
        #endregion

        #region PageDown
        /// <summary>
        /// PageDown
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SysDataGridView_Scroll(object sender, ScrollEventArgs e)
        {
            try
            {
                // Only single-step scrolls, such as an arrow click, advance the page; dragging or
                // page-size scrolling does not.
                if (e.Type == ScrollEventType.SmallIncrement
                    && this.DataSource != null)
                {
                    System.Data.DataTable dt = (System.Data.DataTable)this.DataSource;

                    // update current page
                    m_CurrentPage++;
                    m_RecordCount = dt.Rows.Count;
                    if (m_RecordCount % m_PagingSize == 0)
                    {
                        m_TotalPage = dt.Rows.Count / m_PagingSize;
                    }
                    else
                    {
                        m_TotalPage = (dt.Rows.Count / m_PagingSize) + 1;
                    }
                    // set grid
                    if (m_CurrentPage <= m_TotalPage)
                    {
                        initGrid();
                    }

                }
            }
            catch
            {
            }
        }
        #endregion

        #region initGrid
        public void initGrid()
        {

        }
        #endregion

        #region CellPaintEvent

        private void SysDataGridView_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            try
            {
                // Negative row index means the column header row, including the top-left cell;
                // data cells keep default painting.
                if (e.RowIndex < 0)
                {
                    // Header background is a vertical gradient from white at the top to the same
                    // colour used for the grid lines.
                    System.Drawing.Drawing2D.LinearGradientBrush brush = new System.Drawing.Drawing2D.LinearGradientBrush(e.CellBounds, System.Drawing.Color.White, System.Drawing.Color.FromArgb(190, 218, 255), System.Drawing.Drawing2D.LinearGradientMode.Vertical);
                    e.Graphics.FillRectangle(brush, e.CellBounds);
                    brush.Dispose();
                    // Border and text are drawn over the gradient, and Handled stops the default
                    // header painting from covering it.
                    e.Paint(e.CellBounds, DataGridViewPaintParts.Border | DataGridViewPaintParts.ContentForeground);
                    e.Handled = true;
                }
            }
            catch (Exception)
            {

            }
        }
        #endregion
    }
}
