// Part of the stand-in for the commercial grid CG.Controls.Grid (see TreeListView.cs): rows,
// cells, columns and the check-box column's filter.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CG.Controls.Grid.Columns;
using CG.Controls.Grid.Data;
using CG.Controls.Grid.Filter;

namespace CG.Controls.Grid
{
	/// <summary>
	/// The grid's rows or columns. Rows may change on a worker thread while the grid paints, so
	/// changes and snapshots are taken under one lock.
	/// </summary>
	public class GridCollection<T> : Collection<T>
	{
		private readonly TreeListView m_view;

		private readonly object m_lock = new object();

		internal GridCollection(TreeListView p_view)
		{
			m_view = p_view;
		}

		internal T[] Snapshot()
		{
			lock (m_lock)
			{
				return this.ToArray();
			}
		}

		protected override void InsertItem(int p_index, T p_item)
		{
			lock (m_lock)
			{
				base.InsertItem(p_index, p_item);
			}
			m_view.ContentChanged();
		}

		protected override void SetItem(int p_index, T p_item)
		{
			lock (m_lock)
			{
				base.SetItem(p_index, p_item);
			}
			m_view.ContentChanged();
		}

		protected override void RemoveItem(int p_index)
		{
			lock (m_lock)
			{
				base.RemoveItem(p_index);
			}
			m_view.ContentChanged();
		}

		protected override void ClearItems()
		{
			lock (m_lock)
			{
				base.ClearItems();
			}
			m_view.ContentChanged();
		}
	}

	public class TreeListRow
	{
		public TreeListRow(TreeListView p_treeListView)
		{
			TreeListView = p_treeListView;
			Cells = new TreeListCellCollection(this);
		}

		public TreeListView TreeListView { get; }

		public TreeListCellCollection Cells { get; }

		/// <summary>
		/// The height of the cells; row details are drawn below them.
		/// </summary>
		public int Height { get; set; } = 18;

		public object Tag { get; set; }

		/// <summary>
		/// Shown as text under the row's cells when set.
		/// </summary>
		public object RowDetails { get; set; }
	}

	/// <summary>
	/// A row's cells; cell i belongs to column i of the grid.
	/// </summary>
	public class TreeListCellCollection : Collection<TreeListCell>
	{
		private readonly TreeListRow m_row;

		internal TreeListCellCollection(TreeListRow p_row)
		{
			m_row = p_row;
		}

		/// <summary>
		/// The cell of the column with this name.
		/// </summary>
		public TreeListCell this[string p_columnName]
		{
			get
			{
				TreeListColumn l_column = m_row.TreeListView.Columns.First(c => c.Name == p_columnName);
				return this[m_row.TreeListView.Columns.IndexOf(l_column)];
			}
		}

		protected override void InsertItem(int p_index, TreeListCell p_cell)
		{
			p_cell.Row = m_row;
			base.InsertItem(p_index, p_cell);
		}

		protected override void SetItem(int p_index, TreeListCell p_cell)
		{
			p_cell.Row = m_row;
			base.SetItem(p_index, p_cell);
		}
	}
}

namespace CG.Controls.Grid.Data
{
	/// <summary>
	/// A text cell showing its value.
	/// </summary>
	public class TreeListCell
	{
		public TreeListCell(object p_value)
		{
			Value = p_value;
		}

		public object Value { get; set; }

		/// <summary>
		/// The row that holds the cell (the last one it was added to).
		/// </summary>
		public TreeListRow Row { get; internal set; }

		public TreeListColumn ParentColumn
		{
			get { return Row.TreeListView.Columns[Row.Cells.IndexOf(this)]; }
		}
	}
}

namespace CG.Controls.Grid.Cells
{
	public class ImageCell : TreeListCell
	{
		public ImageCell() : base(null)
		{
		}

		public Image CellImage { get; set; }

		/// <summary>
		/// The image is scaled down to fit this height.
		/// </summary>
		public int Height { get; set; } = 16;
	}

	/// <summary>
	/// A check box; its value is true (or CheckState.Checked) when it is checked.
	/// </summary>
	public class CheckBoxCell : TreeListCell
	{
		public CheckBoxCell(CheckState p_checkState) : base(p_checkState == CheckState.Checked)
		{
		}

		public CheckState CheckState
		{
			get { return true.Equals(Value) || CheckState.Checked.Equals(Value) ? CheckState.Checked : CheckState.Unchecked; }
		}
	}
}

namespace CG.Controls.Grid.Columns
{
	public class TreeListColumn
	{
		/// <summary>
		/// The key for Cells[name].
		/// </summary>
		public string Name { get; set; }

		public string Text { get; set; }

		public bool Visible { get; set; } = true;

		public int Width { get; set; } = 100;

		public bool WordWrap { get; set; }

		/// <summary>
		/// Drawn in the header instead of the text when set.
		/// </summary>
		public Image ColumnImage { get; set; }

		/// <summary>
		/// Only resizable columns are stretched by ColumnAdjustMode.FullAdjustment.
		/// </summary>
		public bool AllowResize { get; set; } = true;

		/// <summary>
		/// Held only: the stand-in edits no cell.
		/// </summary>
		public bool AllowEdit { get; set; }

		public StringAlignment AlignCellHorizontal { get; set; } = StringAlignment.Near;

		public StringAlignment AlignHeaderHorizontal { get; set; } = StringAlignment.Near;
	}

	public class TreeListCheckBoxColumn : TreeListColumn
	{
		public FilterBase Filter { get; set; }
	}
}

namespace CG.Controls.Grid.Filter
{
	public enum EnFiltermode
	{
		SelectionsTrue,
		BOTH
	}

	/// <summary>
	/// The colours in which a filtered column is traced.
	/// </summary>
	public class TraceSettings
	{
		public Color BackColor1 { get; set; }

		public Color BackColor2 { get; set; }
	}

	/// <summary>
	/// A column filter's settings. The stand-in has no filter UI, so a filter is never applied
	/// (the panel sets HasUI to false).
	/// </summary>
	public abstract class FilterBase
	{
		public bool HasUI { get; set; } = true;

		public EnFiltermode FilterMode { get; set; }

		public TraceSettings TraceSettings { get; } = new TraceSettings();
	}

	public class CheckBoxColumnFilter : FilterBase
	{
		public CheckBoxColumnFilter(TreeListView p_treeListView)
		{
		}
	}
}
