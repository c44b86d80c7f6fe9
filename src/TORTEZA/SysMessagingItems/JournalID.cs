/*
 * Identifies a journal item by combining a folder identity, always typed as a journal folder, with
 * the journal's own ID. The journal ID is stored both in strJournalID and in the inherited generic
 * ID. GetUniqueID joins the folder's unique ID and the journal ID with an underscore, and
 * GetJournalIDObject splits such a string back apart.
 */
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
            // The copy is always given the journal folder type, whatever type the source folder had.
            m_objFolderID.m_FolderType = (int)FolderType.Journal;
            m_strGenericID = strJournalID = p_objJournalID.strJournalID;
        }

        public JournalID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strJournalID)
        {
            m_objFolderID = new FolderID(p_strReaderID, p_strMailboxID, p_strFolderID);
            m_objFolderID.m_FolderType = (int)FolderType.Journal;
            m_strGenericID = strJournalID = p_strJournalID;
        }

        #endregion

        public string GetUniqueID()
        {
            return m_objFolderID.GetUniqueFolderID() + "_" + strJournalID;
        }

        public static JournalID GetJournalIDObject(string p_strUniqueID)
        {
            JournalID objJournalID = null;
            char cSeparator = '_';
            string strFolderUniqueID = String.Empty;
            if (p_strUniqueID.Contains(cSeparator.ToString()))
            {
                string[] arrstrParts = p_strUniqueID.Split(cSeparator);
                // Only strings with exactly four underscores are parsed; for example, "a_b_c_d_e"
                // gives the folder part "a_b_c_d" and the journal ID "e".
                if (arrstrParts.Length == 5)
                {
                    objJournalID = new JournalID();
                    strFolderUniqueID = p_strUniqueID.Substring(0, p_strUniqueID.LastIndexOf(cSeparator));
                    objJournalID.m_objFolderID = FolderID.GetFolderObject(strFolderUniqueID);
                    objJournalID.m_strGenericID = objJournalID.strJournalID = arrstrParts[arrstrParts.Length - 1];
                }
            }
            // Stays null when the input has no underscore or does not split into five parts.
            return objJournalID;
        }
    }
}
