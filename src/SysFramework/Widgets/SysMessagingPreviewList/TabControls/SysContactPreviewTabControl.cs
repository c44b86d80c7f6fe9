namespace SysFramework.Widgets.SysMessagingPreviewList.TabControls
{
    /// <summary>
    /// Previews a contact. A ContactItem carries no fields to show, so it gets the no-preview image.
    /// </summary>
    public class SysContactPreviewTabControl : SysPreviewTabControl
    {
        public SysContactPreviewTabControl()
        {
        }
    }
}
