using System;

namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// Kind of items a folder holds.
    /// </summary>
    public enum FolderType
    {
        Mail = 0,
        Journal = 3
    }

    /// <summary>
    /// Identifies a folder by reader, mailbox, folder and folder type. Its unique key joins the
    /// four with '_', so none of them may contain '_'.
    /// </summary>
    [Serializable]
    public class FolderID
    {
        public string m_strReaderID;

        public string m_strMailboxID;

        public string m_strFolderID;

        public int m_FolderType;

        public FolderID()
        {
        }

        public FolderID(FolderID p_objFolderID)
        {
            m_strReaderID = p_objFolderID.m_strReaderID;
            m_strMailboxID = p_objFolderID.m_strMailboxID;
            m_strFolderID = p_objFolderID.m_strFolderID;
            m_FolderType = p_objFolderID.m_FolderType;
        }

        public FolderID(string p_strReaderID, string p_strMailboxID, string p_strFolderID)
        {
            m_strReaderID = p_strReaderID;
            m_strMailboxID = p_strMailboxID;
            m_strFolderID = p_strFolderID;
        }

        public string GetUniqueFolderID()
        {
            return m_strReaderID + "_" + m_strMailboxID + "_" + m_strFolderID + "_" + m_FolderType;
        }

        /// <summary>
        /// Inverse of GetUniqueFolderID; null for a key that is not four parts with a numeric type.
        /// </summary>
        public static FolderID GetFolderObject(string p_strUniqueFolderID)
        {
            FolderID objFolderID = null;
            string[] arrstrParts = p_strUniqueFolderID.Split('_');
            int intFolderType;
            if (arrstrParts.Length == 4 && int.TryParse(arrstrParts[3], out intFolderType))
            {
                objFolderID = new FolderID(arrstrParts[0], arrstrParts[1], arrstrParts[2]);
                objFolderID.m_FolderType = intFolderType;
            }
            return objFolderID;
        }
    }
}
