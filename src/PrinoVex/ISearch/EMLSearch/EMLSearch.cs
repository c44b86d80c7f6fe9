/*
 * Wraps an EML indexer (IndexEML) and searcher (SearchEML) behind the ISearch base class, logging
 * every exception instead of throwing it. The constructor sets up log4net and copies field names
 * from IndexAttribute.xml, found next to the assembly, into static MessageClass fields.
 * CreateIndex must run before Index and CloseIndex, because it creates the IndexEML instance they
 * use and wires its events to the base class's Raise methods. Search makes a new SearchEML for
 * each call after clearing the static stop flag, which StopSearch sets.
 */
using log4net.Config;
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Xml;
namespace PrinoVex.ISearch.EMLSearch
{
    public class EMLSearch : ISearch
    {
		private string m_ClassName = "EMLSearch";

		private IndexEML ObjIndexEML;

		/// <summary>
		/// Static, so it is shared by every instance: Search clears it before each search and
		/// StopSearch sets it.
		/// </summary>
		internal static bool m_StopSearch;

		public EMLSearch()
		{
			try
			{
			    // Logging is configured before the attribute file is read. An exception in either
			    // step is logged and leaves the object constructed.
			    XmlConfigurator.Configure();
			    ReadAttribute();
			    m_StopSearch = false;
			}
			catch (Exception ex)
			{
				MessageClass.ObjLogger.Error(string.Concat(m_ClassName, "EMLSearch", ex.Message, ex.StackTrace));
			}
		}

		public override void CreateIndex(string f_IndexPath, string f_ID, string f_FilePath, out WorkerCounter f_objWorkerCount,string FolderID)
		{
			// The out value is assigned before the try, so it stays null if anything below throws.
			f_objWorkerCount = null;
			try
			{
				IndexPath = f_IndexPath;
				ObjIndexEML = new IndexEML();
				ObjIndexEML.eventPauseIndex -= ObjIndexEML_eventPauseIndex;
				ObjIndexEML.eventResumeIndex -= ObjIndexEML_eventResumeIndex;
				ObjIndexEML.eventIndexComplete -= ObjIndexEML_eventIndexComplete;
				ObjIndexEML.EventGetIndexAttachmentData -= ObjIndexEML_EventGetIndexAttachmentData;
				ObjIndexEML.eventReadytToIndex -= ObjIndexEML_eventRaiseReadyToIndex;
				// Each IndexEML event is passed on to the matching base Raise method. Callers
				// subscribe to this class, and the IndexEML object stays internal.
				ObjIndexEML.EventGetIndexAttachmentData += ObjIndexEML_EventGetIndexAttachmentData;
				ObjIndexEML.eventPauseIndex += ObjIndexEML_eventPauseIndex;
				ObjIndexEML.eventResumeIndex += ObjIndexEML_eventResumeIndex;
				ObjIndexEML.eventIndexComplete += ObjIndexEML_eventIndexComplete;
				ObjIndexEML.eventReadytToIndex += ObjIndexEML_eventRaiseReadyToIndex;
				// IndexEML fills in the worker counter that callers later pass back to Index and
				// CloseIndex.
				ObjIndexEML.CreateIndex(f_IndexPath, f_ID, f_FilePath, out f_objWorkerCount,FolderID);
			}
			catch (Exception ex)
			{
				MessageClass.ObjLogger.Error(m_ClassName + "CreateIndex" + ex.Message + ex.StackTrace);
			}
		}

		/// <summary>
		/// Passes the attachment tag through and returns whatever the base class's handler yields.
		/// </summary>
		private object ObjIndexEML_EventGetIndexAttachmentData(object SelectedAttachmentTag)
		{
			return RaiseEventGetIndexAttachmentData(SelectedAttachmentTag);
		}

		private void ObjIndexEML_eventIndexComplete(string f_ID, string f_FilePath)
		{
			RaiseIndexCompleteEvent(f_ID, f_FilePath);
		}

		private void ObjIndexEML_eventResumeIndex()
		{
			RaiseResumeIndexEvent();
		}

		private void ObjIndexEML_eventRaiseReadyToIndex()
		{
			RaiseReadyToIndex();
		}

		private void ObjIndexEML_eventPauseIndex()
		{
			RaisePauseIndexEvent();
		}

		public override void CloseIndex(WorkerCounter f_objWorkerCount,string FolderID,string filePath)
		{
		    try
		    {
		        // If CreateIndex never ran, ObjIndexEML is null here; the resulting exception is
		        // caught and logged.
		        ObjIndexEML.CloseIndex(f_objWorkerCount, FolderID, filePath);
		    }
			catch (Exception ex)
			{
				MessageClass.ObjLogger.Error(m_ClassName + "CloseIndex" + ex.Message + ex.StackTrace);
			}
		    finally
		    {
		        f_objWorkerCount = null;
		    }
		}

		public override void Index(string FilePath, Hashtable Fields, Hashtable DateFields,object ID,ISearch.AttachField[] AttachmentObj, WorkerCounter f_objWorkerCount,string FolderID)
		{
			try
			{
				// Index does nothing but log unless CreateIndex has created the indexer.
				if (ObjIndexEML == null)
				{
					MessageClass.ObjLogger.Error(m_ClassName + " -> Create Index fails");
					return;
				}
				// IndexPath is the value stored by the last CreateIndex call.
				if (!string.IsNullOrEmpty(IndexPath))
				{
					try
					{
					    // IndexEML takes ID before DateFields, the reverse of this method's own
					    // parameter order.
					    ObjIndexEML.Index(FilePath, Fields, ID, DateFields, AttachmentObj, f_objWorkerCount, FolderID);
					    AttachmentObj = null;
					    Fields = null;
					}
					catch (Exception exceptionObj)
					{
						MessageClass.ObjLogger.Error(m_ClassName + " -> IndexEml ->" + exceptionObj.StackTrace + exceptionObj.Message);
					}
				}
				else
				{
					MessageClass.ObjLogger.Error(m_ClassName + "Index Folder Path is Empty");
				}
			}
			catch (Exception ex)
			{
				MessageClass.ObjLogger.Error(m_ClassName + "Index" + ex.Message + ex.StackTrace);
			}
			finally
			{
				f_objWorkerCount = null;
				Fields = null;
			    DateFields = null;
			}
		}

		public override Result[] Search(SearchParams p_SearchParams)
		{
			Result[] results = null;
			try
			{
				if (!string.IsNullOrEmpty(p_SearchParams.IndexPath))
				{
					m_StopSearch = false;
					// Returns null, not an empty array, when the index path is empty or the search
					// throws.
					results = new SearchEML().Search(p_SearchParams);
				}
				else
				{
					MessageClass.ObjLogger.Error(m_ClassName + "Index Folder Path is Empty");
				}
			}
			catch (Exception ex)
			{
				MessageClass.ObjLogger.Error(ex.StackTrace);
				MessageClass.ObjLogger.Error(ex.Message);
			}
			return results;
		}

		public override void StopSearch()
		{
			m_StopSearch = true;
		}

		/// <summary>
		/// A missing file leaves the MessageClass values untouched. If a node is absent,
		/// SelectSingleNode returns null and reading InnerText throws; the exception is logged, and
		/// the fields assigned before it keep their new values.
		/// </summary>
		private void ReadAttribute()
		{
			try
			{
				string assemblyFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
				string attributeFilePath = Path.Combine(assemblyFolder, "IndexAttribute.xml");
				if (File.Exists(attributeFilePath))
				{
					XmlTextReader xmlTextReader = new XmlTextReader(attributeFilePath);
					xmlTextReader.WhitespaceHandling = WhitespaceHandling.None;
					// With no resolver, external references in the file such as DTDs are not
					// fetched.
					xmlTextReader.XmlResolver = null;
					XmlDocument xmlDocument = new XmlDocument();
					// The reader is closed even when the file is not well-formed XML.
					try
					{
						xmlDocument.Load(xmlTextReader);
					}
					finally
					{
						xmlTextReader.Close();
					}
					// Each XPath is rooted at the Attributes element, for example
					// Attributes/Common/DocID.
					MessageClass.DocID = xmlDocument.SelectSingleNode("Attributes/Common/DocID").InnerText;
					MessageClass.DocIndex = xmlDocument.SelectSingleNode("Attributes/Common/DocIndex").InnerText;
					MessageClass.FilePath = xmlDocument.SelectSingleNode("Attributes/Common/FilePath").InnerText;
					MessageClass.EMLHashCode = xmlDocument.SelectSingleNode("Attributes/Common/EMLHashCode").InnerText;
					MessageClass.DocContent = xmlDocument.SelectSingleNode("Attributes/EML/Content").InnerText;
					MessageClass.AttachmentContent = xmlDocument.SelectSingleNode("Attributes/Attachment/Content").InnerText;
					MessageClass.AttachmentExt = xmlDocument.SelectSingleNode("Attributes/Attachment/Extention").InnerText;
					MessageClass.FileMetaData = xmlDocument.SelectSingleNode("Attributes/Attachment/FileMetaData").InnerText;
					MessageClass.LocalDate = xmlDocument.SelectSingleNode("Attributes/EML/Date").InnerText;
					xmlTextReader.Close();
				}
			}
			catch (Exception ex)
			{
				MessageClass.ObjLogger.Error(m_ClassName + " -> ReadAttribute ->" + ex.StackTrace + ex.Message);
			}
		}
	}
}
