using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace SelriVel.Tools.SearchUI
{
    /// <summary>
    /// Takes the keywords to search for one by one: typed (one per line or separated by commas)
    /// and/or a CSV file of them. OK sets CSVFileName and KeywordList; Cancel leaves both empty,
    /// which the caller takes as "nothing to search".
    /// </summary>
    public class KeywordForm : Form
    {
        private TextBox txtKeywords;
        private TextBox txtCSVFile;

        public KeywordForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The CSV file chosen, or empty.
        /// </summary>
        public string CSVFileName { get; private set; } = string.Empty;

        /// <summary>
        /// The keywords typed, trimmed and separated by commas, or empty.
        /// </summary>
        public string KeywordList { get; private set; } = string.Empty;

        private void InitializeComponent()
        {
            txtKeywords = new TextBox { Name = "txtKeywords", Location = new Point(12, 32), Size = new Size(380, 120), Multiline = true, AcceptsReturn = true, ScrollBars = ScrollBars.Vertical };
            txtCSVFile = new TextBox { Name = "txtCSVFile", Location = new Point(12, 182), Width = 299 };
            Button btnBrowse = new Button { Name = "btnBrowse", Text = "Browse...", Location = new Point(317, 180) };
            Button btnOk = new Button { Name = "btnOk", Text = "OK", Location = new Point(236, 220) };
            Button btnCancel = new Button { Name = "btnCancel", Text = "Cancel", Location = new Point(317, 220), DialogResult = DialogResult.Cancel };
            btnBrowse.Click += new EventHandler(btnBrowse_Click);
            btnOk.Click += new EventHandler(btnOk_Click);
            Controls.Add(new Label { Text = "Keywords (one per line or separated by commas):", Location = new Point(12, 12), AutoSize = true });
            Controls.Add(txtKeywords);
            Controls.Add(new Label { Text = "Or a CSV file of keywords:", Location = new Point(12, 162), AutoSize = true });
            Controls.Add(txtCSVFile);
            Controls.Add(btnBrowse);
            Controls.Add(btnOk);
            Controls.Add(btnCancel);
            Text = "Add keywords";
            ClientSize = new Size(404, 255);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            CancelButton = btnCancel;
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog l_openFileDialog = new OpenFileDialog { Filter = "CSV files (*.csv)|*.csv|All files (*.*)|*.*" })
            {
                if (l_openFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    txtCSVFile.Text = l_openFileDialog.FileName;
                }
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            CSVFileName = txtCSVFile.Text.Trim();
            KeywordList = string.Join(",", txtKeywords.Text.Split(new char[] { '\r', '\n', ',' }).Select(k => k.Trim()).Where(k => k.Length > 0));
            DialogResult = DialogResult.OK;
        }
    }
}
