using System.IO;
using log4net;

namespace PrinoVex.ISearch.EMLSearch
{
    /// <summary>
    /// The engine's settings: its logger, the Lucene field names that the indexer writes and the
    /// searcher reads (ReadAttribute may replace the first ones from IndexAttribute.xml), the index
    /// folder names and the counters of an index run.
    /// </summary>
    static class MessageClass
    {
        internal static ILog ObjLogger = LogManager.GetLogger(typeof(MessageClass));

        internal static string DocID = "DocID";
        internal static string DocIndex = "DocIndex";
        internal static string FilePath = "FilePath";
        internal static string EMLHashCode = "EMLHashCode";
        internal static string DocContent = "Content";
        internal static string AttachmentContent = "AttachmentContent";
        internal static string AttachmentExt = "Extention";
        /// <summary>
        /// Comma list of attachment metadata names.
        /// </summary>
        internal static string FileMetaData = "";
        internal static string LocalDate = "Date";

        /// <summary>
        /// The host's field names that the indexer copies to attachments and the regular
        /// expression search reads back.
        /// </summary>
        internal static string FolderID = "m_strFolderID";
        internal static string ItemType = "ItemType";
        internal static string MailID = "MailID";

        internal static int MailsIndexed;
        internal static int AttachmentsIndexed;

        /// <summary>
        /// Work items in flight at which the host is asked to pause, and down to which it may
        /// resume.
        /// </summary>
        internal static int PAUSE_COUNT = 100;
        internal static int RESUME_COUNT = 50;

        /// <summary>
        /// Appended to the host's folder ID to key the open writers.
        /// </summary>
        internal static string MailFolderID = "_Mail";
        internal static string AttachFolderID = "_Attachment";

        /// <summary>
        /// The two index folders under an index path.
        /// </summary>
        internal static string MailFolderName = "Mail";
        internal static string AttachmentFolder = "Attachment";

        /// <summary>
        /// Where attachments are written to be read; an absolute path, so Path.Combine with the
        /// program's folder keeps it.
        /// </summary>
        internal static string TempFolder = Path.Combine(Path.GetTempPath(), "EMLSearch");

        internal static string IndexFolderName = "Index";
        internal static string MergedIndexFolderName = "MergedIndex";
        internal static long IndexFolderLen = 1024;
        internal static long MergeIndexFolderLen = 4096;
        internal static int IndexMergeCnt = 5;

        /// <summary>
        /// Extensions of images, which have no text to index.
        /// </summary>
        internal static string ImagesExt = ".bmp,.gif,.ico,.jpeg,.jpg,.png,.tif,.tiff";
    }
}
