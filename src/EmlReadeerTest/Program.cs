/*
 * Starts the viewer: it refuses a second running copy with a warning, shows the splash form until
 * it closes itself, then runs the main form, opening the first command-line argument when one is
 * given. Any exception escaping startup is logged rather than shown.
 */
using SysFramework.Tools;
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace EmlReadeerTest
{
	internal static class Program
	{
		[STAThread]
		private static void Main(string[] args)
		{
			try
			{
				string filePath = "";
				if (args.Length > 0)
				{
					filePath = args[0];
				}
				Application.EnableVisualStyles();
				Application.SetCompatibleTextRenderingDefault(defaultValue: false);
				if (CheckIfAppRunning())
				{
					if (SysUtil.IsFullVersion())
					{
						SysUtil.ShowAlert("PrinoVex EML Viewer Pro", "Another instance of the application is already running.", Choice.OK, IconType.Warning);
					}
					else
					{
						SysUtil.ShowAlert("PrinoVex EML Viewer", "Another instance of the application is already running.", Choice.OK, IconType.Warning);
					}
					return;
				}
				Application.EnableVisualStyles();
				Application.SetCompatibleTextRenderingDefault(defaultValue: false);
				// Application.Run blocks until the splash form closes, so the main form appears
				// only afterwards.
				Application.Run(new SysFrame.Tools.Splash());
				if (string.IsNullOrEmpty(filePath))
				{
					Application.Run(new EMLViewerProMainForm());
				}
				else
				{
					Application.Run(new EMLViewerProMainForm(filePath));
				}
			}
			catch (Exception ex)
			{
				new Logger.ExceptionLogger("").LogError("Program", "Main", ex);
			}
		}

		private static bool CheckIfAppRunning()
		{
			bool result = false;
			try
			{
				string processName = Process.GetCurrentProcess().ProcessName;
				Process[] processesByName = Process.GetProcessesByName(processName);
				// The list includes this process, so a count above one means another copy with the
				// same name; on any error the result stays false and startup continues.
				if (processesByName.Length > 1)
				{
					result = true;
				}
			}
			catch (Exception)
			{
			}
			return result;
		}
	}
}
