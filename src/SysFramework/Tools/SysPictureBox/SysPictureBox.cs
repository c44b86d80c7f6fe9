/*
 * A PictureBox subclass that adds no behaviour of its own.
 */
using System.Windows.Forms;

namespace SysFramework.Tools.SysPictureBox
{
    public class SysPictureBox : PictureBox
    {
        public SysPictureBox()
        {
        }        
    }
}
