#region

using System;

#endregion

namespace TORTEZA.SysMessagingItems
{
    [Serializable]
    public class JournalID : GenericItemID
    {
        #region Constructor(s)

        public string strJournalID;

        public JournalID()
        {
        }

        public JournalID(JournalID p_objJournalID)
        {
            m_objFolderID = new FolderID(p_objJournalID.m_objFolderID);
            // The copy is always given folder type 3, whatever type the source folder had.
            m_objFolderID.m_FolderType = 3;
            m_strGenericID = strJournalID = p_objJournalID.strJournalID;
        }

        public JournalID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strJournalID)
        {
            m_objFolderID = new FolderID(p_strReaderID, p_strMailboxID, p_strFolderID);
            m_objFolderID.m_FolderType = 3;
            m_strGenericID = strJournalID = p_strJournalID;
        }

        #endregion

        public string GetUniqueID()
        {
            string strUnqiueID = String.Empty;
            // The key is the folder's unique ID and the journal ID, joined by an underscore.
            strUnqiueID = m_objFolderID.GetUniqueFolderID() + "_" + strJournalID;
            return strUnqiueID;
        }

        public static JournalID GetJournalIDObject(string p_strUniqueID)
        {
            JournalID objJournalID = null;
            char cSeparator = '_';
            string strJournalUniqueID = String.Empty;
            if (p_strUniqueID.Contains(cSeparator.ToString()))
            {
                string[] arrstrArray = p_strUniqueID.Split(cSeparator);
                // Only a key with exactly four underscores is accepted, so any ID segment that
                // contains an underscore makes parsing fail and return null.
                if (arrstrArray.Length == 5)
                {
                    objJournalID = new JournalID();
                    // Everything before the last underscore is handed to FolderID.GetFolderObject,
                    // so the folder part must itself be a valid unique folder key.
                    strJournalUniqueID = p_strUniqueID.Substring(0, p_strUniqueID.LastIndexOf(cSeparator));
                    objJournalID.m_objFolderID = FolderID.GetFolderObject(strJournalUniqueID);
                    objJournalID.m_strGenericID = objJournalID.strJournalID = arrstrArray[arrstrArray.Length - 1];
                }
            }
            // Null is returned when the key has no separator or the wrong number of parts.
            return objJournalID;
        }
    }
}
