using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using SysFramework.Tools;
using SysFramework.Tools.SysPictureBox;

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
		internal string CLASS_NAME = "OutlookStyleUIView";

		internal static Logger.ExceptionLogger m_objLogFile = new Logger.ExceptionLogger("");

		private readonly string m_strFilePathToOpen;

		internal ToolStrip m_toolStrip;

		internal ToolStripButton m_btnOpenFiles;

		internal ToolStripButton m_btnOpenFolder;

		internal ToolStripButton m_btnExportAsPDF;

		internal ToolStripButton m_btnUpgradeToPro;

		internal SysPictureBox m_picWelcome;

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

		public OutlookStyleUIView()
		{
			try
			{
				InitializeComponent();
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
			m_strFilePathToOpen = filepath;
		}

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
			m_toolStrip.Items.AddRange(new ToolStripItem[] { m_btnOpenFiles, m_btnOpenFolder, m_btnExportAsPDF, m_btnUpgradeToPro });
			m_toolStrip.Dock = DockStyle.Top;

			m_picWelcome = new SysPictureBox();
			m_picWelcome.Dock = DockStyle.Fill;
			m_picWelcome.SizeMode = PictureBoxSizeMode.CenterImage;
			m_picWelcome.BackColor = SystemColors.AppWorkspace;

			Controls.Add(m_picWelcome);
			Controls.Add(m_toolStrip);
			ResumeLayout(false);
			PerformLayout();
		}

		protected override void OnLoad(EventArgs e)
		{
			try
			{
				m_btnExportAsPDF.Visible = ExportAsPDF;
				m_btnUpgradeToPro.Image = UpgradeToProImage;
				m_btnUpgradeToPro.Visible = !SysUtil.IsFullVersion();
			}
			catch (Exception ex)
			{
				m_objLogFile.LogError(CLASS_NAME, "OnLoad", ex);
			}
			base.OnLoad(e);
		}

		private void m_btnUpgradeToPro_Click(object sender, EventArgs e)
		{
			try
			{
				Process.Start(UpgradeToProLink);
			}
			catch (Exception ex)
			{
				m_objLogFile.LogError(CLASS_NAME, "m_btnUpgradeToPro_Click", ex);
			}
		}
	}
}
