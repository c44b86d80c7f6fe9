/*
 * Lets a label drag the outermost control that holds it when Movable is set. A left-button press
 * finds and caches that top ancestor and records the press point in label coordinates. Each later
 * move with the button held shifts the ancestor by the pointer's offset from that point.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SysFramework.Tools.SysButton
{
    public class SysLabel : Label
    {
        private Control m_parent;
        Point LabelMouseDownLocation;
        internal bool m_movable = false;

        public bool Movable
        {
            get { return m_movable; }
            set { m_movable = value; }
        }

        public SysLabel() { }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Button == MouseButtons.Left)
            {
                if (m_parent != null && m_movable)
                {
                    // The label moves with the ancestor, so the press point stays under the
                    // cursor: press at (10,5), move to (14,5), and the ancestor shifts 4 pixels
                    // right.
                    m_parent.Left += e.X - LabelMouseDownLocation.X;
                    m_parent.Top += e.Y - LabelMouseDownLocation.Y;
                    return;
                }
            }
        }

        /// <summary>
        /// Climbs Parent links recursively and keeps the first control with no parent; a null start
        /// leaves m_parent as it was.
        /// </summary>
        private void getParentForm(Control p_control)
        {
            if (p_control != null)
            {
                if (p_control.Parent == null)
                {
                    m_parent = p_control;
                    return;
                }
                getParentForm(p_control.Parent);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (m_movable)
            {
                if (m_parent == null)
                {
                    getParentForm(this.Parent);
                }
                if (e.Button == MouseButtons.Left)
                {
                    LabelMouseDownLocation = e.Location;
                }
            }
        }
    }
}
