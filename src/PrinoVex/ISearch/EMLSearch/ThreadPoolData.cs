/*
 * Carries one attachment work item: its file name and fields, id, hash, embedded-file details,
 * worker counter with its flag, metadata and target FolderID. The file name starts empty rather
 * than null.
 */
using System.Collections;

namespace PrinoVex.ISearch.EMLSearch
{
    class ThreadPoolData
    {
        internal string attachmentFileName;

        internal ISearch.AttachField attachmentFields;

        internal object Id;

        internal System.Collections.ArrayList arrFileMetaData;

        internal string hashcode;

        internal string embeddedFilePath;

        internal bool isEmbedded;

        internal WorkerCounter objWorkerCounter = null;

        internal bool blDecrementWorkerCounter;

        internal Hashtable attachmentHT;

        internal string FolderID;

        public ThreadPoolData()
        {
            attachmentFileName = "";
        }
    }
}
