namespace SysFramework.Widgets.SysMessagingPreviewList.TabControls
{
    /// <summary>
    /// Previews a mail in the views that TabsVisibility selects.
    /// </summary>
    public class SysMailPreviewTabControl : SysPreviewTabControl
    {
        /// <summary>
        /// XML of the attachment icons; held for the callers that set it, no icons are drawn.
        /// </summary>
        public static string AttachmentIconPathXML;

        public SysMailPreviewTabControl(string p_strAppStoragePath, string p_strPreviewFolder)
            : base(p_strAppStoragePath, p_strPreviewFolder)
        {
        }
    }
}
