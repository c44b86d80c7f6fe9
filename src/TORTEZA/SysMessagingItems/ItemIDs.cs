using System;

namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// Kind of item that the index stores in its "ItemType" field.
    /// </summary>
    public enum ItemType
    {
        EMail,
        Contact
    }

    /// <summary>
    /// Kind of item that an attachment holds; None is a plain file.
    /// </summary>
    public enum IPMClassType
    {
        None,
        EmbeddedMsg,
        ContactItem,
        InkNote,
        MobileMessage
    }

    /// <summary>
    /// Identifies a mail: its folder and its number within the folder.
    /// </summary>
    [Serializable]
    public class MailID : GenericItemID
    {
        public MailID()
        {
        }

        public MailID(FolderID p_objFolderID, string p_strMailID)
        {
            m_objFolderID = p_objFolderID;
            m_strGenericID = p_strMailID;
        }

        public string GetUniqueID()
        {
            return m_objFolderID.GetUniqueFolderID() + "_" + m_strGenericID;
        }
    }

    /// <summary>
    /// Identifies an attachment: the mail that holds it and its number within the mail.
    /// </summary>
    [Serializable]
    public class AttachmentID : GenericItemID
    {
        public string m_strAttachmentID;

        public IPMClassType m_objItemType;

        public AttachmentID()
        {
        }

        public AttachmentID(MailID p_objMailID, string p_strAttachmentID, IPMClassType p_objItemType)
        {
            m_objFolderID = p_objMailID.m_objFolderID;
            m_strGenericID = p_objMailID.m_strGenericID;
            m_strAttachmentID = p_strAttachmentID;
            m_objItemType = p_objItemType;
        }

        public string GetUniqueID()
        {
            return m_objFolderID.GetUniqueFolderID() + "_" + m_strGenericID + "_" + m_strAttachmentID;
        }
    }

    /// <summary>
    /// Identifies a contact in its folder.
    /// </summary>
    [Serializable]
    public class ContactID : GenericItemID
    {
        public string GetUniqueID()
        {
            return m_objFolderID.GetUniqueFolderID() + "_" + m_strGenericID;
        }
    }

    /// <summary>
    /// A contact item. EML files hold none; the search panel previews one when an engine finds it.
    /// </summary>
    [Serializable]
    public class ContactItem
    {
    }
}
