/*
 * Subclasses the Windows Forms TableLayoutPanel, adding no behavior; the empty constructor keeps
 * its defaults.
 */
using System.Windows.Forms;

namespace SysFramework.Tools.SysTableLayout
{
    public class SysTableLayoutPanel : TableLayoutPanel
    {
        public SysTableLayoutPanel()
        {
        }
    }
}
