using System.Windows.Forms;

namespace SysFramework.Tools.SysMVPCommon
{
	/// <summary>
	/// Base of the views that are user controls (the search panel).
	/// </summary>
	public class MVPUserControlView : UserControl
	{
	}
}
