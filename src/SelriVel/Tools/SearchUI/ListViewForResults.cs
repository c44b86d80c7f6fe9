/*
 * Connects a paging result table to a TreeListViewWithPaging grid, under a header that holds the
 * found-count label and the duplicates button. Whenever the table reports a page move
 * (OnDataTableUpdated) or a ProcessResultItem table reports OnHideProcessing, the header text is
 * rebuilt through OnLanguageChanged, posted to the UI thread if needed. Ticks are stored in the
 * table's CheckedRows rather than in the grid, so they persist as rows page in and out. MouseUp
 * reads a flag that CellClick sets, so it depends on the grid raising CellClick before MouseUp for
 * the same click.
 */
using System;
using System.Collections;
using System.Threading;
using System.Windows.Forms;
using CG.Controls.Grid;
using CG.Controls.Grid.Cells;
using CG.Controls.Grid.Data;

namespace SelriVel.Tools.SearchUI
{
    /// <summary>
    /// The results of one item type: the found count, the remove-duplicates button and the grid
    /// of the result table's rows, tagged with their ItemIDs. A click on a row's box ticks it; a
    /// click elsewhere on the row previews its item; a right click opens the host's menu.
    /// </summary>
    internal class ListViewForResults : UserControl
    {
        private const string CLASS_NAME = "ListViewForResults";

        public delegate void HideProcessing(string p_tableName);
        public delegate void ShowProcessing(string p_tableName);
        public delegate void requestResultObjectEventHandler(object p_ID, out object p_resultItem);
        public delegate void StartItemPreview(object p_item);
        public delegate ContextMenuStrip requestContextMenuObjEventHandler();

        /// <summary>
        /// Raised when the table has been filled or moved; the list is ready again.
        /// </summary>
        public event HideProcessing OnHideProcessing;
        public event ShowProcessing OnShowProcessing;
        public event requestResultObjectEventHandler OnResultRequest;
        public event StartItemPreview OnStartItemPreview;
        public event requestContextMenuObjEventHandler OnContextMenuRequest;

        /// <summary>
        /// Its events drive this control, and its CheckedRows holds the ticked ItemIDs.
        /// </summary>
        internal DataTableWithPaging m_DataTableWithPaging;
        internal TreeListViewWithPaging m_treeListView;
        internal Panel panelListView;
        internal Button m_btnRemoveDuplicates;
        internal ContextMenuStrip m_GridViewContextMenu;
        private Label m_lblFoundCount;
        /// <summary>
        /// Flipped by each duplicates click; OnLanguageChanged uses it to pick the button text.
        /// </summary>
        private bool m_blnDuplicatesRemoved;
        /// <summary>
        /// Set by CellClick when the clicked cell is a check box, then read and cleared by MouseUp,
        /// so ticking a box does not also start a preview.
        /// </summary>
        private bool m_blnBoxClicked;

        public ListViewForResults(DataTableWithPaging p_objDataTableWithPaging)
        {
            m_DataTableWithPaging = p_objDataTableWithPaging;
            Dock = DockStyle.Fill;
            m_treeListView = new TreeListViewWithPaging { Dock = DockStyle.Fill };
            m_treeListView.CellClick += new EventHandler(m_treeListView_CellClick);
            m_treeListView.MouseUp += new MouseEventHandler(m_treeListView_MouseUp);
            panelListView = new Panel { Dock = DockStyle.Fill };
            panelListView.Controls.Add(m_treeListView);
            m_lblFoundCount = new Label { Name = "lblFoundCount", Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
            // Visibility is read once here; changing the setting later does not show or hide an
            // existing button.
            m_btnRemoveDuplicates = new Button { Dock = DockStyle.Right, Width = 130, Visible = MessageClass.ShowRemoveDuplicatesButton };
            m_btnRemoveDuplicates.Click += new EventHandler(m_btnRemoveDuplicates_Click);
            Panel l_pnlHeader = new Panel { Dock = DockStyle.Top, Height = 26 };
            l_pnlHeader.Controls.Add(m_lblFoundCount);
            l_pnlHeader.Controls.Add(m_btnRemoveDuplicates);
            Controls.Add(panelListView);
            Controls.Add(l_pnlHeader);
            m_DataTableWithPaging.OnDataTableUpdated += new DataTableWithPaging.DataTableUpdated(m_DataTableWithPaging_OnDataTableUpdated);
            // For a table that is not a ProcessResultItem the cast gives null, and only
            // OnDataTableUpdated refreshes the count.
            ProcessResultItem.ProcessResultItem l_objResults = m_DataTableWithPaging as ProcessResultItem.ProcessResultItem;
            if (l_objResults != null)
            {
                l_objResults.OnHideProcessing += delegate { RefreshFoundCount(); };
            }
        }

        internal void OnLanguageChanged(string p_strLanguage)
        {
            // The button names the action its next click will do: after duplicates are removed, it
            // offers to show them.
            m_btnRemoveDuplicates.Text = ResourceFetcher.GetString(m_blnDuplicatesRemoved ? "SEARCHUSERCONTROL_BUTTON_SHOWDUPLICATES" : "SEARCHUSERCONTROL_BUTTON_REMOVEDUPLICATES");
            // The label is the key's text, a space, then FoundCountString; with
            // TotalItemsFoundCount 42 it ends in " 42".
            m_lblFoundCount.Text = ResourceFetcher.GetString("SEARCHUSERCONTROL_LABEL_FOUNDITEMS") + " " + m_DataTableWithPaging.FoundCountString;
            m_treeListView.OnLanguageChanged(p_strLanguage);
        }

        internal void Reset()
        {
            m_treeListView.Reset();
        }

        /// <summary>
        /// The ItemIDs of the ticked rows.
        /// </summary>
        internal ICollection GetSelectedItemObjects()
        {
            // A copy is returned, so callers cannot alter the ticks, and a null list gives an
            // empty one.
            return m_DataTableWithPaging.CheckedRows == null ? new ArrayList() : new ArrayList(m_DataTableWithPaging.CheckedRows);
        }

        /// <summary>
        /// The ItemID of the row last clicked, if any.
        /// </summary>
        internal ArrayList GetCurrentSelectedItemObject()
        {
            ArrayList l_arrSelected = new ArrayList();
            if (m_treeListView.SelectedRow != null)
            {
                // Row tags hold ItemIDs, so this is the ItemID of the selected row.
                l_arrSelected.Add(m_treeListView.SelectedRow.Tag);
            }
            return l_arrSelected;
        }

        protected object RequestItem(object p_objItemID)
        {
            object l_objItem = null;
            // Without a handler or an ID the result stays null, and the preview at the MouseUp
            // handler is then started with null.
            if (OnResultRequest != null && p_objItemID != null)
            {
                OnResultRequest(p_objItemID, out l_objItem);
            }
            return l_objItem;
        }

        private void m_DataTableWithPaging_OnDataTableUpdated(int p_start, int p_end)
        {
            if (OnHideProcessing != null)
            {
                OnHideProcessing(m_DataTableWithPaging.TableName);
            }
            RefreshFoundCount();
        }

        private void RefreshFoundCount()
        {
            try
            {
                // Table events may come from a worker thread, for instance after ShowDuplicates is
                // queued to the thread pool, so the label update is posted to the UI thread.
                // BeginInvoke does not wait for it to run.
                if (InvokeRequired)
                {
                    BeginInvoke((MethodInvoker)delegate { OnLanguageChanged(MessageClass.SELECTED_LANGUAGE); });
                }
                else
                {
                    OnLanguageChanged(MessageClass.SELECTED_LANGUAGE);
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "RefreshFoundCount", ex);
            }
        }

        private void m_treeListView_CellClick(object sender, EventArgs e)
        {
            TreeListCell l_objCell = (TreeListCell)sender;
            CheckBoxCell l_objCheckBox = l_objCell as CheckBoxCell;
            m_blnBoxClicked = l_objCheckBox != null;
            if (m_blnBoxClicked)
            {
                // The new state is the opposite of Checked: a checked box becomes unchecked, and
                // an unchecked or indeterminate box becomes checked.
                bool l_blnCheck = l_objCheckBox.CheckState != CheckState.Checked;
                l_objCheckBox.Value = l_blnCheck;
                if (m_DataTableWithPaging.CheckedRows == null)
                {
                    m_DataTableWithPaging.CheckedRows = new ArrayList();
                }
                // Removing before adding keeps at most one entry per ItemID; ArrayList.Remove does
                // nothing when the ID is absent.
                m_DataTableWithPaging.CheckedRows.Remove(l_objCell.Row.Tag);
                if (l_blnCheck)
                {
                    m_DataTableWithPaging.CheckedRows.Add(l_objCell.Row.Tag);
                }
                // Repaints so the new box state is shown at once.
                m_treeListView.Invalidate();
            }
        }

        private void m_treeListView_MouseUp(object sender, MouseEventArgs e)
        {
            TreeListRow l_objRow = m_treeListView.SelectedRow;
            try
            {
                // A preview starts only for a left click that did not land on a box, with a row
                // selected and a listener attached; OnShowProcessing is raised first so the host
                // can show it is busy.
                if (e.Button == MouseButtons.Left && !m_blnBoxClicked && l_objRow != null && OnStartItemPreview != null)
                {
                    if (OnShowProcessing != null)
                    {
                        OnShowProcessing(m_DataTableWithPaging.TableName);
                    }
                    OnStartItemPreview(RequestItem(l_objRow.Tag));
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "m_treeListView_MouseUp", ex);
            }
            // Cleared whatever happened, so the next plain click on a row previews again.
            m_blnBoxClicked = false;
            // On a right click the host's menu is used; m_GridViewContextMenu is the fallback when
            // no handler is attached or the handler returns null. The menu opens at the mouse
            // point within the grid.
            ContextMenuStrip l_objMenu = e.Button != MouseButtons.Right ? null : (OnContextMenuRequest == null ? null : OnContextMenuRequest()) ?? m_GridViewContextMenu;
            if (l_objMenu != null)
            {
                l_objMenu.Show(m_treeListView, e.Location);
            }
        }

        /// <summary>
        /// Hides the results whose item is already listed, or shows them again.
        /// </summary>
        private void m_btnRemoveDuplicates_Click(object sender, EventArgs e)
        {
            ProcessResultItem.ProcessResultItem l_objResults = m_DataTableWithPaging as ProcessResultItem.ProcessResultItem;
            // Flipped before the work starts, so the button text set at the end already shows the
            // new state.
            m_blnDuplicatesRemoved = !m_blnDuplicatesRemoved;
            if (m_blnDuplicatesRemoved)
            {
                if (OnShowProcessing != null)
                {
                    OnShowProcessing(m_DataTableWithPaging.TableName);
                }
                // Removal runs on this thread after OnShowProcessing. Showing duplicates again is
                // queued to the thread pool, so any table events it raises reach RefreshFoundCount
                // from a worker thread.
                l_objResults.RemoveDuplicates();
            }
            else
            {
                ThreadPool.QueueUserWorkItem(delegate { l_objResults.ShowDuplicates(); });
            }
            // Updates the button text and the count right away, without waiting for a table event.
            OnLanguageChanged(MessageClass.SELECTED_LANGUAGE);
        }
    }
}
