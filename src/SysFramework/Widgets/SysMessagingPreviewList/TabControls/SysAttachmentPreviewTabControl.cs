namespace SysFramework.Widgets.SysMessagingPreviewList.TabControls
{
    /// <summary>
    /// Previews an attachment: its properties, its bytes, and the mail views of an embedded message.
    /// </summary>
    public class SysAttachmentPreviewTabControl : SysPreviewTabControl
    {
        public SysAttachmentPreviewTabControl(string p_strAppStoragePath, string p_strPreviewFolder)
            : base(p_strAppStoragePath, p_strPreviewFolder)
        {
        }

        /// <summary>
        /// Chooses the views for the next attachment shown.
        /// </summary>
        public void ShowTabs(TabsVisibilityDetails p_objTabsVisibility)
        {
            TabsVisibility = p_objTabsVisibility;
        }
    }
}
