// Part of the stand-in for the commercial grid CG.Controls.Grid (see TreeListView.cs): the
// drawing, in the blue of Office 2007.
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using CG.Controls.Grid.Cells;
using CG.Controls.Grid.Columns;
using CG.Controls.Grid.Data;

namespace CG.Controls.Grid.Render
{
	public class Office2007TreeListRenderer
	{
		private static readonly Color s_headerTop = Color.FromArgb(249, 252, 255);
		private static readonly Color s_headerBottom = Color.FromArgb(214, 229, 248);
		private static readonly Color s_headerLine = Color.FromArgb(158, 182, 206);
		private static readonly Color s_selectionTop = Color.FromArgb(221, 236, 254);
		private static readonly Color s_selectionBottom = Color.FromArgb(193, 220, 252);
		private static readonly Color s_selectionBorder = Color.FromArgb(125, 162, 206);

		/// <summary>
		/// The row's cells, plus two lines of text for its details.
		/// </summary>
		internal int RowHeight(TreeListRow p_row, Font p_font)
		{
			return p_row.Height + (p_row.RowDetails == null ? 0 : 2 * p_font.Height + 2);
		}

		internal void DrawHeaderBackground(Graphics p_graphics, Rectangle p_bounds)
		{
			using (LinearGradientBrush l_brush = new LinearGradientBrush(p_bounds, s_headerTop, s_headerBottom, LinearGradientMode.Vertical))
			using (Pen l_pen = new Pen(s_headerLine))
			{
				p_graphics.FillRectangle(l_brush, p_bounds);
				p_graphics.DrawLine(l_pen, p_bounds.Left, p_bounds.Bottom - 1, p_bounds.Right, p_bounds.Bottom - 1);
			}
		}

		internal void DrawHeader(Graphics p_graphics, Rectangle p_bounds, TreeListColumn p_column, Font p_font)
		{
			using (Pen l_pen = new Pen(s_headerLine))
			{
				p_graphics.DrawLine(l_pen, p_bounds.Right - 1, p_bounds.Top + 3, p_bounds.Right - 1, p_bounds.Bottom - 4);
			}
			if (p_column.ColumnImage != null)
			{
				DrawImage(p_graphics, p_bounds, p_column.ColumnImage, p_bounds.Height - 4);
			}
			else
			{
				DrawText(p_graphics, p_bounds, p_column.Text, p_font, SystemColors.ControlText, p_column.AlignHeaderHorizontal, p_column.WordWrap);
			}
		}

		internal void DrawRowBackground(Graphics p_graphics, Rectangle p_bounds, bool p_selected)
		{
			if (p_selected)
			{
				using (LinearGradientBrush l_brush = new LinearGradientBrush(p_bounds, s_selectionTop, s_selectionBottom, LinearGradientMode.Vertical))
				{
					p_graphics.FillRectangle(l_brush, p_bounds);
				}
			}
		}

		internal void DrawSelectionBorder(Graphics p_graphics, Rectangle p_bounds)
		{
			using (Pen l_pen = new Pen(s_selectionBorder))
			{
				p_graphics.DrawRectangle(l_pen, p_bounds.Left, p_bounds.Top, p_bounds.Width - 1, p_bounds.Height - 1);
			}
		}

		internal void DrawCell(Graphics p_graphics, Rectangle p_bounds, TreeListCell p_cell, TreeListColumn p_column, Font p_font)
		{
			if (p_cell is CheckBoxCell l_checkBox)
			{
				int l_size = 13;
				int l_left = p_column.AlignCellHorizontal == StringAlignment.Center ? p_bounds.Left + (p_bounds.Width - l_size) / 2 : p_bounds.Left + 3;
				ControlPaint.DrawCheckBox(p_graphics, l_left, p_bounds.Top + (p_bounds.Height - l_size) / 2, l_size, l_size,
					l_checkBox.CheckState == CheckState.Checked ? ButtonState.Checked | ButtonState.Flat : ButtonState.Flat);
			}
			else if (p_cell is ImageCell l_image)
			{
				if (l_image.CellImage != null)
				{
					DrawImage(p_graphics, p_bounds, l_image.CellImage, l_image.Height);
				}
			}
			else if (p_cell != null)
			{
				DrawText(p_graphics, p_bounds, System.Convert.ToString(p_cell.Value), p_font, SystemColors.WindowText, p_column.AlignCellHorizontal, false);
			}
		}

		internal void DrawRowDetails(Graphics p_graphics, Rectangle p_bounds, object p_details, Font p_font)
		{
			p_bounds.Inflate(-16, 0);
			DrawText(p_graphics, p_bounds, p_details.ToString(), p_font, SystemColors.GrayText, StringAlignment.Near, true);
		}

		private static void DrawImage(Graphics p_graphics, Rectangle p_bounds, Image p_image, int p_maxHeight)
		{
			int l_height = System.Math.Min(p_image.Height, System.Math.Min(p_maxHeight, p_bounds.Height));
			int l_width = p_image.Width * l_height / System.Math.Max(1, p_image.Height);
			p_graphics.DrawImage(p_image, p_bounds.Left + (p_bounds.Width - l_width) / 2, p_bounds.Top + (p_bounds.Height - l_height) / 2, l_width, l_height);
		}

		private static void DrawText(Graphics p_graphics, Rectangle p_bounds, string p_text, Font p_font, Color p_color, StringAlignment p_alignment, bool p_wordWrap)
		{
			using (StringFormat l_format = new StringFormat())
			using (SolidBrush l_brush = new SolidBrush(p_color))
			{
				l_format.Alignment = p_alignment;
				l_format.LineAlignment = StringAlignment.Center;
				l_format.Trimming = StringTrimming.EllipsisCharacter;
				if (!p_wordWrap)
				{
					l_format.FormatFlags = StringFormatFlags.NoWrap;
				}
				p_bounds.Inflate(-3, 0);
				p_graphics.DrawString(p_text, p_font, l_brush, p_bounds, l_format);
			}
		}
	}
}
