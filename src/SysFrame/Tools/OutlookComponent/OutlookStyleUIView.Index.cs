using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using PrinoVex.ISearch;
using TORTEZA.SysMessagingItems;

namespace SysFrame.Tools.OutlookComponent
{
	/// <summary>
	/// Indexing of the opened folders with the search engine, one folder after another off the UI
	/// thread. Layout: each window has an index path of its own, m_strIndexRootFolder
	/// (AppDataFolder\Index\a new GUID, deleted when the window closes); under it each opened
	/// folder gets a folder named by its unique folder ID ("EML_0_n_0") that holds the engine's
	/// Mail and Attachment indexes. A search of some opened folders passes IndexPath =
	/// m_strIndexRootFolder and one MACHINENAME filter per folder, whose Operand2 is the folder's
	/// unique ID.
	/// </summary>
	public partial class OutlookStyleUIView
	{
		internal PrinoVex.ISearch.EMLSearch.EMLSearch m_objEMLSearch;

		internal readonly string m_strIndexRootFolder = Path.Combine(AppDataFolder, "Index", Guid.NewGuid().ToString("N"));

		/// <summary>
		/// The attachments of the indexed mails, by unique attachment ID.
		/// </summary>
		internal readonly ConcurrentDictionary<string, Attachment> m_dictIndexedAttachments = new ConcurrentDictionary<string, Attachment>();

		/// <summary>
		/// The last index job queued; each job starts when the one before it has ended.
		/// </summary>
		private Task m_taskIndex = Task.FromResult(0);

		/// <summary>
		/// The index jobs queued and not yet complete, by unique folder ID.
		/// </summary>
		private readonly Dictionary<string, int> m_dictIndexJobs = new Dictionary<string, int>();

		private void InitializeIndex()
		{
			m_objEMLSearch = new PrinoVex.ISearch.EMLSearch.EMLSearch();
			m_objEMLSearch.EventGetIndexAttachmentData += new ISearch.GetIndexAttachmentData(m_objEMLSearch_EventGetIndexAttachmentData);
			m_objEMLSearch.EventIndexComplete += new ISearch.IndexComplete(m_objEMLSearch_EventIndexComplete);
			// Lucene.Net's .NET Framework build copies byte arrays with Buffer.MemoryCopy, which
			// Mono 6.8 gets wrong where the two ranges overlap, so the index it writes is corrupt
			// (its terms dictionary cannot be read); it is made to copy them with Array.Copy.
			Assembly l_objLucene = typeof(Lucene.Net.Util.BytesRef).Assembly;
			l_objLucene.GetType("Lucene.Net.Support.Arrays+ArrayCopier`1").MakeGenericType(typeof(byte)).GetField("Default").SetValue(null,
				Activator.CreateInstance(l_objLucene.GetType("Lucene.Net.Support.Arrays+SystemArrayCopyArrayCopier`1").MakeGenericType(typeof(byte))));
		}

		/// <summary>
		/// True once every mail queued for the folder is in its index.
		/// </summary>
		internal bool IsFolderIndexed(string p_strFolderID)
		{
			int l_intJobs;
			lock (m_dictIndexJobs)
			{
				return m_dictIndexJobs.TryGetValue(p_strFolderID, out l_intJobs) && l_intJobs == 0;
			}
		}

		private void IndexMails(Folder p_objFolder, IEnumerable<ListViewItem> p_lstItems)
		{
			Mail[] l_arrMails = p_lstItems.Select(i => i.Tag).OfType<Mail>().ToArray();
			string l_strFolderID = p_objFolder.m_objFolderID.GetUniqueFolderID();
			if (l_arrMails.Length > 0)
			{
				int l_intJobs;
				lock (m_dictIndexJobs)
				{
					m_dictIndexJobs.TryGetValue(l_strFolderID, out l_intJobs);
					m_dictIndexJobs[l_strFolderID] = l_intJobs + 1;
				}
				m_taskIndex = m_taskIndex.ContinueWith(t => IndexFolder(l_strFolderID, p_objFolder.m_folderPath, l_arrMails));
			}
		}

		/// <summary>
		/// The text fields that IndexFolder writes, where a keyword with no field is looked for.
		/// </summary>
		internal static readonly string[] m_arrIndexedTextFields = { "Subject", "SenderName", "SenderEmailAddress", "To", "CC", "Body" };

		/// <summary>
		/// Indexes each mail's text fields, its date and its attachments into the folder's index.
		/// The engine keys its open indexes by the ID given in one table for the whole process, so
		/// the window gives the folder's index path, which no other window has.
		/// </summary>
		private void IndexFolder(string p_strFolderID, string p_strFolderPath, Mail[] p_arrMails)
		{
			try
			{
				WorkerCounter l_objWorkerCounter;
				string l_strIndexPath = Path.Combine(m_strIndexRootFolder, p_strFolderID);
				m_objEMLSearch.CreateIndex(l_strIndexPath, p_strFolderID, p_strFolderPath, out l_objWorkerCounter, l_strIndexPath);
				foreach (Mail l_objMail in p_arrMails)
				{
					Hashtable l_htFields = new Hashtable();
					l_htFields["ItemType"] = MessagingItemType.MAIL.ToString();
					l_htFields["m_strFolderID"] = p_strFolderID;
					l_htFields["Subject"] = l_objMail.Subject;
					l_htFields["SenderName"] = l_objMail.SenderName;
					l_htFields["SenderEmailAddress"] = l_objMail.SenderEmailAddress;
					l_htFields["To"] = l_objMail.To;
					l_htFields["CC"] = l_objMail.CC;
					l_htFields["Body"] = l_objMail.Body;
					Hashtable l_htDateFields = new Hashtable();
					l_htDateFields["Date"] = l_objMail.Date;
					foreach (Attachment l_objAttachment in l_objMail.Attachments)
					{
						m_dictIndexedAttachments[l_objAttachment.Attachment_ID.GetUniqueID()] = l_objAttachment;
					}
					// An attachment without an extension has none (null), so the engine indexes it
					// without looking for a filter.
					ISearch.AttachField[] l_arrAttachFields = l_objMail.Attachments.Select(a => new ISearch.AttachField
					{
						AttachName = a.FileName,
						AttachExt = string.IsNullOrEmpty(Path.GetExtension(a.FileName)) ? null : Path.GetExtension(a.FileName),
						AttachID = a.Attachment_ID
					}).ToArray();
					m_objEMLSearch.Index(l_objMail.m_strEMLFilePath, l_htFields, l_htDateFields, l_objMail.Mail_ID, l_arrAttachFields, l_objWorkerCounter, l_strIndexPath);
				}
				m_objEMLSearch.CloseIndex(l_objWorkerCounter, l_strIndexPath, p_strFolderPath);
			}
			catch (Exception ex)
			{
				m_objLogFile.LogError(CLASS_NAME, "IndexFolder", ex);
			}
		}

		/// <summary>
		/// Hands the engine a copy of the attachment, as the engine clears the bytes of what it
		/// gets; null for an attachment not known.
		/// </summary>
		private object m_objEMLSearch_EventGetIndexAttachmentData(object p_objAttachmentTag)
		{
			Attachment l_objAttachment = null;
			try
			{
				m_dictIndexedAttachments.TryGetValue(((AttachmentID)p_objAttachmentTag).GetUniqueID(), out l_objAttachment);
			}
			catch (Exception ex)
			{
				m_objLogFile.LogError(CLASS_NAME, "m_objEMLSearch_EventGetIndexAttachmentData", ex);
			}
			return l_objAttachment?.Clone();
		}

		/// <summary>
		/// The ID is the folder's index path, named by its unique folder ID.
		/// </summary>
		private void m_objEMLSearch_EventIndexComplete(string p_strID, string p_strFilePath)
		{
			lock (m_dictIndexJobs)
			{
				m_dictIndexJobs[Path.GetFileName(p_strID)]--;
			}
		}

		/// <summary>
		/// The window's index is deleted once its last index job has ended.
		/// </summary>
		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			m_taskIndex.ContinueWith(t => DeleteIndex());
			base.OnFormClosed(e);
		}

		private void DeleteIndex()
		{
			try
			{
				if (Directory.Exists(m_strIndexRootFolder))
				{
					Directory.Delete(m_strIndexRootFolder, true);
				}
			}
			catch (Exception ex)
			{
				m_objLogFile.LogError(CLASS_NAME, "DeleteIndex", ex);
			}
		}
	}
}
