// Stand-in for the commercial tree-list grid CG.Controls.Grid, which cannot be had here. It holds
// only what the search panel's TreeListViewWithPaging uses: a flat grid that draws a header, rows
// of text, check-box and image cells, the selected row and a vertical scroll bar that scrolls by
// rows. It has no row headers, sorting, tree mode, multi-selection, editing or filter UI: the
// panel switches all of these off.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CG.Controls.Grid.Columns;
using CG.Controls.Grid.Data;
using CG.Controls.Grid.Render;

namespace CG.Controls.Grid
{
	public enum ColumnAdjustMode
	{
		None,
		/// <summary>The resizable columns share the width that the fixed ones leave.</summary>
		FullAdjustment
	}

	public enum SelectionType
	{
		Row
	}

	public enum GridLines
	{
		None,
		Horizontal
	}

	public class TreeListView : Control
	{
		private readonly VScrollBar m_vScrollBar = new VScrollBar();

		public TreeListView()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
			BackColor = SystemColors.Window;
			Rows = new GridCollection<TreeListRow>(this);
			Columns = new GridCollection<TreeListColumn>(this);
			Renderer = new Office2007TreeListRenderer();
			m_vScrollBar.Dock = DockStyle.Right;
			m_vScrollBar.ValueChanged += (sender, e) => Invalidate();
			Controls.Add(m_vScrollBar);
		}

		public GridCollection<TreeListRow> Rows { get; }

		public GridCollection<TreeListColumn> Columns { get; }

		/// <summary>
		/// Its value is the index of the first row shown.
		/// </summary>
		public VScrollBar VerticalScrollBar
		{
			get { return m_vScrollBar; }
		}

		/// <summary>
		/// Held only: rows are added through Rows.
		/// </summary>
		public object DataSource { get; set; }

		public Office2007TreeListRenderer Renderer { get; set; }

		public ColumnAdjustMode ColumnAdjustMode { get; set; }

		public SelectionType SelectionType { get; set; }

		public GridLines GridLines { get; set; }

		public Color GridLineColorHorizontal { get; set; } = SystemColors.ControlLight;

		public bool ShowSelectionBorder { get; set; }

		// The features these turn on are not in the stand-in; the panel turns them off.
		public bool ShowRowHeaders { get; set; }

		public bool ShowHeaderSelection { get; set; }

		public bool AllowSort { get; set; }

		public bool MultiSelect { get; set; }

		public bool TreeMode { get; set; }

		private TreeListRow m_selectedRow;

		/// <summary>
		/// The row last clicked; null when none is, or when it has left the grid.
		/// </summary>
		public TreeListRow SelectedRow
		{
			get { return Rows.Contains(m_selectedRow) ? m_selectedRow : null; }
		}

		/// <summary>
		/// Raised after a click on a cell, with the cell (its Row and ParentColumn) as sender; the
		/// row is selected by then.
		/// </summary>
		public event EventHandler CellClick;

		public TreeListRow CreateRow()
		{
			return new TreeListRow(this);
		}

		private int HeaderHeight
		{
			get { return Font.Height + 8; }
		}

		/// <summary>
		/// Called on any change of rows or columns, from whatever thread made it.
		/// </summary>
		internal void ContentChanged()
		{
			if (IsHandleCreated && !IsDisposed)
			{
				BeginInvoke((MethodInvoker)Invalidate);
			}
		}

		/// <summary>
		/// The width of each column, 0 for hidden ones.
		/// </summary>
		private int[] ColumnWidths(TreeListColumn[] p_columns, int p_width)
		{
			int[] l_widths = p_columns.Select(c => c.Visible ? c.Width : 0).ToArray();
			int l_sizable = p_columns.Where(c => c.Visible && c.AllowResize).Sum(c => c.Width);
			if (ColumnAdjustMode == ColumnAdjustMode.FullAdjustment && l_sizable > 0)
			{
				int l_free = p_width - p_columns.Where(c => c.Visible && !c.AllowResize).Sum(c => c.Width);
				for (int i = 0; i < p_columns.Length; i++)
				{
					if (p_columns[i].Visible && p_columns[i].AllowResize)
					{
						l_widths[i] = Math.Max(20, l_free * p_columns[i].Width / l_sizable);
					}
				}
			}
			return l_widths;
		}

		/// <summary>
		/// The rows shown, from the scroll bar's value down, with their bounds.
		/// </summary>
		private IEnumerable<KeyValuePair<TreeListRow, Rectangle>> ShownRows(TreeListRow[] p_rows)
		{
			int l_top = HeaderHeight;
			for (int i = Math.Max(0, m_vScrollBar.Value); i < p_rows.Length && l_top < ClientSize.Height; i++)
			{
				int l_height = Renderer.RowHeight(p_rows[i], Font);
				yield return new KeyValuePair<TreeListRow, Rectangle>(p_rows[i], new Rectangle(0, l_top, ClientSize.Width - m_vScrollBar.Width, l_height));
				l_top += l_height;
			}
		}

		private void UpdateScrollBar(TreeListRow[] p_rows)
		{
			int l_fullyShown = ShownRows(p_rows).Count(r => r.Value.Bottom <= ClientSize.Height);
			m_vScrollBar.Maximum = Math.Max(0, p_rows.Length - 1);
			m_vScrollBar.LargeChange = Math.Max(1, l_fullyShown);
			m_vScrollBar.Enabled = p_rows.Length > l_fullyShown || m_vScrollBar.Value > 0;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			TreeListRow[] l_rows = Rows.Snapshot();
			TreeListColumn[] l_columns = Columns.Snapshot();
			UpdateScrollBar(l_rows);
			int l_width = ClientSize.Width - m_vScrollBar.Width;
			int[] l_widths = ColumnWidths(l_columns, l_width);
			int l_left = 0;
			Renderer.DrawHeaderBackground(e.Graphics, new Rectangle(0, 0, l_width, HeaderHeight));
			for (int i = 0; i < l_columns.Length; i++)
			{
				if (l_widths[i] > 0)
				{
					Renderer.DrawHeader(e.Graphics, new Rectangle(l_left, 0, l_widths[i], HeaderHeight), l_columns[i], Font);
					l_left += l_widths[i];
				}
			}
			foreach (KeyValuePair<TreeListRow, Rectangle> l_shown in ShownRows(l_rows))
			{
				Rectangle l_bounds = l_shown.Value;
				bool l_selected = l_shown.Key == m_selectedRow;
				Renderer.DrawRowBackground(e.Graphics, l_bounds, l_selected);
				l_left = 0;
				for (int i = 0; i < l_columns.Length && i < l_shown.Key.Cells.Count; i++)
				{
					if (l_widths[i] > 0)
					{
						Rectangle l_cell = new Rectangle(l_left, l_bounds.Top, l_widths[i], l_shown.Key.Height);
						Renderer.DrawCell(e.Graphics, l_cell, l_shown.Key.Cells[i], l_columns[i], Font);
						l_left += l_widths[i];
					}
				}
				if (l_shown.Key.RowDetails != null)
				{
					Renderer.DrawRowDetails(e.Graphics, Rectangle.FromLTRB(l_bounds.Left, l_bounds.Top + l_shown.Key.Height, l_bounds.Right, l_bounds.Bottom), l_shown.Key.RowDetails, Font);
				}
				if (GridLines == GridLines.Horizontal)
				{
					using (Pen l_pen = new Pen(GridLineColorHorizontal))
					{
						e.Graphics.DrawLine(l_pen, l_bounds.Left, l_bounds.Bottom - 1, l_bounds.Right, l_bounds.Bottom - 1);
					}
				}
				if (l_selected && ShowSelectionBorder)
				{
					Renderer.DrawSelectionBorder(e.Graphics, l_bounds);
				}
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			Focus();
			TreeListRow[] l_rows = Rows.Snapshot();
			foreach (KeyValuePair<TreeListRow, Rectangle> l_shown in ShownRows(l_rows))
			{
				if (l_shown.Value.Contains(e.Location))
				{
					m_selectedRow = l_shown.Key;
					Invalidate();
					TreeListColumn[] l_columns = Columns.Snapshot();
					int[] l_widths = ColumnWidths(l_columns, l_shown.Value.Width);
					int l_right = 0;
					for (int i = 0; i < l_columns.Length && i < l_shown.Key.Cells.Count; i++)
					{
						l_right += l_widths[i];
						if (e.X < l_right)
						{
							CellClick?.Invoke(l_shown.Key.Cells[i], EventArgs.Empty);
							break;
						}
					}
					break;
				}
			}
			base.OnMouseDown(e);
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			int l_last = Math.Max(m_vScrollBar.Minimum, m_vScrollBar.Maximum - m_vScrollBar.LargeChange + 1);
			m_vScrollBar.Value = Math.Min(l_last, Math.Max(m_vScrollBar.Minimum, m_vScrollBar.Value - Math.Sign(e.Delta) * 3));
			base.OnMouseWheel(e);
		}
	}
}
