global using SysMessagingItems;

namespace SysMessagingItems
{
    /// <summary>
    /// The kinds of item that are searched, shared by the engine and the search panel.
    /// </summary>
    public enum MessagingItemType
    {
        NONE,
        MAIL,
        ATTACHMENT,
        CONTACTITEM
    }
}
