// Stand-in for the Office 2007 tool strip renderer whose drawing helpers (UseAntiAlias,
// UseClearTypeGridFit, UseClipping) are in src/Office2007Renderer/AntiAliasGraphics.cs; the
// renderer itself cannot be had. It draws the search panel's tool strip: a blue gradient
// background, a rounded highlight on buttons under the mouse, pressed or checked, and etched
// separators. Menus and drop-downs keep the professional renderer's look.
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Office2007Renderer
{
	public class Office2007Renderer : ToolStripProfessionalRenderer
	{
		private static readonly Color s_backTop = Color.FromArgb(227, 239, 255);
		private static readonly Color s_backBottom = Color.FromArgb(173, 209, 255);
		private static readonly Color s_hotTop = Color.FromArgb(255, 245, 204);
		private static readonly Color s_hotBottom = Color.FromArgb(255, 219, 117);
		private static readonly Color s_pressedTop = Color.FromArgb(252, 151, 61);
		private static readonly Color s_pressedBottom = Color.FromArgb(255, 184, 94);
		private static readonly Color s_hotBorder = Color.FromArgb(194, 169, 100);
		private static readonly Color s_separatorDark = Color.FromArgb(154, 198, 255);
		private static readonly Color s_separatorLight = Color.White;

		protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
		{
			if (e.ToolStrip is ToolStripDropDown)
			{
				base.OnRenderToolStripBackground(e);
				return;
			}
			using (LinearGradientBrush l_brush = new LinearGradientBrush(e.ToolStrip.ClientRectangle, s_backTop, s_backBottom, LinearGradientMode.Vertical))
			{
				e.Graphics.FillRectangle(l_brush, e.ToolStrip.ClientRectangle);
			}
		}

		protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
		{
			if (e.ToolStrip is ToolStripDropDown)
			{
				base.OnRenderToolStripBorder(e);
			}
		}

		protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
		{
			ToolStripButton l_button = e.Item as ToolStripButton;
			if (!e.Item.Enabled || !(e.Item.Selected || e.Item.Pressed || (l_button != null && l_button.Checked)))
			{
				return;
			}
			Rectangle l_bounds = new Rectangle(0, 0, e.Item.Width - 1, e.Item.Height - 1);
			bool l_pressed = e.Item.Pressed || (l_button != null && l_button.Checked && !e.Item.Selected);
			using (GraphicsPath l_path = RoundedRectangle(l_bounds, 3))
			using (LinearGradientBrush l_brush = new LinearGradientBrush(l_bounds, l_pressed ? s_pressedTop : s_hotTop, l_pressed ? s_pressedBottom : s_hotBottom, LinearGradientMode.Vertical))
			using (Pen l_pen = new Pen(s_hotBorder))
			{
				using (new UseClipping(e.Graphics, l_path))
				{
					e.Graphics.FillRectangle(l_brush, l_bounds);
				}
				using (new UseAntiAlias(e.Graphics))
				{
					e.Graphics.DrawPath(l_pen, l_path);
				}
			}
		}

		protected override void OnRenderSeparator(ToolStripSeparatorRenderEventArgs e)
		{
			if (!e.Vertical || e.ToolStrip is ToolStripDropDown)
			{
				base.OnRenderSeparator(e);
				return;
			}
			int l_x = e.Item.Width / 2;
			using (Pen l_dark = new Pen(s_separatorDark))
			using (Pen l_light = new Pen(s_separatorLight))
			{
				e.Graphics.DrawLine(l_dark, l_x, 4, l_x, e.Item.Height - 5);
				e.Graphics.DrawLine(l_light, l_x + 1, 5, l_x + 1, e.Item.Height - 4);
			}
		}

		protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
		{
			using (new UseClearTypeGridFit(e.Graphics))
			{
				base.OnRenderItemText(e);
			}
		}

		private static GraphicsPath RoundedRectangle(Rectangle p_bounds, int p_radius)
		{
			int l_diameter = 2 * p_radius;
			GraphicsPath l_path = new GraphicsPath();
			l_path.AddArc(p_bounds.Left, p_bounds.Top, l_diameter, l_diameter, 180, 90);
			l_path.AddArc(p_bounds.Right - l_diameter, p_bounds.Top, l_diameter, l_diameter, 270, 90);
			l_path.AddArc(p_bounds.Right - l_diameter, p_bounds.Bottom - l_diameter, l_diameter, l_diameter, 0, 90);
			l_path.AddArc(p_bounds.Left, p_bounds.Bottom - l_diameter, l_diameter, l_diameter, 90, 90);
			l_path.CloseFigure();
			return l_path;
		}
	}
}
