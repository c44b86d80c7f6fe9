using System;

namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// Base of the item IDs: the folder the item lives in and the item's own ID within it.
    /// </summary>
    [Serializable]
    public class GenericItemID
    {
        public FolderID m_objFolderID;

        public string m_strGenericID;

        public GenericItemID()
        {
        }
    }
}
