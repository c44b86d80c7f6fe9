/*
 * Shows a mail, an attachment or an item resolved from an ID as a set of tab pages, or the
 * no-preview image when nothing can be shown. InitializeComponent builds every view and its tab
 * page once. Each SetObjectToView call resolves the item, then ShowItem fills the views and swaps
 * in only the pages whose TabsVisibility flags are set. A Mail fills every mail view, and its HTML
 * body goes to a file in the preview folder that the browser opens. A lone attachment fills the
 * hex view and, for text content, the body view. m_objMail and m_objAttachment hold the item
 * shown, and the Attachments list's selection handler reads m_objAttachment later.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SelriVel.UI.MailPreview;
using SysFramework.Tools.SysButton;
using SysFramework.Tools.SysPictureBox;
using TORTEZA.SysMessagingItems;

namespace SysFramework.Widgets.SysMessagingPreviewList.TabControls
{
    /// <summary>
    /// Base of the preview controls: one tab page per view of an item, each shown when its flag in
    /// TabsVisibility is set, and the no-preview image where nothing can be shown.
    /// </summary>
    public class SysPreviewTabControl : UserControl
    {
        #region Nested types

        /// <summary>
        /// Which views the control shows.
        /// </summary>
        public struct TabsVisibilityDetails
        {
            /// <summary>
            /// For a mail, the first eight flags each choose one page. For a lone attachment,
            /// NormalMailView and HexView choose its text and hex pages. AttachmentPropertiesView
            /// applies to both.
            /// </summary>
            public bool NormalMailView;
            public bool HTMLView;
            public bool RTFView;
            public bool HexView;
            public bool MIMEView;
            public bool MessageHeaderView;
            public bool MailPropertiesView;
            public bool AttachmentView;
            public bool AttachmentPropertiesView;
            public bool ContactView;
            public bool ContactPropertyView;
            public bool CommentsView;
            public bool EmailHopView;
        }

        /// <summary>
        /// SetObjectToView calls this with any non-null item that is not a Mail, Attachment or
        /// ContactItem, and the returned object replaces that item.
        /// </summary>
        public delegate object RequestItem(object p_itemID);

        /// <summary>
        /// Called only when the mail's HTML body is not empty; the string it returns is what gets
        /// written to the HTML file.
        /// </summary>
        public delegate string GetHighlightedHtmlBody(string p_strHtmlBody);

        /// <summary>
        /// Raised in SetObjectToView's finally block, so it follows every OnShowProcessing, even
        /// when the preview failed.
        /// </summary>
        public delegate void HideProcessing(string p_itemType);

        /// <summary>
        /// Raised first in SetObjectToView with the type name of the item as passed in, or "" for
        /// null.
        /// </summary>
        public delegate void ShowProcessing(string p_itemType);

        /// <summary>
        /// The searched words to highlight, by field name; "" holds those of every field.
        /// </summary>
        public delegate Dictionary<string, HighlightTokens[]> GetHighlightTokens();

        #endregion

        /// <summary>
        /// Prefix of every error this control logs.
        /// </summary>
        protected const string CLASS_NAME = "SysPreviewTabControl";

        /// <summary>
        /// Read by ShowNoPreview only while the picture box has no image, so the image is loaded at
        /// most once.
        /// </summary>
        public static string Image_NoPreviewAvailableFilePath;

        public static string AppDestinationPath;

        public static string PreviewFolderPath;

        public event RequestItem OnRequestItem;

        public event GetHighlightedHtmlBody OnGetHighlightedHtmlBody;

        public event HideProcessing OnHideProcessing;

        public event ShowProcessing OnShowProcessing;

        /// <summary>
        /// HighlightBody uses the "Body" entry when there is one and falls back to the "" entry.
        /// </summary>
        public event GetHighlightTokens OnGetHighlightTokens;

        private static readonly log4net.ILog m_objLogFile = log4net.LogManager.GetLogger(typeof(SysPreviewTabControl));

        /// <summary>
        /// ShowItem reads this on each call, so a new value takes effect at the next
        /// SetObjectToView.
        /// </summary>
        private TabsVisibilityDetails m_TabsVisibility;

        /// <summary>
        /// Fixed at construction; a null or empty folder becomes the system temp path. It is
        /// created on demand before each HTML file is written.
        /// </summary>
        private readonly string m_strPreviewFolder;

        internal TabControl m_tabControl;

        internal SysPictureBox m_picNoPreview;

        /// <summary>
        /// The header text is in the top panel and the body in the bottom; SplitterOrientation
        /// reads and sets this container's orientation.
        /// </summary>
        internal SplitContainer m_splitNormalView;

        internal TextBox m_txtNormalHeader;

        /// <summary>
        /// Shared by the mail body and a text attachment's text; HighlightBody marks the searched
        /// words in it.
        /// </summary>
        internal RichTextBox m_rtbNormalBody;

        internal WebBrowser m_webBrowserHtml;

        /// <summary>
        /// The file that the HTML view shows: the (highlighted) HTML body, written to the preview
        /// folder.
        /// </summary>
        internal string m_strHtmlFilePath;

        internal RichTextBox m_rtbRtf;

        internal TextBox m_txtHex;

        internal TextBox m_txtMime;

        internal TextBox m_txtHeader;

        internal ListView m_lvMailProperties;

        /// <summary>
        /// Each item's Tag holds its Attachment, which the selection handler and the save button
        /// cast back.
        /// </summary>
        internal ListView m_lvAttachments;

        internal SysButton m_btnSaveAttachment;

        internal ListView m_lvAttachmentProperties;

        /// <summary>
        /// Each page is created once with its view inside; ShowItem only clears and re-adds them,
        /// so the views keep their contents between previews.
        /// </summary>
        internal TabPage m_tabNormal, m_tabHtml, m_tabRtf, m_tabHex, m_tabMime, m_tabHeader, m_tabMailProperties, m_tabAttachments, m_tabAttachmentProperties;

        /// <summary>
        /// The mail whose views are shown, and the attachment whose properties are shown.
        /// </summary>
        protected Mail m_objMail;

        /// <summary>
        /// Set only when the item shown is an Attachment. If its embedded message is a Mail,
        /// m_objMail holds that mail.
        /// </summary>
        protected Attachment m_objAttachment;

        /// <summary>
        /// True only while SetObjectToView runs; the finally block resets it even when an exception
        /// is thrown.
        /// </summary>
        public bool IsBusy { get; private set; }

        public TabsVisibilityDetails TabsVisibility
        {
            get { return m_TabsVisibility; }
            set { m_TabsVisibility = value; }
        }

        public Orientation SplitterOrientation
        {
            get { return m_splitNormalView.Orientation; }
            set { m_splitNormalView.Orientation = value; }
        }

        /// <summary>
        /// With no paths given, HTML previews are written to the system temp folder.
        /// </summary>
        public SysPreviewTabControl() : this(null, null)
        {
        }

        public SysPreviewTabControl(string p_strAppStoragePath, string p_strPreviewFolder)
        {
            m_strPreviewFolder = string.IsNullOrEmpty(p_strPreviewFolder) ? Path.GetTempPath() : p_strPreviewFolder;
            InitializeComponent();
        }

        /// <summary>
        /// No pages are added to m_tabControl here; ShowItem adds the chosen ones on each preview.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            m_tabControl = new TabControl { Dock = DockStyle.Fill };
            m_picNoPreview = new SysPictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.CenterImage, Visible = false };

            m_txtNormalHeader = CreateTextBox();
            m_rtbNormalBody = new RichTextBox { Dock = DockStyle.Fill, ReadOnly = true };
            m_splitNormalView = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            m_splitNormalView.Panel1.Controls.Add(m_txtNormalHeader);
            m_splitNormalView.Panel2.Controls.Add(m_rtbNormalBody);
            m_webBrowserHtml = new WebBrowser { Dock = DockStyle.Fill };
            m_rtbRtf = new RichTextBox { Dock = DockStyle.Fill, ReadOnly = true };
            m_txtHex = CreateTextBox();
            m_txtMime = CreateTextBox();
            m_txtHeader = CreateTextBox();
            m_lvMailProperties = CreateListView("Property", "Value");
            m_lvAttachments = CreateListView("File name", "Size", "Type");
            m_btnSaveAttachment = new SysButton { Text = "Save attachment...", Dock = DockStyle.Bottom };
            m_btnSaveAttachment.Click += new EventHandler(m_btnSaveAttachment_Click);
            m_lvAttachments.ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler(m_lvAttachments_ItemSelectionChanged);
            m_lvAttachmentProperties = CreateListView("Property", "Value");

            m_tabNormal = CreateTabPage("Mail", m_splitNormalView);
            m_tabHtml = CreateTabPage("HTML", m_webBrowserHtml);
            m_tabRtf = CreateTabPage("RTF", m_rtbRtf);
            m_tabHex = CreateTabPage("Hex", m_txtHex);
            m_tabMime = CreateTabPage("MIME", m_txtMime);
            m_tabHeader = CreateTabPage("Message Header", m_txtHeader);
            m_tabMailProperties = CreateTabPage("Mail Properties", m_lvMailProperties);
            m_tabAttachments = CreateTabPage("Attachments", m_lvAttachments);
            m_tabAttachments.Controls.Add(m_btnSaveAttachment);
            m_tabAttachmentProperties = CreateTabPage("Attachment Properties", m_lvAttachmentProperties);

            Controls.Add(m_tabControl);
            Controls.Add(m_picNoPreview);
            ResumeLayout(false);
        }

        private static TextBox CreateTextBox()
        {
            return new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Font = new Font(FontFamily.GenericMonospace, 9f) };
        }

        private static ListView CreateListView(params string[] p_arrColumns)
        {
            // MultiSelect is off, so SelectedItems[0] is the only selection the save button has to
            // handle.
            ListView objListView = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, MultiSelect = false, HideSelection = false };
            foreach (string strColumn in p_arrColumns)
            {
                objListView.Columns.Add(strColumn, 160);
            }
            return objListView;
        }

        private static TabPage CreateTabPage(string p_strText, Control p_objView)
        {
            TabPage objTabPage = new TabPage(p_strText);
            objTabPage.Controls.Add(p_objView);
            return objTabPage;
        }

        /// <summary>
        /// Captions are English only; the language is accepted for the callers that pass it.
        /// </summary>
        public void OnLanguageChanged(string p_strLanguage)
        {
        }

        /// <summary>
        /// Shows a Mail, an Attachment, or the item that OnRequestItem returns for an ID; anything
        /// else, or null, shows the no-preview image.
        /// </summary>
        public void SetObjectToView(object p_objItem)
        {
            // The name is taken before OnRequestItem runs, so the processing events get the type
            // that was passed in, such as an ID type, not the resolved item's type.
            string l_strItemType = p_objItem == null ? string.Empty : p_objItem.GetType().Name;
            IsBusy = true;
            try
            {
                if (OnShowProcessing != null)
                {
                    OnShowProcessing(l_strItemType);
                }
                // A ContactItem is neither resolved nor a Mail or Attachment, so it reaches
                // ShowItem with both fields null and gets the no-preview image.
                if (p_objItem != null && !(p_objItem is Mail) && !(p_objItem is Attachment) && !(p_objItem is ContactItem) && OnRequestItem != null)
                {
                    p_objItem = OnRequestItem(p_objItem);
                }
                // Both fields are overwritten on every call, so nothing from the previous item
                // survives into this preview.
                m_objAttachment = p_objItem as Attachment;
                m_objMail = p_objItem as Mail;
                if (m_objAttachment != null)
                {
                    // An attachment holding an embedded Mail is shown with that mail's views plus
                    // its own properties. Any other embedded value gives null here, and the
                    // attachment is shown by its bytes.
                    m_objMail = m_objAttachment.EmbeddedMessage as Mail;
                }
                ShowItem();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " -> SetObjectToView -> " + ex);
                // A failure while resolving or filling hides the tabs rather than leaving a
                // half-filled preview.
                ShowNoPreview();
            }
            finally
            {
                IsBusy = false;
                if (OnHideProcessing != null)
                {
                    OnHideProcessing(l_strItemType);
                }
            }
        }

        private void ShowItem()
        {
            // The order of the AddIf calls below sets the order of the tabs.
            List<TabPage> l_lstTabs = new List<TabPage>();
            if (m_objMail != null)
            {
                FillMailViews();
                AddIf(l_lstTabs, m_TabsVisibility.NormalMailView, m_tabNormal);
                AddIf(l_lstTabs, m_TabsVisibility.HTMLView, m_tabHtml);
                AddIf(l_lstTabs, m_TabsVisibility.RTFView, m_tabRtf);
                AddIf(l_lstTabs, m_TabsVisibility.HexView, m_tabHex);
                AddIf(l_lstTabs, m_TabsVisibility.MIMEView, m_tabMime);
                AddIf(l_lstTabs, m_TabsVisibility.MessageHeaderView, m_tabHeader);
                AddIf(l_lstTabs, m_TabsVisibility.MailPropertiesView, m_tabMailProperties);
                AddIf(l_lstTabs, m_TabsVisibility.AttachmentView, m_tabAttachments);
            }
            if (m_objAttachment != null && m_objMail == null)
            {
                // The prefix test ignores case, so "Text/Plain" also gets the text view.
                if (m_objAttachment.ContentType.StartsWith("text/", StringComparison.OrdinalIgnoreCase))
                {
                    // A text file shows its text, with the searched words marked.
                    m_txtNormalHeader.Text = m_objAttachment.FileName;
                    // The bytes are decoded as UTF-8 whatever charset the attachment declares.
                    m_rtbNormalBody.Text = Encoding.UTF8.GetString(m_objAttachment.AsArray);
                    HighlightBody();
                    AddIf(l_lstTabs, m_TabsVisibility.NormalMailView, m_tabNormal);
                }
                m_txtHex.Text = ToHexDump(m_objAttachment.AsArray);
                AddIf(l_lstTabs, m_TabsVisibility.HexView, m_tabHex);
            }
            // For a plain mail, m_objAttachment is null, so the properties list is emptied, though
            // its page is still added when its flag is set.
            if (m_objMail != null || m_objAttachment != null)
            {
                FillAttachmentProperties(m_objAttachment);
                AddIf(l_lstTabs, m_TabsVisibility.AttachmentPropertiesView, m_tabAttachmentProperties);
            }
            // For example, a mail with every flag false, or an attachment whose flags are off,
            // ends up here.
            if (l_lstTabs.Count == 0)
            {
                ShowNoPreview();
                return;
            }
            if (m_tabControl.Contains(ActiveControl))
            {
                // Removing the page that holds the active control would hand it to the tab control while its selected index is stale.
                ActiveControl = m_tabControl;
            }
            // Clear detaches the pages without disposing them, so the same pages can be added
            // again next time.
            m_tabControl.TabPages.Clear();
            m_tabControl.TabPages.AddRange(l_lstTabs.ToArray());
            m_picNoPreview.Visible = false;
            m_tabControl.Visible = true;
        }

        private static void AddIf(List<TabPage> p_lstTabs, bool p_blnVisible, TabPage p_objTabPage)
        {
            if (p_blnVisible)
            {
                p_lstTabs.Add(p_objTabPage);
            }
        }

        private void FillMailViews()
        {
            // One line each for From, To, Cc, Date and Subject, separated by CRLF.
            m_txtNormalHeader.Text = "From: " + m_objMail.SenderName + " <" + m_objMail.SenderEmailAddress + ">\r\nTo: " + m_objMail.To
                + "\r\nCc: " + m_objMail.CC + "\r\nDate: " + m_objMail.Date + "\r\nSubject: " + m_objMail.Subject;
            m_rtbNormalBody.Text = m_objMail.Body;
            HighlightBody();
            string l_strHtml = m_objMail.HTMLBody;
            if (OnGetHighlightedHtmlBody != null && !string.IsNullOrEmpty(l_strHtml))
            {
                l_strHtml = OnGetHighlightedHtmlBody(l_strHtml);
            }
            Directory.CreateDirectory(m_strPreviewFolder);
            // Each mail preview writes a new file named by a fresh GUID, so a browser still
            // loading the old file is not overwritten.
            m_strHtmlFilePath = Path.Combine(m_strPreviewFolder, Guid.NewGuid().ToString("N") + ".html");
            // A null HTML body writes an empty file, so the browser shows a blank page.
            File.WriteAllText(m_strHtmlFilePath, l_strHtml, Encoding.UTF8);
            m_webBrowserHtml.Navigate(new Uri(m_strHtmlFilePath));
            // Cleared first so the previous mail's RTF does not stay on screen when this mail has
            // none.
            m_rtbRtf.Clear();
            if (!string.IsNullOrEmpty(m_objMail.RTFBody))
            {
                m_rtbRtf.Rtf = m_objMail.RTFBody;
            }
            // The same MIME bytes feed both the hex dump and the UTF-8 text of the MIME view.
            m_txtHex.Text = ToHexDump(m_objMail.MimeContent);
            m_txtMime.Text = Encoding.UTF8.GetString(m_objMail.MimeContent);
            m_txtHeader.Text = m_objMail.Headers;
            FillProperties(m_lvMailProperties, new string[,] {
                { "Subject", m_objMail.Subject },
                { "Sender name", m_objMail.SenderName },
                { "Sender email address", m_objMail.SenderEmailAddress },
                { "To", m_objMail.To },
                { "Cc", m_objMail.CC },
                { "Date", m_objMail.Date.ToString() },
                { "Size", m_objMail.Size + " bytes" },
                { "Attachments", m_objMail.Attachments.Count.ToString() },
                { "File", m_objMail.m_strEMLFilePath } });
            // Rebuilt for every mail; no row is selected afterwards, so the properties list starts
            // from the previewed item.
            m_lvAttachments.Items.Clear();
            foreach (Attachment objAttachment in m_objMail.Attachments)
            {
                ListViewItem objItem = new ListViewItem(new string[] { objAttachment.FileName, objAttachment.FileSize.ToString(), objAttachment.ContentType });
                objItem.Tag = objAttachment;
                m_lvAttachments.Items.Add(objItem);
            }
        }

        /// <summary>
        /// The properties of the attachment previewed, or of the one selected in the Attachments
        /// view; empty while none is.
        /// </summary>
        private void FillAttachmentProperties(Attachment p_objAttachment)
        {
            m_lvAttachmentProperties.Items.Clear();
            if (p_objAttachment != null)
            {
                FillProperties(m_lvAttachmentProperties, new string[,] {
                    { "File name", p_objAttachment.FileName },
                    { "Size", p_objAttachment.FileSize + " bytes" },
                    { "Content type", p_objAttachment.ContentType },
                    { "Embedded message", p_objAttachment.IsEmbeded.ToString() } });
            }
        }

        /// <summary>
        /// Marks the searched words of the body (or of every field) in the body view: bold, on their
        /// token's colour.
        /// </summary>
        private void HighlightBody()
        {
            // A missing handler, or a dictionary with neither key, leaves the body unmarked.
            Dictionary<string, HighlightTokens[]> l_dicTokens = OnGetHighlightTokens == null ? null : OnGetHighlightTokens();
            HighlightTokens[] l_arrTokens;
            if (l_dicTokens == null || !(l_dicTokens.TryGetValue("Body", out l_arrTokens) || l_dicTokens.TryGetValue(string.Empty, out l_arrTokens)))
            {
                return;
            }
            // The box keeps its formatting only once it has its window.
            IntPtr l_ptrHandle = m_rtbNormalBody.Handle;
            foreach (HighlightTokens l_objToken in l_arrTokens)
            {
                // A regular-expression token is used as given. Any other token is matched
                // literally after its quotes are trimmed: for example, "\"a.b\"" becomes a\.b and
                // matches only the text a.b. Case is ignored in both.
                string l_strPattern = l_objToken.objRegexTemplate == RegularExpressionTemplate.RegularExpression ? l_objToken.value : Regex.Escape((l_objToken.value ?? string.Empty).Trim('"'));
                foreach (Match l_objMatch in Regex.Matches(m_rtbNormalBody.Text, l_strPattern, RegexOptions.IgnoreCase))
                {
                    // Zero-length matches, such as those of a pattern like a*, are skipped because
                    // selecting them would mark nothing.
                    if (l_objMatch.Length > 0)
                    {
                        m_rtbNormalBody.Select(l_objMatch.Index, l_objMatch.Length);
                        m_rtbNormalBody.SelectionBackColor = l_objToken.color;
                        // The bold font is built from the box's base font, so it replaces any
                        // other style on the match.
                        m_rtbNormalBody.SelectionFont = new Font(m_rtbNormalBody.Font, FontStyle.Bold);
                    }
                }
            }
            // Collapses the selection to the start so the last match is not left selected.
            m_rtbNormalBody.Select(0, 0);
        }

        private void m_lvAttachments_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            // When a row is deselected, the list falls back to the previewed attachment, which is
            // null for a plain mail and empties the list. Moving from one row to another raises a
            // deselect and then a select, so the list ends on the new row.
            FillAttachmentProperties(e.IsSelected ? (Attachment)e.Item.Tag : m_objAttachment);
        }

        private static void FillProperties(ListView p_objListView, string[,] p_arrProperties)
        {
            p_objListView.Items.Clear();
            // Each row of the array becomes one list item: column 0 is the name and column 1 is
            // the value.
            for (int i = 0; i < p_arrProperties.GetLength(0); i++)
            {
                p_objListView.Items.Add(new ListViewItem(new string[] { p_arrProperties[i, 0], p_arrProperties[i, 1] }));
            }
        }

        /// <summary>
        /// Sixteen bytes a line: offset, the bytes in hex, then the printable characters.
        /// </summary>
        internal static string ToHexDump(byte[] p_arrBytes)
        {
            StringBuilder l_objBuilder = new StringBuilder();
            // Twenty bytes, for example, give a line at offset 00000000 with 16 bytes and a line
            // at 00000010 with 4 bytes plus 12 three-space gaps, which keeps the text column
            // aligned. An empty array gives "".
            for (int l_intOffset = 0; l_intOffset < p_arrBytes.Length; l_intOffset += 16)
            {
                StringBuilder l_objText = new StringBuilder();
                l_objBuilder.Append(l_intOffset.ToString("X8")).Append("  ");
                for (int i = l_intOffset; i < l_intOffset + 16; i++)
                {
                    if (i < p_arrBytes.Length)
                    {
                        l_objBuilder.Append(p_arrBytes[i].ToString("X2")).Append(' ');
                        // Bytes 32 to 126 are printable ASCII and appear as themselves; every
                        // other byte appears as '.'.
                        l_objText.Append(p_arrBytes[i] >= 32 && p_arrBytes[i] < 127 ? (char)p_arrBytes[i] : '.');
                    }
                    else
                    {
                        l_objBuilder.Append("   ");
                    }
                }
                l_objBuilder.Append(' ').Append(l_objText).Append("\r\n");
            }
            return l_objBuilder.ToString();
        }

        /// <summary>
        /// Shows the no-preview image in place of the tabs.
        /// </summary>
        protected void ShowNoPreview()
        {
            try
            {
                m_tabControl.Visible = false;
                m_picNoPreview.Visible = true;
                // A missing file leaves the box without an image, and the check runs again at the
                // next call.
                if (m_picNoPreview.Image == null && File.Exists(Image_NoPreviewAvailableFilePath))
                {
                    m_picNoPreview.Image = Image.FromFile(Image_NoPreviewAvailableFilePath);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " -> ShowNoPreview -> " + ex);
            }
        }

        private void m_btnSaveAttachment_Click(object sender, EventArgs e)
        {
            try
            {
                // With no row selected, the click does nothing.
                if (m_lvAttachments.SelectedItems.Count == 0)
                {
                    return;
                }
                Attachment l_objAttachment = (Attachment)m_lvAttachments.SelectedItems[0].Tag;
                using (SaveFileDialog l_objDialog = new SaveFileDialog { FileName = l_objAttachment.FileName })
                {
                    if (l_objDialog.ShowDialog(this) == DialogResult.OK)
                    {
                        SaveAttachment(l_objAttachment, l_objDialog.FileName);
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " -> m_btnSaveAttachment_Click -> " + ex);
            }
        }

        internal static void SaveAttachment(Attachment p_objAttachment, string p_strFilePath)
        {
            // Writes the whole content in one call and replaces any file already at the chosen
            // path.
            File.WriteAllBytes(p_strFilePath, p_objAttachment.AsArray);
        }
    }
}
