using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Windows.Forms;
using PrinoVex.ISearch;
using SelriVel.Tools.SearchUI;
using SysFramework.Widgets.SysMessagingPreviewList.TabControls;
using TORTEZA.SysMessagingItems;

namespace SysFrame.Tools.OutlookComponent
{
	/// <summary>
	/// The search panel in the navigation pane. The panel knows no engine: the window answers its
	/// events with the window's EMLSearch over the opened folders' index.
	/// </summary>
	public partial class OutlookStyleUIView
	{
		internal SearchUserControl m_objSearchUserControl;

		internal SplitContainer m_splitNavigation;

		/// <summary>
		/// The mails read, by unique mail ID, for the results the panel asks for.
		/// </summary>
		internal readonly ConcurrentDictionary<string, Mail> m_dictMails = new ConcurrentDictionary<string, Mail>();

		private int m_intKeywordCount;

		private void InitializeSearchPanel()
		{
			string l_strSearchFolder = Path.Combine(AppDataFolder, "Search");
			Directory.CreateDirectory(l_strSearchFolder);
			m_objSearchUserControl = new SearchUserControl(new SearchUserControlParams
			{
				AppStoragePath = l_strSearchFolder,
				DispalyOptions = new SearchUserControlDisplayOptions { btnOpenSearchSavedResult = true, btnSaveSearchResult = true, btnCloseSearchResult = true, btnAutoPreview = true, btnLookFor = true, btnAddKeywords = true, btnRemoveDuplicates = true }
			});
			m_objSearchUserControl.ShowPreDefinedSearch = true;
			m_objSearchUserControl.ShowAdvanceSearch = true;
			m_objSearchUserControl.MailTabs = m_previewTabControl.TabsVisibility;
			m_objSearchUserControl.AttachmentTabs = m_previewTabControl.TabsVisibility;
			m_objSearchUserControl.Image_NoPreviewAvailableFilePath = SysPreviewTabControl.Image_NoPreviewAvailableFilePath;
			m_objSearchUserControl.PreviewFolderPath = Path.Combine(l_strSearchFolder, "Preview");
			m_objSearchUserControl.OnSearchClick += new StartSearchEventHandler(m_objSearchUserControl_OnSearchClick);
			m_objSearchUserControl.OnResultRequest += new requestResultObjectEventHandler(m_objSearchUserControl_OnResultRequest);
			m_objSearchUserControl.OnStopSearchEngine += new StopSearchEngine(m_objEMLSearch.StopSearch);
			m_objSearchUserControl.OnGetFolderID += new GetFolderIDs(m_objSearchUserControl_OnGetFolderID);
			m_objSearchUserControl.KeywordCSVNameAndKeywordList += new KeywordCSVNameAndList(m_objSearchUserControl_KeywordCSVNameAndKeywordList);
			m_objSearchUserControl.Dock = DockStyle.Fill;
			m_splitNavigation = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal, FixedPanel = FixedPanel.Panel1 };
			m_splitMain.Panel1.Controls.Remove(m_treeFolders);
			m_splitNavigation.Panel1.Controls.Add(m_treeFolders);
			m_splitNavigation.Panel2.Controls.Add(m_objSearchUserControl);
			m_splitMain.Panel1.Controls.Add(m_splitNavigation);
			// The panel holds its results and their preview: the navigation pane takes half the
			// window, as it grows.
			m_splitMain.FixedPanel = FixedPanel.None;
			m_splitMain.SplitterDistance = m_splitMain.Width / 2;
			m_splitNavigation.SplitterDistance = 120;
		}

		/// <summary>
		/// The panel's query in the engine's terms, the one place where the two meet: folders become
		/// MACHINENAME (and, for regular expressions, RECIEVERSEARCHQUERY) entries, the item filters
		/// SEARCHQUERY entries, a keyword with no field is looked for in each text field that the
		/// window indexes, and the attachment keyword in the attachments' text. Null when the query
		/// is for an item type that EML files do not hold.
		/// </summary>
		internal SearchParams TranslateSearchParams(SearchParams p_objParams)
		{
			Dictionary<ISearch.SearchFilterItem, ISearch.Filter[]> l_dictFilters = p_objParams.DicFilterObj;
			ISearch.Filter[] l_arrItemTypes;
			if (l_dictFilters.TryGetValue(ISearch.SearchFilterItem.ITEM_TYPE, out l_arrItemTypes) && l_arrItemTypes.Any(f => f.Operand2 != MessagingItemType.MAIL.ToString()))
			{
				return null;
			}
			ISearch.Filter[] l_arrInclude;
			l_dictFilters.TryGetValue(ISearch.SearchFilterItem.ITEM_INCLUDE, out l_arrInclude);
			l_arrInclude = l_arrInclude ?? new ISearch.Filter[0];
			bool l_blnAttachments = l_arrInclude.Any(f => string.Equals(f.Operand1, MessagingItemType.ATTACHMENT.ToString(), StringComparison.OrdinalIgnoreCase));
			List<ISearch.Filter> l_lstQuery = new List<ISearch.Filter>();
			foreach (ISearch.Filter l_objFilter in l_arrInclude)
			{
				string[] l_arrFields = l_blnAttachments ? new string[] { PrinoVex.ISearch.EMLSearch.MessageClass.AttachmentContent }
					: string.IsNullOrEmpty(l_objFilter.Operand1) ? m_arrIndexedTextFields : new string[] { l_objFilter.Operand1 };
				for (int i = 0; i < l_arrFields.Length; i++)
				{
					l_lstQuery.Add(new ISearch.Filter { Operand1 = l_arrFields[i], Operand2 = l_objFilter.Operand2, Operand3 = l_objFilter.Operand3, Type = l_objFilter.Type,
						Conjuntion = i < l_arrFields.Length - 1 ? ISearch.Conjuntions.Or : l_objFilter.Conjuntion });
				}
			}
			ISearch.Filter[] l_arrFolders;
			l_dictFilters.TryGetValue(ISearch.SearchFilterItem.FOLDERNAME, out l_arrFolders);
			Func<ISearch.Filter[]> l_objFolders = () => (l_arrFolders ?? new ISearch.Filter[0]).Select(f => new ISearch.Filter { Operand2 = f.Operand2 }).ToArray();
			Dictionary<ISearch.SearchFilterItem, ISearch.Filter[]> l_dictEngine = new Dictionary<ISearch.SearchFilterItem, ISearch.Filter[]>
			{
				{ ISearch.SearchFilterItem.Metatag, l_blnAttachments ? new ISearch.Filter[] { new ISearch.Filter { Operand1 = "attachment" } } : new ISearch.Filter[0] },
				{ ISearch.SearchFilterItem.MACHINENAME, l_objFolders() },
				{ ISearch.SearchFilterItem.SEARCHQUERY, l_lstQuery.ToArray() }
			};
			ISearch.SearchMode l_objMode = ISearch.SearchMode.EXACTMATCH;
			if (p_objParams.objSearchMode != ISearch.SearchMode.General)
			{
				l_objMode = ISearch.SearchMode.REGULAREXPRESSION;
				l_dictEngine[ISearch.SearchFilterItem.SENDERSEARCHQUERY] = new ISearch.Filter[] { new ISearch.Filter { Operand2 = MessagingItemType.MAIL.ToString() } };
				l_dictEngine[ISearch.SearchFilterItem.RECIEVERSEARCHQUERY] = l_objFolders();
			}
			// Attachment documents carry their mail's fingerprint, so removing duplicates there
			// would leave one attachment a mail.
			return new SearchParams { IndexPath = m_strIndexRootFolder, DicFilterObj = l_dictEngine, objSearchMode = l_objMode, RemoveDuplicateResults = p_objParams.RemoveDuplicateResults && !l_blnAttachments };
		}

		private void m_objSearchUserControl_OnSearchClick(SearchParams p_Params, out ISearch.Result[] p_ResultArray)
		{
			p_ResultArray = new ISearch.Result[0];
			try
			{
				SearchParams l_objParams = TranslateSearchParams(p_Params);
				if (l_objParams != null)
				{
					p_ResultArray = m_objEMLSearch.Search(l_objParams) ?? p_ResultArray;
				}
			}
			catch (Exception ex)
			{
				m_objLogFile.LogError(CLASS_NAME, "m_objSearchUserControl_OnSearchClick", ex);
			}
		}

		/// <summary>
		/// A result's item ID back to its Mail or Attachment.
		/// </summary>
		private void m_objSearchUserControl_OnResultRequest(object p_ID, out object p_resultItem)
		{
			p_resultItem = null;
			try
			{
				if (p_ID is MailID)
				{
					Mail l_objMail;
					m_dictMails.TryGetValue(((MailID)p_ID).GetUniqueID(), out l_objMail);
					p_resultItem = l_objMail;
				}
				else if (p_ID is AttachmentID)
				{
					Attachment l_objAttachment;
					m_dictIndexedAttachments.TryGetValue(((AttachmentID)p_ID).GetUniqueID(), out l_objAttachment);
					p_resultItem = l_objAttachment;
				}
			}
			catch (Exception ex)
			{
				m_objLogFile.LogError(CLASS_NAME, "m_objSearchUserControl_OnResultRequest", ex);
			}
		}

		/// <summary>
		/// The IDs of the selected folder and its sub-folders; of every opened folder while none is
		/// selected. The panel asks from a thread of its own while the UI thread waits for the
		/// answer, so the tree is read here, not through Invoke.
		/// </summary>
		private void m_objSearchUserControl_OnGetFolderID(out List<object> p_lstFolderIds)
		{
			List<object> l_lstFolderIds = new List<object>();
			try
			{
				IEnumerable<TreeNode> l_lstNodes = m_treeFolders.SelectedNode != null ? new TreeNode[] { m_treeFolders.SelectedNode } : m_treeFolders.Nodes.Cast<TreeNode>();
				AddFolderIDs(l_lstNodes, l_lstFolderIds);
			}
			catch (Exception ex)
			{
				m_objLogFile.LogError(CLASS_NAME, "m_objSearchUserControl_OnGetFolderID", ex);
			}
			p_lstFolderIds = l_lstFolderIds;
		}

		private static void AddFolderIDs(IEnumerable<TreeNode> p_lstNodes, List<object> p_lstFolderIds)
		{
			foreach (TreeNode l_objNode in p_lstNodes)
			{
				p_lstFolderIds.Add(((Folder)l_objNode.Tag).m_objFolderID);
				AddFolderIDs(l_objNode.Nodes.Cast<TreeNode>(), p_lstFolderIds);
			}
		}

		/// <summary>
		/// Searches each keyword (typed, comma-separated, or the cells of the CSV file) in the
		/// selected folders' mails and attachments, and hands each keyword's results to the panel.
		/// </summary>
		private void m_objSearchUserControl_KeywordCSVNameAndKeywordList(string p_strCSVFileName, string p_strKeywordList)
		{
			try
			{
				string l_strKeywords = p_strKeywordList;
				if (!string.IsNullOrEmpty(p_strCSVFileName))
				{
					l_strKeywords += "," + File.ReadAllText(p_strCSVFileName);
				}
				string[] l_arrKeywords = (l_strKeywords ?? string.Empty).Split(new char[] { ',', ';', '\r', '\n' }).Select(k => k.Trim()).Where(k => k.Length > 0).Distinct().ToArray();
				List<object> l_lstFolderIds;
				m_objSearchUserControl_OnGetFolderID(out l_lstFolderIds);
				ISearch.Filter[] l_arrFolders = l_lstFolderIds.Select(f => new ISearch.Filter { Operand2 = ((FolderID)f).GetUniqueFolderID() }).ToArray();
				// The panel waits for its lists while it loads, and they are filled on this thread,
				// so the keywords are searched and loaded on another.
				new Thread(() => SearchKeywords(l_arrKeywords, l_arrFolders)) { IsBackground = true }.Start();
			}
			catch (Exception ex)
			{
				m_objLogFile.LogError(CLASS_NAME, "m_objSearchUserControl_KeywordCSVNameAndKeywordList", ex);
			}
		}

		private void SearchKeywords(string[] p_arrKeywords, ISearch.Filter[] p_arrFolders)
		{
			foreach (string l_strKeyword in p_arrKeywords)
			{
				try
				{
					ISearch.KeywordSearchResult l_objResult = new ISearch.KeywordSearchResult
					{
						MailResult = SearchKeyword(l_strKeyword, string.Empty, p_arrFolders),
						AttachmentResult = SearchKeyword(l_strKeyword, MessagingItemType.ATTACHMENT.ToString(), p_arrFolders)
					};
					string l_strPath = Path.Combine(AppDataFolder, "Search", "Keyword" + Interlocked.Increment(ref m_intKeywordCount) + ".bin");
					using (FileStream l_objStream = File.Create(l_strPath))
					{
						new BinaryFormatter().Serialize(l_objStream, l_objResult);
					}
					m_objSearchUserControl.LoadKeywordResults(l_strKeyword, l_strPath);
				}
				catch (Exception ex)
				{
					m_objLogFile.LogError(CLASS_NAME, "SearchKeywords " + l_strKeyword, ex);
				}
			}
		}

		/// <summary>
		/// One keyword as the panel's general search asks for it, through the same translation.
		/// </summary>
		private ISearch.Result[] SearchKeyword(string p_strKeyword, string p_strField, ISearch.Filter[] p_arrFolders)
		{
			ISearch.Result[] l_arrResults;
			m_objSearchUserControl_OnSearchClick(new SearchParams
			{
				DicFilterObj = new Dictionary<ISearch.SearchFilterItem, ISearch.Filter[]>
				{
					{ ISearch.SearchFilterItem.ITEM_INCLUDE, new ISearch.Filter[] { new ISearch.Filter { Operand1 = p_strField, Operand2 = p_strKeyword } } },
					{ ISearch.SearchFilterItem.FOLDERNAME, p_arrFolders }
				},
				objSearchMode = ISearch.SearchMode.General
			}, out l_arrResults);
			return l_arrResults;
		}
	}
}
