// Stand-in for the licence server that SysUtil.IsFullVersion() asks. The real server cannot be
// had here, so this one refuses every request: the program always runs as the free edition.
namespace SysFramework.Tools.Licensing
{
	public static class LicenceServer
	{
		/// <summary>
		/// Asks whether this installation holds a full-version licence. Always refuses.
		/// </summary>
		public static bool IsFullVersionLicensed()
		{
			return false;
		}
	}
}
