/*
 * Holds one queued indexing job: file path, field and date tables, id, attachment fields, worker
 * counter with its flag, and the target FolderID.
 */
using System.Collections;
namespace PrinoVex.ISearch.EMLSearch
{
    class IndexPoolData
    {
        internal string FilePath;
        internal Hashtable Fields;
        internal object Id;
        internal Hashtable datetimeHT;
        internal ISearch.AttachField[] AttachmentFieldObj;
        internal WorkerCounter objWorkerCounter = null;
        internal bool blDecrementWorkerCounter;
        internal string FolderID;
    }
}
