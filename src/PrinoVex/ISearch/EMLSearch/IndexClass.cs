/*
 * Builds and maintains Lucene indexes of mail messages and their attachments. CreateIndex opens a
 * writer on a folder and stores it with its Directory in a static map keyed by FolderID.
 * IndexDocument, CommitIndex and CloseIndex look the writer up in that map under lockObj, so any
 * instance of the class can reach a writer that another instance opened. For each folder the
 * expected order is CreateIndex, then IndexDocument calls, then CommitIndex, then CloseIndex,
 * which removes the entry and disposes the writer and its directory. getIndexFolderPath picks the
 * subfolder that new documents go to. Once enough folders are full, mergeIndex folds them into a
 * folder under the merged-index folder and deletes the originals on a background thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.Standard;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.Search;
using Lucene.Net.Store;
using Lucene.Net.Util;
using log4net;
using System.Diagnostics;

namespace PrinoVex.ISearch.EMLSearch
{

    #region "------------------ IndexClass Start ------------------"
    /// <summary>
    /// The instance fields hold only the state of the latest CreateIndex call. Writers live on in
    /// the static map after the instance is gone, so each folder has to be closed through
    /// CloseIndex.
    /// </summary>
    class IndexClass : IDisposable
    {
        string m_ClassName = "IndexClass";
        string IndexFolderPath;
        /// <summary>
        /// Every CreateIndex call reassigns this field, and the catch blocks there dispose it, so
        /// it must still refer to the directory of the writer being cleaned up when they run.
        /// </summary>
        Lucene.Net.Store.Directory m_Directory;
        Analyzer m_Analyzer = null;
        DirectoryInfo indexDirInfo;
        /// <summary>
        /// Guards every read and change of DicIndexObject. Like the map it is static, so calls on
        /// different instances are serialised against each other; the writer calls themselves run
        /// outside it.
        /// </summary>
        static object lockObj = new object();
        static object finalizerLockObj = new object();
        /// <summary>
        /// Maps a FolderID to its open writer and directory. An entry exists from a successful
        /// CreateIndex until CloseIndex removes it. A lookup for a key that is not there yields no
        /// writer rather than an error.
        /// </summary>
        static Dictionary<string, IndexObject> DicIndexObject = new Dictionary<string, IndexObject>();
        /// <summary>
        /// Chooses which content field a document's text goes into and which indexed counter it
        /// raises. Only Attachment triggers text extraction and deletion of the source file.
        /// </summary>
        internal enum IndexFileType
        {
            Attachment = 0,
            Eml = 1
        };
        object m_ifilterReaderLock = new object();

        /// <summary>
        /// Opens or creates the index at the path and registers its writer under FolderID. Calling
        /// it twice with the same FolderID makes Add throw, which is logged and the second writer
        /// is closed again; calling it for an index that a writer holds open fails and is logged.
        /// </summary>
        internal void CreateIndex(String f_IndexFolderPath, string FolderID)
        {
            IndexWriter writer = null;
            IndexObject indexObj = null;
            try
            {
                IndexFolderPath = f_IndexFolderPath;
                m_Analyzer = new StandardAnalyzer(LuceneVersion.LUCENE_30);
                #region Code for create new index folder

                // A missing folder gets CREATE mode, which starts an empty index. An existing
                // folder gets APPEND, which opens the index already there; if the folder holds no
                // index, APPEND fails and the outer catch logs it.
                if (!System.IO.Directory.Exists(IndexFolderPath))
                {
                    indexDirInfo = new DirectoryInfo(IndexFolderPath);
                    m_Directory = FSDirectory.Open(indexDirInfo);
                    writer = new IndexWriter(m_Directory, new IndexWriterConfig(LuceneVersion.LUCENE_48, m_Analyzer) { OpenMode = OpenMode.CREATE, MergePolicy = new LogByteSizeMergePolicy() });
                }
                else
                {
                    try
                    {
                        indexDirInfo = new DirectoryInfo(IndexFolderPath);
                        m_Directory = FSDirectory.Open(indexDirInfo);
                        writer = new IndexWriter(m_Directory, new IndexWriterConfig(LuceneVersion.LUCENE_48, m_Analyzer) { OpenMode = OpenMode.APPEND, MergePolicy = new LogByteSizeMergePolicy() });
                    }
                    catch (LockObtainFailedException)
                    {
                        // The lock is held by a writer that is open: a lock left by a crashed run
                        // is not held and does not get here. It is not broken, as two writers on
                        // one index corrupt it.
                        m_Directory.Dispose();
                        throw;
                    }
                }


                //Setting Writer properties
                ((LogMergePolicy)writer.Config.MergePolicy).MergeFactor = 100;
                ((LogMergePolicy)writer.Config.MergePolicy).MaxMergeDocs = 100000;
                writer.Config.RAMBufferSizeMB = 10.0;
                lock (lockObj)
                {
                    indexObj = new IndexObject();
                    indexObj.m_Directory = m_Directory;
                    indexObj.m_Writer = writer;
                    DicIndexObject.Add(FolderID, indexObj);
                    // Ownership passes to the map only once Add has succeeded; clearing the local
                    // here keeps the catch below from disposing a writer that is now registered.
                    writer = null;
                }

                #endregion

            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(this.m_ClassName + " - > IndexDocument - > " + ex.StackTrace + ex.Message);
                // A writer left out of the map is closed, so its lock does not stay on the index.
                if (writer != null)
                {
                    writer.Dispose();
                    m_Directory.Dispose();
                }
            }
            finally
            {
                indexObj = null;
            }
        }

        /// <summary>
        /// Looks up the writer under lockObj, then builds and adds the document outside the lock,
        /// so slow text extraction does not block lookups for other folders. An unknown FolderID is
        /// logged and the document is dropped. Errors are logged and never thrown to the caller.
        /// </summary>
        internal void IndexDocument(string filePath, Hashtable Fields, object DocId, Hashtable datetimeHT, IndexFileType fileType, string emlHashCode, string Content, string IndexFolderID)
        {
            IndexWriter writer = null;
            IndexObject indexObj = null;
            try
            {
                lock (lockObj)
                {
                    // ContainsKey and the indexer run inside one lock, so CloseIndex cannot remove
                    // the entry between them.
                    if (DicIndexObject.ContainsKey(IndexFolderID))
                    {
                        indexObj = DicIndexObject[IndexFolderID];
                        writer = indexObj.m_Writer;
                    }
                }
                if (writer != null)
                {
                    AddDocumentToIndex(writer, filePath, Content, Fields, DocId, datetimeHT, fileType, emlHashCode);
                }
                else
                {
                    MessageClass.ObjLogger.Error(this.m_ClassName + " -> Writer Object is NULL");
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(this.m_ClassName + " -> IndexDocument ->" + ex.StackTrace + ex.Message);
            }
        }

        /// <summary>
        /// Commits buffered documents, then ForceMerge(1) rewrites the index into one segment and
        /// blocks until that is done, which costs time and temporary disk space on a large index.
        /// The merged result becomes durable at a later commit or at the Dispose in CloseIndex. It
        /// must run before CloseIndex for the same id, because the lookup finds nothing once the
        /// entry is removed. An unknown id does nothing and logs nothing.
        /// </summary>
        internal void CommitIndex(string IndexFolderID)
        {
            IndexWriter writer = null;
            IndexObject indexObj = null;
            try
            {
                lock (lockObj)
                {
                    if (DicIndexObject.ContainsKey(IndexFolderID))
                    {
                        indexObj = DicIndexObject[IndexFolderID];
                        writer = indexObj.m_Writer;
                    }
                }
                if (writer != null)
                {
                    writer.Commit();
                    writer.ForceMerge(1);
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(this.m_ClassName + " -> CommitIndex ->" + ex.StackTrace + ex.Message);
            }
            finally
            {
                indexObj = null;
                writer = null;
            }
        }

        /// <summary>
        /// Returns the running indexed counts and closes the folder's writer. The counts are
        /// process-wide static totals, not figures for this folder. The entry leaves the map inside
        /// the lock, so later lookups for the id find nothing. Disposing the writer waits for
        /// merges and commits pending changes before it releases the write lock. A second call for
        /// the same id only returns the counts.
        /// </summary>
        internal void CloseIndex(string IndexFolderID, out int MailsIndx, out int AttachmentsIndx)
        {
            IndexWriter writer = null;
            Lucene.Net.Store.Directory directory = null;
            IndexObject indexObj = null;
            // These are assigned before the try, so both out values are set on every path,
            // including a logged failure.
            MailsIndx = MessageClass.MailsIndexed;
            AttachmentsIndx = MessageClass.AttachmentsIndexed;
            try
            {
                lock (lockObj)
                {
                    if (DicIndexObject.ContainsKey(IndexFolderID))
                    {
                        indexObj = DicIndexObject[IndexFolderID];
                        writer = indexObj.m_Writer;
                        directory = indexObj.m_Directory;
                        DicIndexObject.Remove(IndexFolderID);
                    }
                }
                if (writer != null)
                {
                    writer.Dispose();
                    // The directory is closed only after its writer, because the writer still uses
                    // it while it is being disposed.
                    if (directory != null)
                    {
                        directory.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(this.m_ClassName + " -> CloseIndex ->" + ex.StackTrace + ex.Message);
            }
            finally
            {
                directory = null;
                writer = null;
                indexObj = null;
            }
        }

        /// <summary>
        /// Builds one Lucene document and adds it to the given writer. For attachments it first
        /// extracts text from the file at FilePath and then deletes that file; mails get no
        /// extraction here. Failures on single metadata fields are logged per entry, so one bad
        /// value does not drop the document. Any other failure is logged and the document is not
        /// added.
        /// </summary>
        private void AddDocumentToIndex(IndexWriter writer, string FilePath, string Content, Hashtable Fields, object DocId, Hashtable DateTimeHT, IndexFileType fileType, string emlHashCode)
        {
            Document doc = null;
            Content = "";
            try
            {
                if (fileType == IndexFileType.Attachment)
                {
                    //Call I-Filter to read attachment File
                    #region Reading File by IFilter or PDF Parser

                    PDFParser objPdfParser = null;
                    try
                    {
                        // Only the last extension counts, compared without regard to case through
                        // ToUpper. report.Pdf goes to the PDF parser, and archive.rar is skipped
                        // with Content left empty. Anything else, including a file with no
                        // extension, goes to DefaultParser.
                        string fileExt = Path.GetExtension(FilePath);
                        if (!string.IsNullOrEmpty(fileExt) && fileExt.ToUpper() == ".PDF")
                        {
                            objPdfParser = new PDFParser();
                            Content = objPdfParser.ExtractText(FilePath);
                            // A null result from ExtractText throws on Trim. The catch below then
                            // logs it and leaves Content empty, so the document is still indexed
                            // without text.
                            if (Content.Trim() == "")
                            {
                                MessageClass.ObjLogger.Error("--- IFilter ReadContent is Empty or no IFilter Found for FileName:: " + FilePath);
                            }
                        }
                        else if (!string.IsNullOrEmpty(fileExt) && fileExt.ToUpper() == ".RAR")
                        {
                            MessageClass.ObjLogger.Error("--- Rar file not indexed. Failed to index file:: " + FilePath);
                        }
                        else
                        {
                            {
                                DefaultParser objParser = new DefaultParser();
                                Content = objParser.Extract(FilePath);
                                objParser = null;

                                // Only an exactly empty result is logged here. Unlike the PDF
                                // branch, text made only of whitespace passes without a log entry.
                                if (Content == "")
                                {
                                    MessageClass.ObjLogger.Error("--- IFilter ReadContent is Empty or no IFilter Found for FileName:: " + FilePath);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // When extraction fails, the attachment is still indexed with empty text,
                        // so its metadata stays searchable.
                        Content = "";
                        MessageClass.ObjLogger.Error(System.Environment.NewLine + this.m_ClassName + " - > readContent - > FileName:: " + FilePath + System.Environment.NewLine + ex.StackTrace + ex.Message);
                    }
                    finally
                    {
                        objPdfParser = null;
                        // Mono's finalizer thread wakes one waiter when its round ends and leaves
                        // the others waiting, so the attachment workers wait one at a time.
                        lock (finalizerLockObj)
                        {
                            GC.Collect();
                            GC.WaitForPendingFinalizers();
                        }
                    }
                    #endregion
                    try
                    {
                        // Runs after extraction whatever the outcome, the RAR case included. A
                        // failed delete is ignored, so it never stops the document from being
                        // added.
                        if (File.Exists(FilePath))
                        {
                            File.Delete(FilePath);
                        }
                    }
                    catch
                    {
                    }
                }

                doc = new Document();

                // DocId is only stored, as serialised bytes, so it can be read back from hits but
                // cannot be searched on.
                if (DocId != null)
                {
                    doc.Add(new StoredField(MessageClass.DocID, ObjectToByteArray(DocId)));
                }
                // FilePath, and EMLHashCode below, are stored as single untokenised terms, so a
                // query has to match the whole value exactly.
                if (!string.IsNullOrEmpty(FilePath))
                {
                    doc.Add(new Lucene.Net.Documents.Field(MessageClass.FilePath, FilePath, Lucene.Net.Documents.Field.Store.YES, Lucene.Net.Documents.Field.Index.NOT_ANALYZED));
                }
                // Every document carries an EMLHashCode field, with an empty value when none is
                // given, so both mails and attachments have the field.
                if (!string.IsNullOrEmpty(emlHashCode))
                {
                    doc.Add(new Lucene.Net.Documents.Field(MessageClass.EMLHashCode, emlHashCode, Lucene.Net.Documents.Field.Store.YES, Lucene.Net.Documents.Field.Index.NOT_ANALYZED));
                }
                else
                {
                    // for EML files
                    doc.Add(new Lucene.Net.Documents.Field(MessageClass.EMLHashCode, "", Lucene.Net.Documents.Field.Store.YES, Lucene.Net.Documents.Field.Index.NOT_ANALYZED));
                }


                // Mail text and attachment text go into separate analysed fields, so a search can
                // target either one. The analyser splits the text into terms, and the stored copy
                // keeps the full text retrievable.
                if (fileType == IndexFileType.Eml)
                {
                    doc.Add(new Lucene.Net.Documents.Field(MessageClass.DocContent, Content, Lucene.Net.Documents.Field.Store.YES, Lucene.Net.Documents.Field.Index.ANALYZED));
                }
                else if (fileType == IndexFileType.Attachment)
                {
                    doc.Add(new Lucene.Net.Documents.Field(MessageClass.AttachmentContent, Content, Lucene.Net.Documents.Field.Store.YES, Lucene.Net.Documents.Field.Index.ANALYZED));
                }

                if (Fields != null && Fields.Count > 0)
                {
                    // Each entry becomes an analysed, stored field named by its key, with its
                    // value turned to text through ToString. Entries with a null key or value are
                    // skipped.
                    foreach (DictionaryEntry item in Fields)
                    {
                        try
                        {
                            if (item.Key != null && item.Value != null)
                            {
                                doc.Add(new Lucene.Net.Documents.Field(item.Key.ToString(), item.Value.ToString(), Lucene.Net.Documents.Field.Store.YES, Lucene.Net.Documents.Field.Index.ANALYZED));
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageClass.ObjLogger.Error(this.m_ClassName + " - > AddDocumentToIndex - > " + ex.StackTrace + ex.Message);
                        }
                    }
                }
                if (DateTimeHT != null && DateTimeHT.Count > 0)
                {
                    foreach (DictionaryEntry item in DateTimeHT)
                    {
                        try
                        {
                            if (item.Key != null && item.Value != null)
                            {
                                // Convert.ToDateTime reads string values in the current culture.
                                // The result is written at second resolution as yyyyMMddHHmmss,
                                // fourteen digits that sort in time order, so range queries on
                                // these untokenised fields compare correctly. A value that does
                                // not convert is logged, and only that field is left out.
                                doc.Add(new Lucene.Net.Documents.Field(item.Key.ToString(), DateTools.DateToString(Convert.ToDateTime(item.Value), DateResolution.SECOND), Lucene.Net.Documents.Field.Store.YES, Lucene.Net.Documents.Field.Index.NOT_ANALYZED));
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageClass.ObjLogger.Error(this.m_ClassName + " - > AddDocumentToIndex - > " + ex.StackTrace + ex.Message);
                        }
                    }
                }
                if (writer != null)
                {
                    writer.AddDocument(doc);
                    // The counters rise only after AddDocument returns, so a document that failed
                    // to add is not counted. Interlocked keeps the static totals right when
                    // several workers add documents at once.
                    if (fileType == IndexFileType.Eml)
                    {
                        System.Threading.Interlocked.Increment(ref MessageClass.MailsIndexed);
                    }
                    else if (fileType == IndexFileType.Attachment)
                    {
                        System.Threading.Interlocked.Increment(ref MessageClass.AttachmentsIndexed);
                    }
                }
                else
                {
                    MessageClass.ObjLogger.Error(this.m_ClassName + " - > AddDocumentToIndex - >  -> ** Writer Object is NULL **");
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(this.m_ClassName + " - > AddDocumentToIndex - > " + ex.StackTrace + ex.Message);
            }
            finally
            {
                writer = null;
                doc = null;
                Fields = null;
                DateTimeHT = null;
                Content = null;
            }
        }

        /// <summary>
        /// Serialises the object with BinaryFormatter into a byte array. The object's type must be
        /// serialisable, or Serialize throws; AddDocumentToIndex catches that and drops the whole
        /// document. A null argument gives null, though the caller already skips null ids.
        /// </summary>
        private byte[] ObjectToByteArray(Object obj)
        {
            if (obj == null)
            {
                return null;
            }
            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream ms = new MemoryStream();
            bf.Serialize(ms, obj);
            return ms.ToArray();
        }

        /// <summary>
        /// Folds the indexes in toBeMergedIndexPath into one index under the merged-index folder of
        /// rootIndexFolderPath. The target is the first existing merged subfolder below the size
        /// limit, or else a newly named one. Each source is added on its own. Only sources added
        /// without error are deleted afterwards, on a separate thread once the target writer is
        /// closed.
        /// </summary>
        private void mergeIndex(List<string> toBeMergedIndexPath, string rootIndexFolderPath)
        {
            DirectoryInfo indexDir;
            FSDirectory fsDir;
            DirectoryInfo di;
            string toIndex = "";
            Analyzer analyzer;
            IndexWriter writer;
            long fileLenDirStrut;
            long size;
            bool indFound = false;
            string mergNeStrutFldr;
            List<string> delList = new List<string>();

            try
            {
                analyzer = new StandardAnalyzer(LuceneVersion.LUCENE_30);
                mergNeStrutFldr = Path.Combine(rootIndexFolderPath, MessageClass.MergedIndexFolderName);
                if (!System.IO.Directory.Exists(mergNeStrutFldr))
                {
                    System.IO.Directory.CreateDirectory(mergNeStrutFldr);
                }
                DirectoryInfo mergedDirInfo = new DirectoryInfo(mergNeStrutFldr);

                try
                {
                    // The limit is in megabytes. A missing setting makes ToString throw and a
                    // value that is not a number makes Convert.ToInt32 throw; either way
                    // MessageClass.MergeIndexFolderLen is used.
                    fileLenDirStrut = Convert.ToInt32(ConfigurationManager.AppSettings["MAXMERGEINDEXFILELEN"].ToString());
                }
                catch
                {
                    fileLenDirStrut = MessageClass.MergeIndexFolderLen;
                }

                string dirPath = "";
                foreach (DirectoryInfo d in mergedDirInfo.GetDirectories())
                {
                    dirPath = "";
                    dirPath = d.FullName;
                    size = GetDirectorySize(dirPath);
                    // Integer division turns bytes into whole megabytes. A folder of 5,767,168
                    // bytes (5.5 MB) counts as 5, so it is still chosen under a limit of 6.
                    size = size / 1024 / 1024;
                    if (size < fileLenDirStrut)
                    {
                        toIndex = dirPath;
                        indFound = true;
                        break;
                    }
                }

                {
                    long index;
                    if (!indFound)
                    {
                        index = 1;
                        string fold;
                        // Looks for the first unused name of the form IndexFolderName(n), counting
                        // n from 1. If (1) and (2) exist and (3) does not, the new target is (3).
                        while (true)
                        {
                            fold = null;
                            fold = string.Concat(MessageClass.IndexFolderName, "(", index, ")");
                            toIndex = Path.Combine(mergedDirInfo.ToString(), fold);
                            if (!System.IO.Directory.Exists(toIndex))
                            {
                                break;
                            }
                            index++;
                        }
                    }
                    if (!System.IO.Directory.Exists(toIndex))
                    {
                        indexDir = new DirectoryInfo(toIndex);
                        fsDir = FSDirectory.Open(indexDir);
                        writer = new IndexWriter(fsDir, new IndexWriterConfig(LuceneVersion.LUCENE_48, analyzer) { OpenMode = OpenMode.CREATE });
                    }
                    else
                    {
                        try
                        {
                            indexDir = new DirectoryInfo(toIndex);
                            fsDir = FSDirectory.Open(indexDir);
                            writer = new IndexWriter(fsDir, new IndexWriterConfig(LuceneVersion.LUCENE_48, analyzer) { OpenMode = OpenMode.APPEND });
                        }
                        catch (LockObtainFailedException)
                        {
                            //unlock forcefully
                            indexDir = new DirectoryInfo(toIndex);
                            fsDir = FSDirectory.Open(indexDir);
                            IndexWriter.Unlock(fsDir);
                            writer = new IndexWriter(fsDir, new IndexWriterConfig(LuceneVersion.LUCENE_48, analyzer) { OpenMode = OpenMode.APPEND });
                        }
                    }

                    writer.Config.RAMBufferSizeMB = 50.0;


                    Lucene.Net.Store.Directory[] dir = null;
                    {
                        // Each source is added in its own AddIndexes call with its own try, so an
                        // index that cannot be read or locked is logged and left in place while
                        // the rest are merged. AddIndexes takes each source's write lock, so a
                        // source still held by an open writer fails this way and is kept.
                        for (int i = 0; i < toBeMergedIndexPath.Count; i++)
                        {
                            try
                            {
                                dir = new Lucene.Net.Store.Directory[1];
                                di = new DirectoryInfo(toBeMergedIndexPath[i]);
                                dir[0] = FSDirectory.Open(di);
                                writer.AddIndexes(dir);
                                dir[0].Dispose();
                                dir = null;
                                delList.Add(toBeMergedIndexPath[i]);
                            }
                            catch (Exception ex)
                            {
                                if (dir != null && dir[0] != null)
                                {
                                    dir[0].Dispose();
                                }
                                dir = null;
                                MessageClass.ObjLogger.Error(m_ClassName + " - > mergeIndex:: " + ex.StackTrace + ex.Message);
                            }
                        }
                        // The target is closed before the deletion thread starts, which commits
                        // the added segments. The sources are therefore removed only after their
                        // contents are in the merged index.
                        writer.Dispose();
                        fsDir.Dispose();
                        writer = null;
                        fsDir = null;

                        //launch thread for delete folder
                        {
                            // Deletion runs on its own thread and nothing waits for it, so this
                            // method, and getIndexFolderPath after it, may return while the old
                            // folders still exist.
                            Thread deleteThread = new Thread(new ParameterizedThreadStart(deleteOldIndexes));
                            deleteThread.Name = "MergeDel";
                            deleteThread.Start(delList);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + " - > mergeIndex:: " + ex.StackTrace + ex.Message);
            }
        }

        /// <summary>
        /// Deletes each folder together with its contents. Errors are logged per folder, so one
        /// locked folder does not stop the rest. An argument that is not a List&lt;string&gt; fails
        /// the cast and is logged once.
        /// </summary>
        private void deleteOldIndexes(object oldPaths)
        {
            try
            {
                List<string> lstOldPath = (List<string>)oldPaths;
                for (int i = 0; i < lstOldPath.Count; i++)
                {
                    try
                    {
                        System.IO.Directory.Delete(lstOldPath[i], true);
                    }
                    catch (Exception ex)
                    {
                        MessageClass.ObjLogger.Error(m_ClassName + " - > deleteOldIndexes:: " + ex.StackTrace + ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + " - > deleteOldIndexes:: " + ex.StackTrace + ex.Message);
            }
        }

        /// <summary>
        /// Returns the folder under rootIndexFolderPath that new documents should go to. This is
        /// the first subfolder, in GetDirectories order, below the size limit, skipping any whose
        /// path contains the merged-index folder name. If IndexMergeCnt full folders turn up before
        /// one with room, those folders are merged and a fresh folder name is chosen instead.
        /// </summary>
        private string getIndexFolderPath(string rootIndexFolderPath)
        {
            string toIndex = "";
            string fold;
            long fileLenDirStrut;
            int fullFolderCount = 0;
            List<string> mergeNeedStructure = new List<string>();
            DirectoryInfo di;
            long index;
            long size;

            try
            {
                try
                {
                    // The limit in megabytes comes from MAXINDEXFILELEN.
                    // MessageClass.IndexFolderLen is used when the setting is missing or is not a
                    // number.
                    fileLenDirStrut = Convert.ToInt32(ConfigurationManager.AppSettings["MAXINDEXFILELEN"].ToString());
                }
                catch
                {
                    fileLenDirStrut = MessageClass.IndexFolderLen;
                }

                di = new DirectoryInfo(rootIndexFolderPath);

                foreach (DirectoryInfo d in di.GetDirectories())
                {
                    toIndex = "";
                    toIndex = d.FullName;
                    if (!toIndex.Contains(MessageClass.MergedIndexFolderName))
                    {
                        size = GetDirectorySize(toIndex);
                        size = size / 1024 / 1024;

                        // With a limit of 100, a folder of 99.9 MB truncates to 99 and is
                        // returned, while one of exactly 100 MB counts as full.
                        if (size < fileLenDirStrut)
                        {
                            return toIndex;
                        }
                        else
                        {
                            fullFolderCount++;
                            mergeNeedStructure.Add(toIndex);
                            // A merge happens only when the count of full folders reaches
                            // IndexMergeCnt exactly. The loop then stops without checking the
                            // remaining folders, and a fresh folder is named below.
                            if (fullFolderCount == MessageClass.IndexMergeCnt)
                            {
                                mergeIndex(mergeNeedStructure, rootIndexFolderPath);
                                break;
                            }
                        }
                    }
                }

                index = 1;
                // Probes IndexFolderName(1), (2) and so on, and picks the first that does not
                // exist; the folder is not created here. Merged folders whose background deletion
                // has not finished still count as existing and are skipped.
                while (true)
                {
                    fold = null;
                    fold = string.Concat(MessageClass.IndexFolderName, "(", index, ")");
                    toIndex = Path.Combine(rootIndexFolderPath, fold);
                    if (!System.IO.Directory.Exists(toIndex))
                    {
                        break;
                    }
                    index++;
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + " - > getIndexFolderPath:: " + ex.StackTrace + ex.Message);
            }
            return toIndex;
        }

        /// <summary>
        /// Sums the byte length of every file under DirPath, subfolders included. A missing folder
        /// makes GetFiles throw, and so does a file deleted between listing and reading its Length;
        /// the callers rely on their own catch.
        /// </summary>
        private static long GetDirectorySize(string DirPath)
        {
            string[] files = System.IO.Directory.GetFiles(DirPath, "*.*", SearchOption.AllDirectories);
            long totalSize = 0;
            foreach (string name in files) //go through all files and sum up the sizes
            {
                FileInfo info = new FileInfo(name);
                totalSize += info.Length;
            }
            return totalSize;
        }

        /// <summary>
        /// Parses text in the exact invariant-culture form MM/dd/yyyy hh:mm:ss:tt, with a 12-hour
        /// hour and a colon before the AM/PM marker. It returns the value at minute resolution as
        /// yyyyMMddHHmm. Text in any other form is logged and yields an empty string.
        /// </summary>
        private string parseDateToString(string p_dateString)
        {
            string dtString = string.Empty;
            try
            {
                DateTime dt = DateTime.ParseExact(p_dateString, "MM/dd/yyyy hh:mm:ss:tt", CultureInfo.InvariantCulture);
                dtString = DateTools.DateToString(dt, DateResolution.MINUTE);
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(this.m_ClassName + " - >parseDateToString - > " + ex.StackTrace + ex.Message);
            }
            return dtString;
        }

        #region ------------------------ IDisposable Members --------------------------------

        // Implement IDisposable.
        // Do not make this method virtual.
        // A derived class should not be able to override this method.
        public void Dispose()
        {
            Dispose(true);
            // This object will be cleaned up by the Dispose method.
            // Therefore, you should call GC.SupressFinalize to
            // take this object off the finalization queue
            // and prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        // Dispose(bool disposing) executes in two distinct scenarios.
        // If disposing equals true, the method has been called directly
        // or indirectly by a user's code. Managed and unmanaged resources
        // can be disposed.
        // If disposing equals false, the method has been called by the
        // runtime from inside the finalizer and you should not reference
        // other objects. Only unmanaged resources can be disposed.
        bool disposed = false;
        /// <summary>
        /// Only records that disposal happened; no writer or directory is released, because those
        /// belong to the static map. A second call changes nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!this.disposed)
            {
                // Note disposing has been done.
                disposed = true;
            }
        }
        #endregion ------------------------ IDisposable Members --------------------------------

    }
    #endregion
}
