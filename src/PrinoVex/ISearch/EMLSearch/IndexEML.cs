/*
 * Indexes mail and contact items, together with their attachments, into two separate IndexClass
 * indexes: one for mail and one for attachments. CreateIndex must run first. It opens both
 * indexes, returns a fresh WorkerCounter and loads the extensions that have a registered filter.
 * Index then queues each item onto the thread pool. There, IndexExecution fingerprints the item
 * with MD5, indexes it and passes its attachments to indexAttachment, which queues storeAttachment
 * workers against a limit of five. Each queued unit of work increments the shared
 * ActiveWorkerCount and decrements it when done. CloseIndex waits on that count before it commits
 * and closes both indexes. Pause and resume events are raised as the count passes PAUSE_COUNT and
 * RESUME_COUNT, so the caller can throttle what it feeds in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Collections;
using static PrinoVex.ISearch.ISearch;
using System.IO;
using System.Threading;
using TORTEZA.SysMessagingItems;

namespace PrinoVex.ISearch.EMLSearch
{
    class IndexEML
    {
        #region Variables
        string m_ClassName;
        /// <summary>
        /// Root folder set by CreateIndex. Both the mail and the attachment index folders are built
        /// under it by getEMLIndexFolderPath and getAttachmentIndexFolderPath.
        /// </summary>
        string m_IndexFolderPath;
        string ID;
        string FilePath;
        /// <summary>
        /// Lower-case extensions, with their leading dot, from GetFilterList. When it is null,
        /// indexAttachment leaves out only image extensions and skips the filter test.
        /// </summary>
        ArrayList m_SupportedFilterList;
        /// <summary>
        /// Static lock, so saving, indexing and deleting embedded messages is serialized across all
        /// instances, not only within one.
        /// </summary>
        static object m_EmbeddedObjLock = new object();
        static object obj2 = new object();
        int m_threadCnt;
        /// <summary>
        /// Number of IndexExecution items this instance has queued and not yet finished. It drives
        /// eventReadytToIndex.
        /// </summary>
        int m_MailThreadPoolCnt = 0;

        /// <summary>
        /// Receives the mail and contact documents under the folder ID with the MailFolderID
        /// suffix. objIndexAttachClass holds attachment documents under the AttachFolderID suffix.
        /// </summary>
        IndexClass objIndexMailClass;
        IndexClass objIndexAttachClass;

        #region Delegates
        
        /// <summary>
        /// Raised from Index, IndexExecution and storeAttachment whenever ActiveWorkerCount is at
        /// or above PAUSE_COUNT at the moment of the check.
        /// </summary>
        public delegate void PauseIndex();
        public event PauseIndex eventPauseIndex;

        /// <summary>
        /// Raised at the same points whenever ActiveWorkerCount is at or below RESUME_COUNT.
        /// </summary>
        public delegate void ResumeIndex();
        public event ResumeIndex eventResumeIndex;

        /// <summary>
        /// Raised by CloseIndex after both indexes are closed. It receives the folder ID and file
        /// path that CloseIndex was given, not the ID stored by CreateIndex.
        /// </summary>
        public delegate void IndexComplete(string f_ID, string f_FilePath);
        public event IndexComplete eventIndexComplete;

        /// <summary>
        /// The handler maps an attachment ID to its Attachment object. storeAttachment casts the
        /// result, and returns without indexing when there is no handler or the result is null.
        /// </summary>
        public delegate object GetIndexAttachmentData(object SelectedAttachmentTag);
        public event GetIndexAttachmentData EventGetIndexAttachmentData;

        /// <summary>
        /// Raised when the number of unfinished mail items for this instance drops to one or fewer.
        /// </summary>
        public delegate void ReadytToIndex();
        public event ReadytToIndex eventReadytToIndex;
        
        #endregion //Delegates

        #region Attachment Thread
        object m_AttachmentLock = new object();
        /// <summary>
        /// Number of storeAttachment workers queued and not yet finished. indexAttachment waits
        /// while it is at m_MaxAttachmetsToProcess or above.
        /// </summary>
        int m_AttachmentThCount;
        int m_MaxAttachmetsToProcess = 5;
        /// <summary>
        /// Set by a finishing storeAttachment when a slot frees. It releases one waiting
        /// indexAttachment loop, which checks the count again before queuing.
        /// </summary>
        System.Threading.AutoResetEvent m_ReadyToQueueAttachment = new System.Threading.AutoResetEvent(false);
        #endregion
        #endregion //Variables

        #region Constructor

        public IndexEML()
        {
            m_ClassName = "IndexEML";
        }


        #endregion //Constructor

        #region Methods

        #region Index Creation and Closing Methods

        /// <summary>
        /// Builds both index folder paths under IndexFolderPath and opens one IndexClass for each,
        /// using FolderID plus the mail or attachment suffix. The caller must pass the returned
        /// counter to every later Index call and finally to CloseIndex. If any step throws, the
        /// error is logged and the method returns normally. The caller may then hold a counter
        /// while one or both indexes were never opened.
        /// </summary>
        internal void CreateIndex(string IndexFolderPath, string f_ID, string f_FilePath, out WorkerCounter f_objWorkerCount, string FolderID)
        {
            string indexFolderPath = "";
            f_objWorkerCount  = null;
            try
            {
                ID = f_ID;
                FilePath = f_FilePath;
                m_IndexFolderPath = IndexFolderPath;
                // The counter is created before the indexes are opened, so it is handed out even
                // when opening an index fails.
                f_objWorkerCount = new WorkerCounter();
                indexFolderPath = getEMLIndexFolderPath();
                objIndexMailClass = new IndexClass();
                objIndexMailClass.CreateIndex(indexFolderPath, getMailFolderID(FolderID));
                                
                indexFolderPath = getAttachmentIndexFolderPath();
                objIndexAttachClass = new IndexClass();
                objIndexAttachClass.CreateIndex(indexFolderPath, getAttachFolderID(FolderID));

                // Loaded once here. indexAttachment reads it for every attachment until the next
                // CreateIndex.
                m_SupportedFilterList = GetFilterList();
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + " -> CreateIndex ->" + ex.StackTrace + ex.Message);
            }
        }
        
        /// <summary>
        /// Blocks until all queued mail and attachment work is done, or until StopIndex is set. It
        /// then commits and closes each index that CreateIndex assigned, resets the global indexed
        /// counts and raises eventIndexComplete. Both CloseIndex calls write into the same two
        /// locals, so the counts that are logged are the ones the attachment index's CloseIndex
        /// returned.
        /// </summary>
        internal void CloseIndex(WorkerCounter f_objWorkerCount, string FolderID, string filePath)
        {
            try
            {
                int MailsCount = 0;
                int AttachCount = 0;

                // Waits while work is still outstanding and no stop was requested. On a stop, it
                // commits whatever has been indexed so far without waiting.
                while (f_objWorkerCount.ActiveWorkerCount != 0 && !f_objWorkerCount.StopIndex)
                {
                    // Reset comes before the wait, so a Set left over from an earlier point when
                    // the count reached zero does not release the wait too early. Workers Set the
                    // event when their decrement reaches zero; the count is checked again at least
                    // every 100 ms, so a Set that falls between the check and Reset is not lost.
                    f_objWorkerCount.AllWorkerCompletedEvent.Reset();
                    f_objWorkerCount.AllWorkerCompletedEvent.WaitOne(100);
                }

                if (objIndexMailClass != null)
                {
                    // Commit runs before Close, so documents added by the workers are written
                    // before the index is released.
                    objIndexMailClass.CommitIndex(getMailFolderID(FolderID));
                    objIndexMailClass.CloseIndex(getMailFolderID(FolderID), out MailsCount, out AttachCount);
                }
                if (objIndexAttachClass != null)
                {
                    objIndexAttachClass.CommitIndex(getAttachFolderID(FolderID));
                    objIndexAttachClass.CloseIndex(getAttachFolderID(FolderID), out MailsCount, out AttachCount);
                }
                MessageClass.ObjLogger.Error(m_ClassName + " -> CloseIndex ->****Index Closed****");
                if (eventIndexComplete != null)
                {
                    MessageClass.ObjLogger.Error(m_ClassName + "Indexed files count for file:'" + filePath + "' is MailsIndexed:"
                        + MailsCount + " AttachmentsIndexed:"
                        + AttachCount);
                    // The global counts are reset only when an eventIndexComplete handler is
                    // attached.
                    MessageClass.MailsIndexed = 0;
                    MessageClass.AttachmentsIndexed = 0;
                    // FolderID fills the event's ID argument.
                    eventIndexComplete(FolderID, filePath);
                }

                GC.Collect();

            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + " -> CloseIndex ->" + ex.StackTrace + ex.Message);
            }
            finally
            {
                // This only clears the local parameter. The caller's reference to the counter is
                // not changed.
                f_objWorkerCount  = null;
                GC.Collect();
            }
        }

        #endregion // Index Creation and Closing Methods

        #region Get Index Folder Name

        /// <summary>
        /// Appends the mail suffix to the folder ID. The mail and attachment IDs of one folder
        /// differ only in this suffix, which keeps their indexes apart. A null FolderID yields the
        /// suffix alone, because string concatenation treats null as empty.
        /// </summary>
        private string getMailFolderID(string FolderID)
        {
            string MailFolderID = "";
            try
            {
                MailFolderID = FolderID + MessageClass.MailFolderID;
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + " -> getMailFolderID ->" + ex.StackTrace + ex.Message);
            }
            return MailFolderID;
        }

        /// <summary>
        /// Same as getMailFolderID, with the attachment suffix.
        /// </summary>
        private string getAttachFolderID(string FolderID)
        {
            string AttachFolderID = "";
            try
            {
                AttachFolderID = FolderID + MessageClass.AttachFolderID;
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + " -> getMailFolderID ->" + ex.StackTrace + ex.Message);
            }
            return AttachFolderID;
        }
        #endregion //Get Index Folder Name

        #region Indexing Methods
        /// <summary>
        /// Packs one item into an IndexPoolData and queues IndexExecution on the thread pool, so
        /// the call returns without waiting for indexing. The counter must come from CreateIndex
        /// for the same run, because CloseIndex waits on that same object.
        /// </summary>
        internal void Index(string FilePath, Hashtable Fields, object Id, Hashtable datetimeHT,
                                AttachField[] AttachmentObj, WorkerCounter f_objWorkerCount, string FolderID)
        {
            IndexPoolData objIndexPoolData = null;
            try
            {
                objIndexPoolData = new IndexPoolData();
                objIndexPoolData.FilePath = FilePath;
                objIndexPoolData.Fields = Fields;
                objIndexPoolData.Id = Id;
                objIndexPoolData.datetimeHT = datetimeHT;
                objIndexPoolData.AttachmentFieldObj = AttachmentObj;
                objIndexPoolData.objWorkerCounter = f_objWorkerCount;
                // Tells IndexExecution's finally to give back the increment made below.
                objIndexPoolData.blDecrementWorkerCounter = true;
                objIndexPoolData.FolderID = FolderID;

                // The increment happens before queuing. Otherwise CloseIndex could see zero while
                // this item was still waiting in the pool, and close the index under it.
                Interlocked.Increment(ref f_objWorkerCount.ActiveWorkerCount);
                // Checked just after the increment, so the item that brings the count up to
                // PAUSE_COUNT is the one that raises the pause.
                if (objIndexPoolData.objWorkerCounter.ActiveWorkerCount >= MessageClass.PAUSE_COUNT)
                {
                    if (eventPauseIndex != null)
                        eventPauseIndex();
                }
                if (objIndexPoolData.objWorkerCounter.ActiveWorkerCount <= MessageClass.RESUME_COUNT)
                {
                    if (eventResumeIndex != null)
                        eventResumeIndex();
                }
                Interlocked.Increment(ref m_MailThreadPoolCnt);
                #region Queue Data
                // IndexExecution receives objIndexPoolData as its state object. Work queued this
                // way runs in no set order.
                System.Threading.ThreadPool.QueueUserWorkItem(IndexExecution, objIndexPoolData);
                #endregion //Queue Data
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + " -> Index->" + ex.StackTrace + ex.Message);
            }
            finally
            {
                try
                {
                    AttachmentObj = null;
                    objIndexPoolData = null;
                    Fields = null;
                    f_objWorkerCount = null;
                }
                catch (Exception ex)
                {
                    MessageClass.ObjLogger.Error(m_ClassName + " -> Index Finally->" + ex.StackTrace + ex.Message);
                }
            }
        }
        
        /// <summary>
        /// Thread-pool worker for one item. It fingerprints mails and contacts, adds the item to
        /// the mail index, then copies two fields for the attachment documents and calls
        /// indexAttachment on this same thread. indexAttachment increments ActiveWorkerCount for
        /// each attachment it queues before it returns, and this item's own decrement comes later
        /// in finally. So the count cannot reach zero between a mail and its attachments.
        /// </summary>
        private void IndexExecution(Object IndexObj)
        {
            string hashcode = "";
            #region Store MailItem
            string MailFilePath;
            Hashtable Fields;
            object ItemId;
            Hashtable datetimeHT;
            AttachField[] AttachmentObj;

            Hashtable attachmentFields_HT = null;
            string FolderID = null;
            IndexPoolData objIndexPoolData = null;
            try
            {
                #region Data Copy
                // The state object is the IndexPoolData that Index built. Its fields are copied
                // into locals before use.
                objIndexPoolData = (IndexPoolData)IndexObj;
                MailFilePath = objIndexPoolData.FilePath;
                Fields = objIndexPoolData.Fields;
                ItemId = objIndexPoolData.Id;
                datetimeHT = objIndexPoolData.datetimeHT;
                AttachmentObj = objIndexPoolData.AttachmentFieldObj;
                FolderID = objIndexPoolData.FolderID;
                #endregion //Data Copy
                // Mails ("MAIL", the text that the regular expression search compares) and contacts
                // are matched case-insensitively. Any other item type is indexed with an empty
                // fingerprint.
                if (Fields["ItemType"] != null && Fields["ItemType"].ToString().ToUpper() == MessagingItemType.MAIL.ToString())
                {
                    hashcode = getEMLHashCode(Fields, AttachmentObj);
                }
                else if (Fields["ItemType"] != null && (Fields["ItemType"]).ToString().ToUpper() == ItemType.Contact.ToString().ToUpper())
                {
                    hashcode = getContactHashCode(Fields, AttachmentObj);
                }
                // The same fingerprint is passed to every attachment of this item below, so parent
                // and attachment documents carry the same value.
                objIndexMailClass.IndexDocument(MailFilePath, Fields, ItemId, datetimeHT, IndexClass.IndexFileType.Eml, hashcode, "", getMailFolderID(FolderID));
                

                #endregion Store MailItem

                #region Store Attachment
                // Attachment documents get only the folder ID and item type from the parent's
                // fields, and only those of the two that the parent has.
                attachmentFields_HT = new Hashtable();
                if (Fields.Contains("m_strFolderID"))
                {
                    attachmentFields_HT.Add("m_strFolderID", Fields["m_strFolderID"]);
                }
                if (Fields.Contains("ItemType"))
                {
                    attachmentFields_HT.Add("ItemType", Fields["ItemType"]);
                }
                // This call may block this pool thread while the attachment limit is reached.
                indexAttachment(MailFilePath, ItemId, AttachmentObj, hashcode, attachmentFields_HT, objIndexPoolData.objWorkerCounter, FolderID);
                #endregion Store Attachment
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + " -> IndexExecution->" + ex.StackTrace + ex.Message);
            }
            finally
            {
                try
                {
                    // Checked before the decrement below, so the thresholds are compared with a
                    // count that still includes this item.
                    if (objIndexPoolData.objWorkerCounter.ActiveWorkerCount >= MessageClass.PAUSE_COUNT)
                    {
                        if (eventPauseIndex != null)
                            eventPauseIndex();
                    }
                    if (objIndexPoolData.objWorkerCounter.ActiveWorkerCount <= MessageClass.RESUME_COUNT)
                    {
                        if (eventResumeIndex != null)
                            eventResumeIndex();
                    }
                    if (objIndexPoolData.blDecrementWorkerCounter)
                    {
                        // Only the worker whose decrement reaches zero sets the event that
                        // CloseIndex waits on.
                        if (Interlocked.Decrement(ref objIndexPoolData.objWorkerCounter.ActiveWorkerCount) == 0)
                        {
                            objIndexPoolData.objWorkerCounter.AllWorkerCompletedEvent.Set();
                        }
                    }

                    Interlocked.Decrement(ref m_MailThreadPoolCnt);
                    // For example, with three items unfinished, the first to finish leaves two and
                    // raises nothing. The next leaves one and raises eventReadytToIndex. A
                    // negative count is clamped to zero.
                    if (m_MailThreadPoolCnt <= 1)
                    {
                        if (m_MailThreadPoolCnt < 0)
                            m_MailThreadPoolCnt = 0;
                        if (eventReadytToIndex != null)
                            eventReadytToIndex();
                        
                    }
                    attachmentFields_HT = null;
                    FolderID = null;
                    Fields = null;
                    AttachmentObj = null;
                    objIndexPoolData = null;
                    IndexObj = null;
                    Fields = null;
                }
                catch (Exception ex)
                {
                    MessageClass.ObjLogger.Error(m_ClassName + " -> IndexExecution into Finally->" + ex.StackTrace + ex.Message);
                }
            }
        }

        /// <summary>
        /// Builds a text of trimmed contact fields, each followed by a comma, in a fixed order, and
        /// returns its MD5 as hex. Absent fields leave no placeholder. So FullName "A" with
        /// MobileTelephoneNumber "1" gives "A,1,", the same text as MailingAddress "A" with
        /// MobileTelephoneNumber "1". Reordering or adding fields changes every fingerprint this
        /// method makes. On an exception, an empty string is returned.
        /// </summary>
        private string getContactHashCode(Hashtable Fields, AttachField[] AttachmentObj)
        {
            string hashcode = "";
            StringBuilder contHashcode = new StringBuilder();
            try
            {
                //"FullName"
                if (Fields["FullName"] != null)
                {
                    contHashcode.Append(Fields["FullName"].ToString().Trim());
                    contHashcode.Append(",");
                }

                //MailingAddress
                if (Fields["MailingAddress"] != null)
                {
                    contHashcode.Append(Fields["MailingAddress"].ToString().Trim());
                    contHashcode.Append(",");
                }
                //MobileTelephoneNumber
                if (Fields["MobileTelephoneNumber"] != null)
                {
                    contHashcode.Append(Fields["MobileTelephoneNumber"].ToString().Trim());
                    contHashcode.Append(",");
                }

                //BusinessAddress
                if (Fields["BusinessAddress"] != null)
                {
                    contHashcode.Append(Fields["BusinessAddress"].ToString().Trim());
                    contHashcode.Append(",");
                }
                //BusinessTelephoneNumber
                if (Fields["BusinessTelephoneNumber"] != null)
                {
                    contHashcode.Append(Fields["BusinessTelephoneNumber"].ToString().Trim());
                    contHashcode.Append(",");
                }

                //Categories
                if (Fields["Categories"] != null)
                {
                    contHashcode.Append(Fields["Categories"].ToString().Trim());
                    contHashcode.Append(",");
                }
                //CompanyName
                if (Fields["CompanyName"] != null)
                {
                    contHashcode.Append(Fields["CompanyName"].ToString().Trim());
                    contHashcode.Append(",");
                }
                //Department
                if (Fields["Department"] != null)
                {
                    contHashcode.Append(Fields["Department"].ToString().Trim());
                    contHashcode.Append(",");
                }
                //EmailAddress
                if (Fields["EmailAddress"] != null)
                {
                    contHashcode.Append(Fields["EmailAddress"].ToString().Trim());
                    contHashcode.Append(",");
                }
                //HomeAddress
                if (Fields["HomeAddress"] != null)
                {
                    contHashcode.Append(Fields["HomeAddress"].ToString().Trim());
                    contHashcode.Append(",");
                }
                //IMAddress
                if (Fields["IMAddress"] != null)
                {
                    contHashcode.Append(Fields["IMAddress"].ToString().Trim());
                    contHashcode.Append(",");
                }
                //NickName
                if (Fields["NickName"] != null)
                {
                    contHashcode.Append(Fields["NickName"].ToString().Trim());
                    contHashcode.Append(",");
                }
                //PrimaryTelephoneNumber
                if (Fields["PrimaryTelephoneNumber"] != null)
                {
                    contHashcode.Append(Fields["PrimaryTelephoneNumber"].ToString().Trim());
                    contHashcode.Append(",");
                }
                //WebPage
                if (Fields["WebPage"] != null)
                {
                    contHashcode.Append(Fields["WebPage"].ToString().Trim());
                    contHashcode.Append(",");
                }
                //"Body"
                string Body = "";
                if (Fields["Body"] != null)
                {
                    Body = Fields["Body"].ToString().Trim();
                    // The body enters as its own MD5, computed after removing space characters
                    // only. So "a b" and "ab" hash alike, while tabs and line breaks still count.
                    contHashcode.Append(createMD5Hash(Body.Replace(" ", string.Empty)));
                    contHashcode.Append(",");
                    Body = null;
                }
                // Appends the attachment count, then each name followed by its extension. For
                // example, "x" with ".pdf" and "y" with no extension give "2,x.pdfy,". An
                // attachment with an empty name adds nothing and drops its extension, but it still
                // counts.
                if (AttachmentObj != null && AttachmentObj.Length > 0)
                {
                    contHashcode.Append(AttachmentObj.Length);
                    contHashcode.Append(",");

                    AttachField f_afData = null;
                    for (int i = 0; i < AttachmentObj.Length; i++)
                    {
                        f_afData = AttachmentObj[i];
                        if (!string.IsNullOrEmpty(f_afData.AttachName))
                        {
                            contHashcode.Append(f_afData.AttachName.Trim());
                            if (!string.IsNullOrEmpty(f_afData.AttachExt))
                                contHashcode.Append(f_afData.AttachExt.Trim());
                        }
                        f_afData = null;
                    }
                    contHashcode.Append(",");
                }
                // The whole text is trimmed and hashed. The 16-byte MD5 comes back as 32 hex
                // characters.
                hashcode = createMD5Hash(contHashcode.ToString().Trim());
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + " -> getHashCode->" + ex.StackTrace + ex.Message);
            }
            finally
            {
                Fields = null;
                AttachmentObj = null;
                contHashcode = null;
            }
            return hashcode;
        }

        /// <summary>
        /// Same scheme as getContactHashCode, over the mail's recipients, subject, sender, sent and
        /// received times, body and attachment names. The time fields are turned into text with
        /// ToString. If they are stored as DateTime, the result follows the current culture, so the
        /// same mail can fingerprint differently under another culture. On an exception, an empty
        /// string is returned.
        /// </summary>
        private string getEMLHashCode(Hashtable Fields, AttachField[] AttachmentObj)
        {
            string hashcode = "";
            StringBuilder mailHashcode = new StringBuilder();
            try
            {
                //"To"
                if (Fields["To"] != null)
                {
                    mailHashcode.Append(Fields["To"].ToString().Trim());
                    mailHashcode.Append(",");
                }
                //"CC"
                if (Fields["CC"] != null)
                {
                    mailHashcode.Append(Fields["CC"].ToString().Trim());
                    mailHashcode.Append(",");
                }

                //"Subject"

                if (Fields["Subject"] != null)
                {
                    mailHashcode.Append(Fields["Subject"].ToString().Trim());
                    mailHashcode.Append(",");
                }

                //"SenderEmailAddress"
                if (Fields["SenderEmailAddress"] != null)
                {
                    mailHashcode.Append(Fields["SenderEmailAddress"].ToString().Trim());
                    mailHashcode.Append(",");
                }

                //"SenderName"
                if (Fields["SenderName"] != null)
                {
                    mailHashcode.Append(Fields["SenderName"].ToString().Trim());
                    mailHashcode.Append(",");
                }

                //"SentOn"
                if (Fields["SentOn"] != null)
                {
                    mailHashcode.Append(Fields["SentOn"].ToString().Trim());
                    mailHashcode.Append(",");
                }

                //"ReceivedDateTime"
                if (Fields["ReceivedDateTime"] != null)
                {
                    mailHashcode.Append(Fields["ReceivedDateTime"].ToString().Trim());
                    mailHashcode.Append(",");
                }

                //"Body"
                string Body = "";
                if (Fields["Body"] != null)
                {
                    Body = Fields["Body"].ToString().Trim();
                    mailHashcode.Append(createMD5Hash(Body.Replace(" ", string.Empty)));
                    mailHashcode.Append(",");
                    Body = null;
                }
                if (AttachmentObj != null && AttachmentObj.Length > 0)
                {
                    mailHashcode.Append(AttachmentObj.Length);
                    mailHashcode.Append(",");

                    AttachField f_afData = null;
                    for (int i = 0; i < AttachmentObj.Length; i++)
                    {
                        f_afData = AttachmentObj[i];
                        if (!string.IsNullOrEmpty(f_afData.AttachName))
                        {
                            mailHashcode.Append(f_afData.AttachName.Trim());
                            if (!string.IsNullOrEmpty(f_afData.AttachExt))
                                mailHashcode.Append(f_afData.AttachExt.Trim());
                        }
                        f_afData = null;
                    }
                    mailHashcode.Append(",");
                }
                hashcode = createMD5Hash(mailHashcode.ToString().Trim());
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + " -> getHashCode->" + ex.StackTrace + ex.Message);
            }
            finally
            {
                Fields = null;
                AttachmentObj = null;
                mailHashcode = null;
            }
            return hashcode;
        }
        #endregion // Indexing Methods

        #region Attachment Methods

        /// <summary>
        /// For each attachment, builds its file name, skips images and extensions without a filter,
        /// and queues storeAttachment. Each queued attachment adds one to ActiveWorkerCount before
        /// it is queued, which keeps CloseIndex waiting. It also takes one attachment slot, and the
        /// loop blocks while all slots are busy. Skipped attachments change neither counter.
        /// </summary>
        private void indexAttachment(string FilePath, object ItemId, AttachField[] AttachmentObj, string hashCode, Hashtable attachmentHT, WorkerCounter objWorkerCounter, string f_FolderID)
        {
            string AttachmentFileName = "";
            string fileExt = "";
            ArrayList arrFileMetaData = new ArrayList();
            ThreadPoolData objThreadPoolData;
            AttachField f_afData = null;
            try
            {
                if (AttachmentObj != null && AttachmentObj.Length > 0)
                {
                    arrFileMetaData.AddRange(MessageClass.FileMetaData.Split(','));

                    m_threadCnt = AttachmentObj.Length;
                    for (int i = 0; i < AttachmentObj.Length; i++)
                    {
                        try
                        {
                            #region Data Copy
                            AttachmentFileName = "";
                            f_afData = null;
                            f_afData = AttachmentObj[i];
                            // The extension is appended unless the name already contains it, and
                            // the test is case-sensitive. "report" with ".pdf" becomes
                            // "report.pdf", and "report.pdf" stays as it is. "REPORT.PDF" with
                            // ".pdf" becomes "REPORT.PDF.pdf".
                            if (!string.IsNullOrEmpty(f_afData.AttachName))
                                AttachmentFileName = f_afData.AttachName.Trim();
                            if (f_afData.AttachExt != null && !AttachmentFileName.Contains(f_afData.AttachExt))
                            {
                                AttachmentFileName = AttachmentFileName + f_afData.AttachExt;
                            }
                            fileExt = f_afData.AttachExt;
                            #endregion Data Copy

                            // An attachment with no extension skips both tests and is always
                            // queued.
                            if (fileExt != null)
                            {
                                // The image check is a substring test against the ImagesExt list,
                                // and the filter lookup is case-insensitive. Either match sends
                                // the attachment to the log instead of the index. Without a filter
                                // list (no registry, as under Mono) only images are left out.
                                if (MessageClass.ImagesExt.ToLower().Contains(fileExt.ToLower()) || (m_SupportedFilterList != null && !m_SupportedFilterList.Contains(fileExt.ToLower())))
                                {
                                    MessageClass.ObjLogger.Error("--- IFilter not Found for FileName:: " + AttachmentFileName);
                                    continue;
                                }
                            }
                            

                            #region Queue Data
                            objThreadPoolData = new ThreadPoolData();
                            objThreadPoolData.arrFileMetaData = arrFileMetaData;
                            objThreadPoolData.Id = f_afData.AttachID;
                            objThreadPoolData.attachmentFileName = AttachmentFileName;
                            objThreadPoolData.hashcode = hashCode;
                            objThreadPoolData.attachmentFields = f_afData;
                            objThreadPoolData.attachmentHT = attachmentHT;
                            objThreadPoolData.objWorkerCounter = objWorkerCounter;
                            objThreadPoolData.blDecrementWorkerCounter = true;
                            objThreadPoolData.FolderID = f_FolderID;
                            // This is counted before the slot wait, so CloseIndex cannot see zero
                            // while this attachment is blocked here waiting to be queued.
                            Interlocked.Increment(ref objWorkerCounter.ActiveWorkerCount);
                            lock (m_AttachmentLock)
                            {
                                // The condition is checked again after every wake-up, because one
                                // Set can release a loop while other threads still keep the count
                                // at the limit.
                                while (m_AttachmentThCount >= m_MaxAttachmetsToProcess)
                                {
                                    m_ReadyToQueueAttachment.WaitOne();
                                }
                            }
                            // The slot is taken here, and given back in storeAttachment's finally.
                            Interlocked.Increment(ref m_AttachmentThCount);
                            ThreadPool.QueueUserWorkItem(storeAttachment, objThreadPoolData);
                            #endregion //Queue Data

                            arrFileMetaData = null;
                            f_afData = null;
                            objThreadPoolData = null;
                        }
                        catch (Exception ex)
                        {
                            MessageClass.ObjLogger.Error(m_ClassName + " - > indexAttachment - > " + ex.StackTrace + ex.Message);
                        }
                        finally
                        {
                            arrFileMetaData = null;
                            f_afData = null;
                            objThreadPoolData = null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + " - > indexAttachment - > " + ex.StackTrace + ex.Message);
            }
            finally{
                objThreadPoolData = null;
                AttachmentObj = null;
                f_afData = null;
                objWorkerCounter = null;
            }
        }

        /// <summary>
        /// Returns the string ID held by the argument. Any exception, such as a null argument,
        /// yields an empty string.
        /// </summary>
        private string  ConvertAttachmentIDToString(AttachmentID p_objAttachmentID)
        {
            string AttachmentID = "";
            try
            {
                AttachmentID = p_objAttachmentID.m_strAttachmentID;
            }
            catch (Exception)
            {
                AttachmentID = "";
            }
            return AttachmentID;
        }


        /// <summary>
        /// Thread-pool worker for one attachment. It asks the EventGetIndexAttachmentData handler
        /// for the attachment. An embedded message is saved as .eml, indexed and deleted. Raw bytes
        /// are written to a uniquely named file in the temp folder and indexed. Whatever happens,
        /// finally gives back the attachment slot and the ActiveWorkerCount increment made in
        /// indexAttachment. This includes the early returns, because return inside try still runs
        /// finally.
        /// </summary>
        private void storeAttachment(Object ThreadPoolObj)
        {
            string AttachmentFileName = "";
            string FilePathAttch = "";
            byte[] AttachmentData = null;
            object ItemId;
            AttachField attachField = null;
            string hashCode;
            Hashtable attachmentFields_HT;
            ThreadPoolData threadpoolData = null;
            Mail objMail = null;
            BinaryWriter writer = null;
            string FolderID = null;

            try
            {
                #region Data Copy
                threadpoolData = (ThreadPoolData)ThreadPoolObj;
                AttachmentFileName = threadpoolData.attachmentFileName;
                ItemId = threadpoolData.Id;
                ArrayList arrFileMetaData = threadpoolData.arrFileMetaData;
                hashCode = threadpoolData.hashcode;
                attachField = threadpoolData.attachmentFields;
                attachmentFields_HT = threadpoolData.attachmentHT;
                FolderID = threadpoolData.FolderID;
                
                Attachment objAttachment = null;
                if (EventGetIndexAttachmentData != null)
                {
                    
                    // A handler result that is not an Attachment throws an InvalidCastException,
                    // which is logged below.
                    objAttachment = (Attachment) EventGetIndexAttachmentData(attachField.AttachID);
                }

                if (objAttachment == null)
                    return;

                #endregion //Data Copy
                string directory;
                string invalidChars;
                string invalidFileNameChars;
                long version;
                string versionFilename;

                if (objAttachment.IsEmbeded)
                {
                    string ItemEmbeddedPath = "";
                    objMail = (Mail)objAttachment.EmbeddedMessage;

                    // Embedded messages are saved, indexed and deleted one at a time under a static
                    // lock. Two messages with the same name write the same .eml path, so the next
                    // one is saved only once the one before is indexed and its file deleted.
                    lock (m_EmbeddedObjLock)
                    {
                        ItemEmbeddedPath = saveEmbeddedObj(objMail, AttachmentFileName);
                        #region Index Attachment
                        objIndexAttachClass.IndexDocument(ItemEmbeddedPath, attachmentFields_HT, ItemId, null, IndexClass.IndexFileType.Attachment, hashCode, "", getAttachFolderID(FolderID));
                        objMail = null;
                        try
                        {
                            // The temporary .eml is removed after indexing. A failure to delete it
                            // is ignored.
                            if (File.Exists(ItemEmbeddedPath))
                            {
                                File.Delete(ItemEmbeddedPath);
                            }
                        }
                        catch
                        {
                        }
                        #endregion Index Attachment
                    }
                }
                else
                {
                    #region Index Attachment

                    // An embedded message skips this branch, so only plain attachments reach the
                    // byte write.
                    AttachmentData = objAttachment.AsArray;
                    
                    // An attachment with no data or no file name is logged and not indexed.
                    if (AttachmentData != null && !string.IsNullOrEmpty(AttachmentFileName))
                    {
                        // The temp folder sits beside the executing assembly. It is created when
                        // missing.
                        string BasePath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                        BasePath = System.IO.Path.Combine(BasePath, MessageClass.TempFolder);
                        directory = BasePath;

                        invalidChars = new string(System.IO.Path.GetInvalidPathChars());
                        foreach (char c in invalidChars)
                        {
                            directory = directory.Replace(c.ToString(), "_");
                        }
                        if (!System.IO.Directory.Exists(directory))
                        {
                            System.IO.Directory.CreateDirectory(directory);
                        }
                        // Each invalid file-name character is replaced with an underscore, so
                        // "a/b.pdf" becomes "a_b.pdf".
                        invalidFileNameChars = new string(System.IO.Path.GetInvalidFileNameChars());
                        foreach (char c in invalidFileNameChars)
                        {
                            AttachmentFileName = AttachmentFileName.Replace(c.ToString(), "_");
                        }

                        versionFilename = AttachmentFileName;
                        version = 1;
                        FilePathAttch = "";
                        
                        FilePathAttch = System.IO.Path.Combine(directory, AttachmentFileName);
                        // Never overwrites an earlier attachment with the same name. It tries
                        // name(1).ext, name(2).ext and so on until a path is free. For example, if
                        // "a.pdf" exists, the next one is written as "a(1).pdf". A free path is
                        // created as it is found, so no other worker can take it too.
                        if (!createFreeFile(FilePathAttch))
                        {
                            version = 1;
                            while (true)
                            {
                                versionFilename = null;
                                versionFilename = System.IO.Path.GetFileNameWithoutExtension(AttachmentFileName) + "(" + version + ")" + System.IO.Path.GetExtension(AttachmentFileName);
                                FilePathAttch = System.IO.Path.Combine(directory, versionFilename);
                                if (createFreeFile(FilePathAttch))
                                {
                                    break;
                                }
                                version++;
                            }
                        }
                        try
                        {
                            // If the write fails, the failure is logged, the missing or partial file
                            // is removed and the attachment is not indexed.
                            using ( writer = new System.IO.BinaryWriter(System.IO.File.OpenWrite(FilePathAttch)))
                            {
                                writer.Write(AttachmentData);
                                writer.Flush();
                                writer.Close();
                            }
                        }
                        catch (Exception)
                        {
                            MessageClass.ObjLogger.Error(m_ClassName + " - > storeAttachment: FAILED TO WRITE -> attachmentFileName:" + FilePathAttch);
                            File.Delete(FilePathAttch);
                            return;
                        }
                        // The written file goes to the attachment index under the attachment
                        // suffix of the folder ID.
                        string indexFolderPath = getAttachmentIndexFolderPath();
                        objIndexAttachClass.IndexDocument(FilePathAttch, attachmentFields_HT, ItemId, null, IndexClass.IndexFileType.Attachment, hashCode, "", getAttachFolderID(FolderID));
                    }
                    else
                    {
                        MessageClass.ObjLogger.Error("FileName::" + AttachmentFileName + " Data is Null");
                    }
                    #endregion // Index Attachment
                }

                // Drops the byte array held by the attachment object and the local references once
                // indexing is done.
                objAttachment.AsArray = null;
                threadpoolData.attachmentFields = null;
                AttachmentFileName = null;
                writer = null;
                AttachmentData = null;
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + " - > storeAttachment - > " + ex.StackTrace + ex.Message);
            }
            finally
            {
                try
                {
                    // Frees this slot. For example, with five busy, a finish leaves four, and the
                    // Set lets one waiting indexAttachment queue its next attachment. An
                    // AutoResetEvent stays set until a waiter takes it, so a Set with nobody
                    // waiting lets the next wait pass at once.
                    if (Interlocked.Decrement(ref m_AttachmentThCount) < m_MaxAttachmetsToProcess)
                    {
                        if (m_AttachmentThCount < 0)
                            m_AttachmentThCount = 0;
                        m_ReadyToQueueAttachment.Set();
                    }

                    if (threadpoolData.objWorkerCounter.ActiveWorkerCount >= MessageClass.PAUSE_COUNT)
                    {
                        if (eventPauseIndex != null)
                            eventPauseIndex();
                    }
                    if (threadpoolData.objWorkerCounter.ActiveWorkerCount <= MessageClass.RESUME_COUNT)
                    {
                        if (eventResumeIndex != null)
                            eventResumeIndex();
                    }
                    // The worker whose decrement reaches zero sets the event that CloseIndex waits
                    // on.
                    if (threadpoolData.blDecrementWorkerCounter)
                    {
                        if (Interlocked.Decrement(ref threadpoolData.objWorkerCounter.ActiveWorkerCount) == 0)
                        {
                            threadpoolData.objWorkerCounter.AllWorkerCompletedEvent.Set();
                        }
                    }
                    
                }
                catch (Exception ex)
                {
                    MessageClass.ObjLogger.Error(m_ClassName + " - > storeAttachment into Finally- > " + ex.StackTrace + ex.Message);
                }
            }
        }

        /// <summary>
        /// Creates the file, empty, unless a file has the path already, in one step, so that two
        /// workers storing attachments of the same name never take the same path. True when the
        /// file is created here, or cannot be created for another reason than that it exists (the
        /// write that follows then fails and reports it).
        /// </summary>
        private bool createFreeFile(string p_FilePath)
        {
            try
            {
                new FileStream(p_FilePath, FileMode.CreateNew).Dispose();
                return true;
            }
            catch (Exception)
            {
                // FileMode.CreateNew fails when the file exists. Then false sends the caller on to
                // the next numbered name.
                return !File.Exists(p_FilePath);
            }
        }

        /// <summary>
        /// Writes the embedded mail as an .eml file in the temp folder beside the assembly, and
        /// returns its path. The attachment's own extension is replaced, so "msg.msg" gives
        /// "msg.eml" and "note" gives "note.eml". If the conversion throws after the path is built,
        /// the error is logged and the path is still returned. If an earlier step throws, an empty
        /// string is returned.
        /// </summary>
        private string saveEmbeddedObj(Mail objMail, string FileName)
        {
            string FilePath = "";
            string FolderName = "";
            TORTEZA.MessagingHelper.MailManipulator objMailEDO = null;
            try
            {
                objMailEDO = new TORTEZA.MessagingHelper.MailManipulator();
                FolderName = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                FolderName = System.IO.Path.Combine(FolderName, MessageClass.TempFolder);

                string invalidChars = new string(System.IO.Path.GetInvalidPathChars());
                foreach (char c in invalidChars)
                {
                    FolderName = FolderName.Replace(c.ToString(), "_");
                }
                if (!System.IO.Directory.Exists(FolderName))
                {
                    System.IO.Directory.CreateDirectory(FolderName);
                }
                
                string invalidFileNameChars = new string(System.IO.Path.GetInvalidFileNameChars());
                foreach (char c in invalidFileNameChars)
                {
                    // Invalid file-name characters become underscores before the extension is
                    // swapped.
                    FileName = FileName.Replace(c.ToString(), "_");
                }
                FileName = System.IO.Path.GetFileNameWithoutExtension(FileName) + ".eml";
                
                FilePath = System.IO.Path.Combine(FolderName, FileName);
                // The mail is passed by ref, together with the target path and folder.
                objMailEDO.convertEmailItemToEml(ref objMail, FilePath, FolderName);
                
                
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + " - > saveEmbeddedObj - > " + ex.StackTrace + ex.Message);
            }
            finally
            {
                objMail = null;
                objMailEDO = null; ;
            }
            return FilePath;
        }

        #endregion //Attachment Methods
        
        /// <summary>
        /// Mail index folder under the root set by CreateIndex.
        /// </summary>
        private string getEMLIndexFolderPath()
        {
            return System.IO.Path.Combine(m_IndexFolderPath, MessageClass.MailFolderName);
        }

        /// <summary>
        /// Attachment index folder under the same root.
        /// </summary>
        private string getAttachmentIndexFolderPath()
        {
            return System.IO.Path.Combine(m_IndexFolderPath, MessageClass.AttachmentFolder);
        }

        /// <summary>
        /// Returns the MD5 of the UTF-8 bytes of the input as 32 upper-case hex characters. A null
        /// input makes GetBytes throw. That error is logged and an empty string is returned.
        /// </summary>
        private string createMD5Hash(string input)
        {
            System.Security.Cryptography.MD5 md5;
            byte[] inputBytes;
            byte[] hashBytes;
            StringBuilder sb = new StringBuilder();

            try
            {

                md5 = System.Security.Cryptography.MD5.Create();
                // UTF-8 keeps every character, so texts that differ only in non-ASCII characters
                // produce different hashes.
                inputBytes = System.Text.Encoding.UTF8.GetBytes(input);
                hashBytes = md5.ComputeHash(inputBytes);

                for (int i = 0; i < hashBytes.Length; i++)
                {
                    // "X2" gives two upper-case digits per byte, so byte 10 becomes "0A".
                    sb.Append(hashBytes[i].ToString("X2"));
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + " - > createMD5Hash - > " + ex.StackTrace + ex.Message);
            }
            finally
            {
                input = null;
                inputBytes = null;
                hashBytes = null;
                md5 = null;
            }
            return sb.ToString();
        }

        /// <summary>
        /// Scans the local machine's registered classes for file-extension keys that have a
        /// PersistentHandler default value, and returns those extensions lower-cased. Returns null
        /// when the classes key cannot be opened. indexAttachment then filters by image extension
        /// only.
        /// </summary>
        public ArrayList GetFilterList()
        {
            ArrayList arrExtensions = new ArrayList();
            string clsidFilter;

            Microsoft.Win32.RegistryKey groupKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\Classes");
            if (groupKey == null)
            {
                return null;
            }
            using (groupKey)
            {
                foreach (string subkeyName in groupKey.GetSubKeyNames())
                {
                    // Only keys whose names start with a dot are extensions. Other class keys are
                    // ignored.
                    if (subkeyName[0] == '.')
                    {
                        Microsoft.Win32.RegistryKey extKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\Classes\\" + subkeyName + "\\PersistentHandler");
                        if (extKey != null)
                        {
                            using (extKey)
                            {
                                // GetValue(null) reads the key's default value. A key without one
                                // yields null and is skipped.
                                clsidFilter = (string)extKey.GetValue(null);
                            }
                            if (clsidFilter != null)
                            {
                                string strFilterKey = "Software\\Classes\\CLSID\\" + clsidFilter + "\\PersistentAddinsRegistered\\{89BCB740-6119-101A-BCB7-00DD010655AF}";
                                string dllPath = "Software\\Classes\\CLSID\\" + strFilterKey + "\\InprocServer32";
                                if (dllPath != null && strFilterKey != null)
                                {
                                    // Names are lower-cased before the duplicate check, so ".PDF"
                                    // and ".pdf" add a single entry.
                                    if (dllPath.IndexOf("query.dll") < 0 && !arrExtensions.Contains(subkeyName.ToLower()))
                                        arrExtensions.Add(subkeyName.ToLower());
                                }
                            }
                        }
                    }
                }

            }
            return arrExtensions;
        }
        #endregion //methods
    }
}
