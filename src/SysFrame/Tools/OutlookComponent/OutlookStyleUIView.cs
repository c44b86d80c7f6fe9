/*
 * Lets the user open mail files or whole folders into a tree and read them in a list with a
 * preview. OpenFiles and OpenFolder build folder nodes through CreateFolderNode, which reads every
 * file at once with ReadMails and caches the rows in m_dictFolderItems under the folder's unique
 * ID, while each mail also goes into m_dictMails. ShowFolder selects a node, AfterSelect copies
 * that folder's cached rows into the list, and selecting a row previews its Mail. The subclass
 * sets the public flags after construction, so OnLoad applies them, builds the optional search
 * panel and opens the file passed to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SysFramework.Tools;
using SysFramework.Tools.SysPictureBox;
using SysFramework.Widgets.SysMessagingPreviewList.TabControls;
using TORTEZA.SysMessagingItems;

namespace SysFrame.Tools.OutlookComponent
{
	/// <summary>
	/// The reader that the Outlook-style component loads.
	/// </summary>
	public enum ControlToLoadInOutlookComponent
	{
		MSG = 0,
		EML = 1
	}

	/// <summary>
	/// The main window: a tool strip, the navigation pane (opened folders), the mail list and the
	/// preview. The subclass sets the flags after the constructor, so everything that depends on
	/// them is applied on Load.
	/// </summary>
	public partial class OutlookStyleUIView : Form
	{
		/// <summary>
		/// Passed as the class name to every LogError call in this class.
		/// </summary>
		internal string CLASS_NAME = "OutlookStyleUIView";

		/// <summary>
		/// Static, so every window writes through one logger.
		/// </summary>
		internal static Logger.ExceptionLogger m_objLogFile = new Logger.ExceptionLogger("");

		/// <summary>
		/// Null when the parameterless constructor is used, in which case OnLoad opens nothing.
		/// </summary>
		private readonly string m_strFilePathToOpen;

		internal ToolStrip m_toolStrip;

		internal ToolStripButton m_btnOpenFiles;

		internal ToolStripButton m_btnOpenFolder;

		internal ToolStripButton m_btnExportAsPDF;

		internal ToolStripButton m_btnUpgradeToPro;

		internal SysPictureBox m_picWelcome;

		internal SplitContainer m_splitMain;

		internal TreeView m_treeFolders;

		internal SplitContainer m_splitContent;

		internal ListView m_lvMails;

		internal SysMailPreviewTabControl m_previewTabControl;

		/// <summary>
		/// The node that "Open File(s)" adds its files to; made on first use.
		/// </summary>
		private TreeNode m_nodeOpenedFiles;

		/// <summary>
		/// Pre-incremented in CreateFolderNode, so the first folder is numbered "1". It is never
		/// decreased, so each new node gets a number not used before.
		/// </summary>
		private int m_intFolderCount;

		/// <summary>
		/// The rows of each opened folder, by unique folder ID. A row's Tag is its Mail, or the
		/// file's path when the file holds no mail.
		/// </summary>
		internal readonly Dictionary<string, ListViewItem[]> m_dictFolderItems = new Dictionary<string, ListViewItem[]>();

		/// <summary>
		/// The program's data folder: the no-preview image, the preview files and the index.
		/// </summary>
		internal static string AppDataFolder
		{
			get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "EmlReadeerTest"); }
		}

		#region Flags set by the subclass

		public bool NormalMailView { get; set; }

		public bool HTMLView { get; set; }

		public bool RTFView { get; set; }

		public bool HexView { get; set; }

		public bool MIMEView { get; set; }

		public bool MessageHeaderView { get; set; }

		public bool MailPropertiesView { get; set; }

		public bool AttachmentView { get; set; }

		public bool AttachmentPropertiesView { get; set; }

		public ControlToLoadInOutlookComponent ControlToLoadInOutlookComponent { get; set; }

		public bool ExportAsPDF { get; set; }

		/// <summary>
		/// The most mails one export takes in the free edition.
		/// </summary>
		public int ExportCount { get; set; }

		public bool IsScanModeRequired { get; set; }

		public bool IsSTMTRequired { get; set; }

		/// <summary>
		/// Shown in the preview where an item has nothing to show.
		/// </summary>
		public Image NoPreviewAvailablePath { get; set; }

		/// <summary>
		/// The kind of file that open and scan look for ("EML" gives *.eml).
		/// </summary>
		public string ScanTypeFilter { get; set; }

		public bool ShowExNavigationSearchPanel { get; set; }

		/// <summary>
		/// The welcome image shown while nothing is open.
		/// </summary>
		public Image StepImagePath
		{
			get { return m_picWelcome.Image; }
			set { m_picWelcome.Image = value; }
		}

		public Image UpgradeToProImage { get; set; }

		public string UpgradeToProLink { get; set; }

		#endregion

		/// <summary>
		/// Any exception from building the controls or from InitializeIndex is logged and
		/// swallowed, so the window can exist only partly built.
		/// </summary>
		public OutlookStyleUIView()
		{
			try
			{
				InitializeComponent();
				InitializeIndex();
			}
			catch (Exception ex)
			{
				m_objLogFile.LogError(CLASS_NAME, "OutlookStyleUIView", ex);
			}
		}

		/// <summary>
		/// The path is only remembered here; it is opened on Load, once the flags are set.
		/// </summary>
		public OutlookStyleUIView(string filepath) : this()
		{
			// this() has already built the controls; the file is only read in OnLoad.
			m_strFilePathToOpen = filepath;
		}

		/// <summary>
		/// Docking runs from the last control added to the first. The tool strip docks at the top,
		/// the split fills the rest, and the welcome picture, added first and so frontmost, fills
		/// the same area and hides the panes until ShowFolder hides it.
		/// </summary>
		private void InitializeComponent()
		{
			SuspendLayout();
			m_toolStrip = new ToolStrip();
			m_btnOpenFiles = new ToolStripButton("Open File(s)...");
			m_btnOpenFolder = new ToolStripButton("Open Folder...");
			m_btnExportAsPDF = new ToolStripButton("Export as PDF...");
			m_btnUpgradeToPro = new ToolStripButton();
			m_btnUpgradeToPro.Alignment = ToolStripItemAlignment.Right;
			m_btnUpgradeToPro.DisplayStyle = ToolStripItemDisplayStyle.Image;
			m_btnUpgradeToPro.ImageScaling = ToolStripItemImageScaling.None;
			m_btnUpgradeToPro.ToolTipText = "Upgrade to Pro";
			m_btnUpgradeToPro.Click += new EventHandler(m_btnUpgradeToPro_Click);
			m_btnOpenFiles.Click += new EventHandler(m_btnOpenFiles_Click);
			m_btnOpenFolder.Click += new EventHandler(m_btnOpenFolder_Click);
			m_btnExportAsPDF.Click += new EventHandler(m_btnExportAsPDF_Click);
			m_toolStrip.Items.AddRange(new ToolStripItem[] { m_btnOpenFiles, m_btnOpenFolder, m_btnExportAsPDF, m_btnUpgradeToPro });
			m_toolStrip.Dock = DockStyle.Top;

			m_picWelcome = new SysPictureBox();
			m_picWelcome.Dock = DockStyle.Fill;
			m_picWelcome.SizeMode = PictureBoxSizeMode.CenterImage;
			m_picWelcome.BackColor = SystemColors.AppWorkspace;

			m_treeFolders = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
			m_treeFolders.AfterSelect += new TreeViewEventHandler(m_treeFolders_AfterSelect);
			m_lvMails = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false };
			m_lvMails.Columns.Add("From", 160);
			m_lvMails.Columns.Add("Subject", 220);
			m_lvMails.Columns.Add("Date", 130);
			m_lvMails.Columns.Add("Size", 70, HorizontalAlignment.Right);
			m_lvMails.ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler(m_lvMails_ItemSelectionChanged);
			m_previewTabControl = new SysMailPreviewTabControl(AppDataFolder, Path.Combine(AppDataFolder, "Preview")) { Dock = DockStyle.Fill };
			m_splitContent = new SplitContainer { Dock = DockStyle.Fill };
			m_splitContent.Panel1.Controls.Add(m_lvMails);
			m_splitContent.Panel2.Controls.Add(m_previewTabControl);
			m_splitMain = new SplitContainer { Dock = DockStyle.Fill, FixedPanel = FixedPanel.Panel1 };
			m_splitMain.Panel1.Controls.Add(m_treeFolders);
			m_splitMain.Panel2.Controls.Add(m_splitContent);

			// The welcome image lies over the panes until something is opened.
			Controls.Add(m_picWelcome);
			Controls.Add(m_splitMain);
			Controls.Add(m_toolStrip);
			ResumeLayout(false);
			PerformLayout();
		}

		/// <summary>
		/// The order matters here. TabsVisibility and the no-preview image path must be set before
		/// InitializeSearchPanel, because the panel copies both. InitializeSearchPanel also
		/// replaces the 170 splitter distance with half the width.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			try
			{
				m_btnExportAsPDF.Visible = ExportAsPDF;
				m_btnUpgradeToPro.Image = UpgradeToProImage;
				// IsFullVersion returns false on any licensing failure, so the button then stays
				// visible.
				m_btnUpgradeToPro.Visible = !SysUtil.IsFullVersion();
				m_splitMain.SplitterDistance = 170;
				m_previewTabControl.TabsVisibility = new SysPreviewTabControl.TabsVisibilityDetails
				{
					NormalMailView = NormalMailView,
					HTMLView = HTMLView,
					RTFView = RTFView,
					HexView = HexView,
					MIMEView = MIMEView,
					MessageHeaderView = MessageHeaderView,
					MailPropertiesView = MailPropertiesView,
					AttachmentView = AttachmentView,
					AttachmentPropertiesView = AttachmentPropertiesView
				};
				// The image path is static, so the file is written only once per process; later
				// windows reuse it.
				if (NoPreviewAvailablePath != null && string.IsNullOrEmpty(SysPreviewTabControl.Image_NoPreviewAvailableFilePath))
				{
					Directory.CreateDirectory(AppDataFolder);
					SysPreviewTabControl.Image_NoPreviewAvailableFilePath = Path.Combine(AppDataFolder, "NoPreviewAvailable.png");
					NoPreviewAvailablePath.Save(SysPreviewTabControl.Image_NoPreviewAvailableFilePath);
				}
				if (ShowExNavigationSearchPanel)
				{
					InitializeSearchPanel();
				}
				if (!string.IsNullOrEmpty(m_strFilePathToOpen))
				{
					OpenFiles(new string[] { m_strFilePathToOpen });
					// OpenFiles appends to the "Opened files" node and selects it, so the last row
					// is the file just opened. Selecting that row raises ItemSelectionChanged,
					// which shows the preview.
					if (m_lvMails.Items.Count > 0)
					{
						m_lvMails.Items[m_lvMails.Items.Count - 1].Selected = true;
					}
				}
			}
			catch (Exception ex)
			{
				m_objLogFile.LogError(CLASS_NAME, "OnLoad", ex);
			}
			// Called after the setup, so Load handlers see the flags already applied; exceptions
			// above never stop it.
			base.OnLoad(e);
		}

		private void m_btnUpgradeToPro_Click(object sender, EventArgs e)
		{
			try
			{
				// A null or empty link throws, and the exception is logged.
				Process.Start(UpgradeToProLink);
			}
			catch (Exception ex)
			{
				m_objLogFile.LogError(CLASS_NAME, "m_btnUpgradeToPro_Click", ex);
			}
		}

		private void m_btnOpenFiles_Click(object sender, EventArgs e)
		{
			try
			{
				// With ScanTypeFilter "EML" the filter is "EML files (*.eml)|*.eml". A null
				// ScanTypeFilter throws inside ScanPattern and ends in the catch.
				using (OpenFileDialog l_objDialog = new OpenFileDialog { Multiselect = true, Filter = ScanTypeFilter + " files (" + ScanPattern + ")|" + ScanPattern })
				{
					if (l_objDialog.ShowDialog(this) == DialogResult.OK)
					{
						OpenFiles(l_objDialog.FileNames);
					}
				}
			}
			catch (Exception ex)
			{
				m_objLogFile.LogError(CLASS_NAME, "m_btnOpenFiles_Click", ex);
			}
		}

		private void m_btnOpenFolder_Click(object sender, EventArgs e)
		{
			try
			{
				using (FolderBrowserDialog l_objDialog = new FolderBrowserDialog())
				{
					if (l_objDialog.ShowDialog(this) == DialogResult.OK)
					{
						OpenFolder(l_objDialog.SelectedPath);
					}
				}
			}
			catch (Exception ex)
			{
				m_objLogFile.LogError(CLASS_NAME, "m_btnOpenFolder_Click", ex);
			}
		}

		/// <summary>
		/// "EML" gives "*.eml".
		/// </summary>
		private string ScanPattern
		{
			get { return "*." + ScanTypeFilter.ToLowerInvariant(); }
		}

		/// <summary>
		/// Adds the files to the "Opened files" folder and shows it.
		/// </summary>
		internal void OpenFiles(string[] p_arrFilePaths)
		{
			try
			{
				// Created once and kept, so later calls add to the same node.
				if (m_nodeOpenedFiles == null)
				{
					m_nodeOpenedFiles = CreateFolderNode("Opened files", string.Empty, new string[0]);
					m_treeFolders.Nodes.Add(m_nodeOpenedFiles);
				}
				Folder l_objFolder = (Folder)m_nodeOpenedFiles.Tag;
				string l_strFolderID = l_objFolder.m_objFolderID.GetUniqueFolderID();
				// The new files' mail numbers start after the existing rows. With 3 rows already
				// there, two new files get "3" and "4" rather than reusing "0" and "1", so earlier
				// entries in m_dictMails are not overwritten.
				int l_intStart = m_dictFolderItems[l_strFolderID].Length;
				// New rows are appended to the cached array, not put in its place.
				m_dictFolderItems[l_strFolderID] = m_dictFolderItems[l_strFolderID].Concat(ReadMails(l_objFolder, p_arrFilePaths, l_intStart)).ToArray();
				ShowFolder(m_nodeOpenedFiles);
			}
			catch (Exception ex)
			{
				m_objLogFile.LogError(CLASS_NAME, "OpenFiles", ex);
			}
		}

		/// <summary>
		/// Adds the folder and its sub-folders to the tree, with their mails, and shows it.
		/// </summary>
		internal void OpenFolder(string p_strFolderPath)
		{
			try
			{
				// The whole subtree and all of its files are read before the node joins the tree.
				TreeNode l_objNode = AddFolderNode(p_strFolderPath);
				m_treeFolders.Nodes.Add(l_objNode);
				ShowFolder(l_objNode);
			}
			catch (Exception ex)
			{
				m_objLogFile.LogError(CLASS_NAME, "OpenFolder", ex);
			}
		}

		private TreeNode AddFolderNode(string p_strFolderPath)
		{
			// GetFiles looks only at this level, and the recursion below covers the sub-folders.
			// The paths are sorted, so rows and mail numbers follow path order.
			string[] l_arrFiles = Directory.GetFiles(p_strFolderPath, ScanPattern).OrderBy(f => f).ToArray();
			// TrimEnd lets a path with a trailing separator still yield its last folder name,
			// because GetFileName of such a path is empty.
			TreeNode l_objNode = CreateFolderNode(Path.GetFileName(p_strFolderPath.TrimEnd(Path.DirectorySeparatorChar)), p_strFolderPath, l_arrFiles);
			foreach (string l_strSubFolder in Directory.GetDirectories(p_strFolderPath).OrderBy(d => d))
			{
				l_objNode.Nodes.Add(AddFolderNode(l_strSubFolder));
			}
			return l_objNode;
		}

		private TreeNode CreateFolderNode(string p_strName, string p_strFolderPath, string[] p_arrFilePaths)
		{
			FolderID l_objFolderID = new FolderID("EML", "0", (++m_intFolderCount).ToString());
			l_objFolderID.m_FolderType = (int)FolderType.Mail;
			Folder l_objFolder = new Folder(l_objFolderID, "EML", string.Empty, p_strName);
			l_objFolder.m_folderPath = p_strFolderPath;
			l_objFolder.m_FolderType = FolderType.Mail;
			// Every node gets its cache entry here, even an empty one, so OpenFiles and
			// AfterSelect can index m_dictFolderItems without checking for the key.
			m_dictFolderItems[l_objFolderID.GetUniqueFolderID()] = ReadMails(l_objFolder, p_arrFilePaths, 0);
			return new TreeNode(p_strName) { Tag = l_objFolder };
		}

		/// <summary>
		/// One row per file; a file that holds no mail keeps its path and shows no preview. The mails
		/// are queued for indexing.
		/// </summary>
		private ListViewItem[] ReadMails(Folder p_objFolder, string[] p_arrFilePaths, int p_intFirstNumber)
		{
			List<ListViewItem> l_lstItems = new List<ListViewItem>();
			foreach (string l_strFilePath in p_arrFilePaths)
			{
				// Rows for failed files count too, so a mail's number equals its row's position in
				// the folder.
				MailID l_objMailID = new MailID(p_objFolder.m_objFolderID, (p_intFirstNumber + l_lstItems.Count).ToString());
				try
				{
					Mail l_objMail = new Mail(l_strFilePath, l_objMailID);
					m_dictMails[l_objMailID.GetUniqueID()] = l_objMail;
					// Falls back to the address when the sender has no display name.
					string l_strFrom = string.IsNullOrEmpty(l_objMail.SenderName) ? l_objMail.SenderEmailAddress : l_objMail.SenderName;
					l_lstItems.Add(new ListViewItem(new string[] { l_strFrom, l_objMail.Subject, l_objMail.Date.ToString("g"), (l_objMail.Size / 1024 + 1) + " KB" }) { Tag = l_objMail });
				}
				catch (Exception ex)
				{
					m_objLogFile.LogError(CLASS_NAME, "ReadMails " + l_strFilePath, ex);
					// The row's Tag is the path, not a Mail, so "as Mail" in the selection handler
					// gives null and no preview appears.
					l_lstItems.Add(new ListViewItem(new string[] { string.Empty, Path.GetFileName(l_strFilePath), string.Empty, string.Empty }) { Tag = l_strFilePath });
				}
			}
			IndexMails(p_objFolder, l_lstItems);
			return l_lstItems.ToArray();
		}

		private void ShowFolder(TreeNode p_objNode)
		{
			m_picWelcome.Visible = false;
			// Selecting the node that is already selected raises no AfterSelect, so the handler is
			// called directly to refresh the list after rows were appended.
			if (m_treeFolders.SelectedNode == p_objNode)
			{
				m_treeFolders_AfterSelect(m_treeFolders, new TreeViewEventArgs(p_objNode));
			}
			else
			{
				m_treeFolders.SelectedNode = p_objNode;
			}
		}

		private void m_treeFolders_AfterSelect(object sender, TreeViewEventArgs e)
		{
			try
			{
				// Every node comes from CreateFolderNode, so its Tag is a Folder.
				Folder l_objFolder = (Folder)e.Node.Tag;
				m_lvMails.BeginUpdate();
				m_lvMails.Items.Clear();
				// The cached ListViewItem objects themselves are reused, which works because Clear
				// has first removed them from the list.
				m_lvMails.Items.AddRange(m_dictFolderItems[l_objFolder.m_objFolderID.GetUniqueFolderID()]);
				// Clears any selection carried over, and the next line empties the preview to
				// match.
				m_lvMails.SelectedItems.Clear();
				m_lvMails.EndUpdate();
				m_previewTabControl.SetObjectToView(null);
			}
			catch (Exception ex)
			{
				m_objLogFile.LogError(CLASS_NAME, "m_treeFolders_AfterSelect", ex);
			}
		}

		/// <summary>
		/// The mail selected last is previewed; nothing selected shows no preview.
		/// </summary>
		private void m_lvMails_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
		{
			try
			{
				// Selecting a new row also raises deselection events for the others, and those
				// clear the preview only when no row is left selected.
				if (e.IsSelected)
				{
					m_previewTabControl.SetObjectToView(e.Item.Tag as Mail);
				}
				else if (m_lvMails.SelectedItems.Count == 0)
				{
					m_previewTabControl.SetObjectToView(null);
				}
			}
			catch (Exception ex)
			{
				m_objLogFile.LogError(CLASS_NAME, "m_lvMails_ItemSelectionChanged", ex);
			}
		}
	}
}
