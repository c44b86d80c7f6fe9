/*
 * Shows search results in a paged tree grid and, while auto preview is on, writes a plain-text
 * preview under each mail row. The grid calls back through OnAddRowDetails for each row it adds,
 * and Set_AutoPreview reruns the same method over the rows already shown. The host supplies the
 * preview pieces through OnGetTokensForAutoPreview.
 */
using System.Collections.Generic;
using CG.Controls.Grid;
using TORTEZA.SysMessagingItems;

namespace SelriVel.Tools.SearchUI
{
    /// <summary>
    /// Mail and attachment results in the paged grid, with their columns, and, while auto preview
    /// is on, each mail's text around its first hit under its row.
    /// </summary>
    internal class TreeListViewForResults : ListViewForResults
    {
        public delegate Tokens[] GetTokensForAutoPreview(Mail p_objMail);
        public event GetTokensForAutoPreview OnGetTokensForAutoPreview;

        public bool IsAutoPreviewOn { get; set; }

        public TreeListViewForResults(DataTableWithPaging p_objDataTableWithPaging) : base(p_objDataTableWithPaging)
        {
            // Hooked here so that rows get their preview as the grid adds them, not only when the
            // preview is switched on or off.
            m_treeListView.OnAddRowDetails += new TreeListViewWithPaging.AddRowDetails(AddRowDetails);
        }

        internal void SetBindingDataSource(Dictionary<string, ClassDataTable.GridViewHeaderDetails> p_dicVisibleColumns)
        {
            m_treeListView.SetBindingDataSource(m_DataTableWithPaging, p_dicVisibleColumns);
        }

        internal object GetCellValue(object p_objTag, string p_strColumnName, out bool p_blnMatchFound)
        {
            return m_treeListView.GetCellValue(p_objTag, p_strColumnName, out p_blnMatchFound);
        }

        internal void SetCellValue(object p_objTag, string p_strColumnName, object p_objValue)
        {
            m_treeListView.SetCellValue(p_objTag, p_strColumnName, p_objValue);
        }

        /// <summary>
        /// Shows or hides the preview text of every row.
        /// </summary>
        internal bool Set_AutoPreview(bool p_blnOn)
        {
            IsAutoPreviewOn = p_blnOn;
            foreach (TreeListRow l_objRow in m_treeListView.Rows)
            {
                // Cleared first because AddRowDetails only ever sets the text. With preview off it
                // leaves the row untouched, so this null is what hides the old preview.
                l_objRow.RowDetails = null;
                AddRowDetails(l_objRow);
            }
            m_treeListView.Refresh();
            return true;
        }

        private void AddRowDetails(TreeListRow p_objRow)
        {
            // Both conditions are checked before RequestItem, so with preview off or no handler
            // nothing is fetched. An item that is not a Mail gets no preview.
            Mail l_objMail = IsAutoPreviewOn && OnGetTokensForAutoPreview != null ? RequestItem(p_objRow.Tag) as Mail : null;
            Tokens[] l_arrTokens = l_objMail == null ? null : OnGetTokensForAutoPreview(l_objMail);
            if (l_arrTokens != null)
            {
                // Only each token's text is kept, joined with no separator, so highlight flags and
                // colours go no further. For example, "Dear ", "invoice" and " due" give "Dear
                // invoice due". A null array leaves RowDetails as it was.
                p_objRow.RowDetails = string.Concat(System.Array.ConvertAll(l_arrTokens, t => t.Text));
            }
        }
    }
}
