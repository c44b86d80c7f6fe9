using System.Windows.Forms;

namespace SysFramework.Tools.SysButton
{
    /// <summary>
    /// Class defines button control.
    /// </summary>
    public class SysButton:Button
    {
        #region Constructor

        /// <summary>
        /// Contructor to initialize SysButton.
        /// </summary>
        public SysButton() { }

        #endregion
    }
}
