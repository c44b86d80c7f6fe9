using System;

namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// This is the folder class used for the sysmessaging system.
    /// </summary>
    [Serializable()]
    public class Folder
    {

        #region Super Class Object Members

        /// <summary>
        /// Name of the mailbox mail will exist in
        /// </summary>
        public string m_strMailboxName;

        /// <summary>
        /// Name of the folder mail will exist in
        /// </summary>
        public string m_strFolderName;

        /// <summary>
        /// ID of the parent folder for this folder
        /// </summary>
        public string m_parentFolderID;

        /// <summary>
        /// Full path of the folder this item exists in *not including the mailbox its self*.
        /// </summary>
        public string m_folderPath;

        /// <summary>
        /// Folder id of the folder the item exists in
        /// </summary>
        public FolderID m_objFolderID;

        /// <summary>
        /// Type of Item this object represents
        /// </summary>
        public FolderType m_FolderType;

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor for the Folder class
        /// </summary>
        public Folder()
        {
            // Only the three string fields are set here; m_folderPath stays null, m_objFolderID
            // keeps its default, and m_FolderType takes its default value unless a caller sets
            // them.
            m_strMailboxName = string.Empty;
            m_strFolderName = string.Empty;
            m_parentFolderID = string.Empty;
        }

        /// <summary>
        /// Constructs a folder object
        /// </summary>
        /// <param name="p_objFolderID">The Folders ID</param>
        /// <param name="p_strMailboxName">The mailbox name in which this folder exists</param>
        /// <param name="p_parentFolderID">The parent Folder ID in which this folder exists</param>
        /// <param name="p_strFolderName">The Folder name</param>
        public Folder(FolderID p_objFolderID,
            string p_strMailboxName,
            string p_parentFolderID,
            string p_strFolderName)
        {

            // Arguments are stored as given with no null or empty check, so a null mailbox or
            // parent ID passed in stays null, unlike the default constructor which uses empty
            // strings.
            m_objFolderID = p_objFolderID;
            // m_folderPath and m_FolderType are not set by this constructor and must be assigned
            // separately before use.
            m_strMailboxName = p_strMailboxName;
            m_parentFolderID = p_parentFolderID;
            m_strFolderName = p_strFolderName;
        }

        #endregion
    }
}
