/*
 * Only a trimmed, non-empty name that is not in the list given at construction raises
 * OkButtonClickEvent; an empty or taken name instead puts a message on lblMessage and leaves the
 * form open. The note is passed as typed, untrimmed. AcceptButton and CancelButton route Enter and
 * Escape to the same two handlers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SelriVel.Tools.SearchUI
{
    /// <summary>
    /// Asks for the name and note under which the current search result is saved. A name is
    /// required, and a name already saved is refused, so "save as" does not replace another
    /// result. The caller closes the form from its event handlers.
    /// </summary>
    public class AcceptSearchResultName : Form
    {
        public delegate void OkButtonClick(string p_name, string p_note);

        public delegate void CancelButtonClick();

        public event OkButtonClick OkButtonClickEvent;

        public event CancelButtonClick CancelButtonClickEvent;

        /// <summary>
        /// When null, the duplicate check is skipped. Names are matched with List.Contains, so
        /// "Report" and "report" count as different names.
        /// </summary>
        private readonly List<string> m_existingNames;

        private TextBox txtName;
        private TextBox txtNote;
        private Label lblMessage;
        private Button btnOk;
        private Button btnCancel;

        /// <param name="p_existingNames">The names already saved; null when none could be read.</param>
        public AcceptSearchResultName(List<string> p_existingNames)
        {
            m_existingNames = p_existingNames;
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            txtName = new TextBox { Name = "txtName", Location = new Point(12, 32), Width = 350 };
            txtNote = new TextBox { Name = "txtNote", Location = new Point(12, 82), Size = new Size(350, 60), Multiline = true, ScrollBars = ScrollBars.Vertical };
            lblMessage = new Label { Name = "lblMessage", Location = new Point(12, 150), Size = new Size(350, 18), ForeColor = Color.Firebrick };
            btnOk = new Button { Name = "btnOk", Text = "OK", Location = new Point(206, 174) };
            btnCancel = new Button { Name = "btnCancel", Text = "Cancel", Location = new Point(287, 174) };
            btnOk.Click += new EventHandler(btnOk_Click);
            btnCancel.Click += new EventHandler(btnCancel_Click);
            Controls.Add(new Label { Text = "Name:", Location = new Point(12, 12), AutoSize = true });
            Controls.Add(txtName);
            Controls.Add(new Label { Text = "Note:", Location = new Point(12, 62), AutoSize = true });
            Controls.Add(txtNote);
            Controls.Add(lblMessage);
            Controls.Add(btnOk);
            Controls.Add(btnCancel);
            Text = "Save search result";
            ClientSize = new Size(374, 209);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            AcceptButton = btnOk;
            CancelButton = btnCancel;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Trimming first means "  Q1  " is checked and passed as "Q1", and a name of spaces
            // alone counts as empty.
            string l_name = txtName.Text.Trim();
            if (l_name.Length == 0)
            {
                lblMessage.Text = "Enter a name for the search result.";
            }
            else if (m_existingNames != null && m_existingNames.Contains(l_name))
            {
                lblMessage.Text = "A search result of this name is saved already.";
            }
            else if (OkButtonClickEvent != null)
            {
                OkButtonClickEvent(l_name, txtNote.Text);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (CancelButtonClickEvent != null)
            {
                CancelButtonClickEvent();
            }
        }
    }
}
