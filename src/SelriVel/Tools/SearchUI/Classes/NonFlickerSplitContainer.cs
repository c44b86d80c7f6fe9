using System.Reflection;
using System.Windows.Forms;

namespace SelriVel.Tools.SearchUI.Classes
{
    /// <summary>
    /// A SplitContainer that paints itself and its two panels through a double buffer, so the
    /// result list and the preview do not flicker while they are resized or redrawn.
    /// </summary>
    public class NonFlickerSplitContainer : SplitContainer
    {
        public NonFlickerSplitContainer()
        {
            DoubleBuffered = true;
            // DoubleBuffered is protected, so the panels' own flag is set through reflection.
            PropertyInfo l_doubleBuffered = typeof(Control).GetProperty("DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic);
            l_doubleBuffered.SetValue(Panel1, true, null);
            l_doubleBuffered.SetValue(Panel2, true, null);
        }
    }
}
