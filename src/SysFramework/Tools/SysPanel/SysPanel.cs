/*
 * A Panel that can switch on double buffering and, when Movable is set, lets the user drag its
 * top-level ancestor by pressing the left button on the panel. OnMouseDown finds and caches that
 * ancestor and records the press point, and OnMouseMove shifts the ancestor by the pointer's
 * offset from that point. PanelBorderColor and IsCurledEdge are only stored here.
 */
using System.Drawing;
using System.Windows.Forms;
using SelriVel.Tools.SearchUI;

namespace SysFramework.Tools.SysPanel
{
    public class SysPanel : Panel
    {
        /// <summary>
        /// Top-level ancestor that gets moved, found on the first press while movable and then
        /// kept, even if the panel is later moved to another parent.
        /// </summary>
        private Control m_parent;
        private Point PanelMouseDownLocation;
        private bool isDoubleBuffer;       
        internal bool m_movable;


        public bool DoubleBuffer
        {
            get
            {
                return isDoubleBuffer;
            }
            set
            {
                isDoubleBuffer = value;
                // Both styles are set together from the same flag, so turning DoubleBuffer off
                // clears both.
                this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, isDoubleBuffer);
            }
        }

        public bool Movable
        {
            get { return m_movable; }
            set { m_movable = value; }
        }
        
        public SysPanel()
        {
        }

        /// <summary>
        /// Public field behind IsCurledEdge; it can also be set directly.
        /// </summary>
        public bool f_blnCurvedge = false;

        public enum BorderColor
        {
            Default,
            Black,
            Red,
            Blue,
            Green,
        }

        private BorderColor m_panelBorderColor;
        public  BorderColor PanelBorderColor
        {
            get { return m_panelBorderColor; }
            set { m_panelBorderColor = value; }
        }

        [System.ComponentModel.Browsable(true)]
        public bool IsCurledEdge
        {
            get
            { return f_blnCurvedge; }
            set
            { f_blnCurvedge = value; }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (m_movable)
            {
                if (m_parent == null)
                {
                    // The search starts at Parent; a panel with no parent leaves m_parent null, so
                    // dragging does nothing.
                    getParentForm(this.Parent);
                }

                if (e.Button == MouseButtons.Left)
                {
                    // Stored in panel coordinates and read back in OnMouseMove.
                    PanelMouseDownLocation = e.Location;
                }
            }
        }


        /// <summary>
        /// Recursively climbs Parent links and stores the first control that has no parent.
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

        /// <summary>
        /// base.OnMouseMove is called first, so MouseMove handlers on this panel are raised.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Button == MouseButtons.Left && m_parent != null && m_movable)
            {
                // The panel moves with its ancestor, so the pointer's offset from the press point
                // is the distance still to move. For example, pressed at (10,10) and moved to
                // (15,12), the ancestor shifts 5 right and 2 down, and the pointer is back at
                // (10,10) in panel coordinates.
                m_parent.Left += e.X - PanelMouseDownLocation.X;
                m_parent.Top += e.Y - PanelMouseDownLocation.Y;
            }
        }

    }
}
