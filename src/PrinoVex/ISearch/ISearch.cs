using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace PrinoVex.ISearch
{
    /// <summary>
    /// A search engine plug-in: it indexes items into folders of its own under IndexPath and
    /// searches them. The host answers its events.
    /// </summary>
    public abstract class ISearch
    {
        #region Nested types

        /// <summary>
        /// An attachment to index with its item; AttachID is handed back through
        /// EventGetIndexAttachmentData to get the attachment itself.
        /// </summary>
        [Serializable]
        public class AttachField
        {
            public string AttachName;

            /// <summary>
            /// The extension with its dot.
            /// </summary>
            public string AttachExt;

            public object AttachID;
        }

        [Serializable]
        public class Result
        {
            public object ItemID;

            public string FilePath;

            public string EMLHashCode;

            public string MD5;
        }

        [Serializable]
        public class Filter
        {
            public string Operand1;

            public string Operand2;

            public string Operand3;

            public Conjuntions Conjuntion;

            public SearchType Type;

            public int SeqNo;
        }

        /// <summary>
        /// The results of one keyword, as a file that the host hands to the search panel.
        /// </summary>
        [Serializable]
        public class KeywordSearchResult
        {
            public Result[] MailResult;

            public Result[] AttachmentResult;
        }

        public enum SearchFilterItem
        {
            Metatag,
            MACHINENAME,
            SEARCHQUERY,
            SENDERSEARCHQUERY,
            RECIEVERSEARCHQUERY,
            ITEM_INCLUDE,
            ITEM_TYPE,
            FOLDERNAME,
            CUSTODIAN
        }

        public enum SearchMode
        {
            EXACTMATCH,
            REGULAREXPRESSION,
            PreciseSearch,
            General
        }

        public enum Conjuntions
        {
            None,
            And,
            Or
        }

        public enum SearchType
        {
            Text,
            Date
        }

        public delegate object GetIndexAttachmentData(object p_objAttachmentTag);

        public delegate void IndexComplete(string p_strID, string p_strFilePath);

        public delegate void IndexStateChanged();

        #endregion

        /// <summary>
        /// Asks the host for the attachment behind an AttachField's AttachID.
        /// </summary>
        public event GetIndexAttachmentData EventGetIndexAttachmentData;

        public event IndexComplete EventIndexComplete;

        public event IndexStateChanged EventPauseIndex;

        public event IndexStateChanged EventResumeIndex;

        public event IndexStateChanged EventReadyToIndex;

        public string IndexPath { get; set; }

        public abstract void CreateIndex(string f_IndexPath, string f_ID, string f_FilePath, out WorkerCounter f_objWorkerCount, string FolderID);

        public abstract void CloseIndex(WorkerCounter f_objWorkerCount, string FolderID, string filePath);

        public abstract void Index(string FilePath, Hashtable Fields, Hashtable DateFields, object ID, AttachField[] AttachmentObj, WorkerCounter f_objWorkerCount, string FolderID);

        public abstract Result[] Search(SearchParams p_SearchParams);

        public abstract void StopSearch();

        protected object RaiseEventGetIndexAttachmentData(object p_objAttachmentTag)
        {
            GetIndexAttachmentData l_objHandler = EventGetIndexAttachmentData;
            return l_objHandler == null ? null : l_objHandler(p_objAttachmentTag);
        }

        protected void RaiseIndexCompleteEvent(string p_strID, string p_strFilePath)
        {
            EventIndexComplete?.Invoke(p_strID, p_strFilePath);
        }

        protected void RaisePauseIndexEvent()
        {
            EventPauseIndex?.Invoke();
        }

        protected void RaiseResumeIndexEvent()
        {
            EventResumeIndex?.Invoke();
        }

        protected void RaiseReadyToIndex()
        {
            EventReadyToIndex?.Invoke();
        }
    }

    /// <summary>
    /// What to search for: the filters by kind, the mode, and the index folder.
    /// </summary>
    public class SearchParams
    {
        public string IndexPath;

        public Dictionary<ISearch.SearchFilterItem, ISearch.Filter[]> DicFilterObj;

        public ISearch.SearchMode objSearchMode;

        public bool RemoveDuplicateResults;
    }

    /// <summary>
    /// Counts the workers of one index run; AllWorkerCompletedEvent is set when the last ends.
    /// </summary>
    public class WorkerCounter
    {
        public int ActiveWorkerCount;

        public bool StopIndex;

        public ManualResetEvent AllWorkerCompletedEvent = new ManualResetEvent(false);
    }
}
