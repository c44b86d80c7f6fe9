using System;
using System.Windows.Forms;
using SysFramework.Tools.Licensing;

namespace SysFramework.Tools
{
	/// <summary>
	/// Buttons offered by SysUtil.ShowAlert.
	/// </summary>
	public enum Choice
	{
		OK,
		YesNo
	}

	/// <summary>
	/// Icon shown by SysUtil.ShowAlert.
	/// </summary>
	public enum IconType
	{
		Information,
		Warning,
		Error
	}

	public static class SysUtil
	{
		/// <summary>
		/// True only when the licence server grants the full version; any failure counts as the
		/// free edition.
		/// </summary>
		public static bool IsFullVersion()
		{
			try
			{
				return LicenceServer.IsFullVersionLicensed();
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Shows a modal message box and returns the button the user chose.
		/// </summary>
		public static DialogResult ShowAlert(string p_strTitle, string p_strMessage, Choice p_objChoice, IconType p_objIconType)
		{
			MessageBoxButtons l_objButtons = (p_objChoice == Choice.YesNo) ? MessageBoxButtons.YesNo : MessageBoxButtons.OK;
			MessageBoxIcon l_objIcon = MessageBoxIcon.Information;
			if (p_objIconType == IconType.Warning)
			{
				l_objIcon = MessageBoxIcon.Warning;
			}
			else if (p_objIconType == IconType.Error)
			{
				l_objIcon = MessageBoxIcon.Error;
			}
			return MessageBox.Show(p_strMessage, p_strTitle, l_objButtons, l_objIcon);
		}
	}
}
