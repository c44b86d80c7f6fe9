/*
 * Builds its check boxes in code from the dictionary given, one per key in enum-value order, and
 * stacks them downward. Save sends a new dictionary with the same keys and each box's current
 * state, so the caller's dictionary is left untouched. Enter and Escape act through the Save and
 * Cancel buttons. Neither handler closes the form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace SelriVel.Tools.SearchUI
{
    /// <summary>
    /// The "look for" settings: a check box for each item type the search may take in. Save hands
    /// the ticks back as a new dictionary; the caller closes the form from its event handlers.
    /// </summary>
    public class SearchSettingsForm : Form
    {
        public delegate void SaveSettingsClick(Dictionary<MessagingItemType, bool> p_selectedMessagingItemType);

        public delegate void CancelClick();

        public event SaveSettingsClick OnSaveSettingsClick;

        public event CancelClick OnCancelButtonClickEvent;

        /// <summary>
        /// These are the captions by item type. Every key offered to the constructor must be one of
        /// these three, or the indexer throws KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<MessagingItemType, string> s_itemTypeText = new Dictionary<MessagingItemType, string>
        {
            { MessagingItemType.MAIL, "Mails" },
            { MessagingItemType.ATTACHMENT, "Attachments" },
            { MessagingItemType.CONTACTITEM, "Contacts" }
        };

        /// <summary>
        /// Each box is kept under its item type, so Save can read the ticks back under the same
        /// keys.
        /// </summary>
        private readonly Dictionary<MessagingItemType, CheckBox> m_checkBoxes = new Dictionary<MessagingItemType, CheckBox>();

        /// <param name="p_selectedMessagingItemType">The item types offered, each with whether it is searched now.</param>
        public SearchSettingsForm(Dictionary<MessagingItemType, bool> p_selectedMessagingItemType)
        {
            Controls.Add(new Label { Text = "Look for:", Location = new Point(12, 12), AutoSize = true });
            // The boxes start 36 pixels down, and each one adds 26. With three types they sit at
            // 36, 62 and 88, and l_top ends at 114. The buttons then go at 124, and the client
            // height is 159.
            int l_top = 36;
            foreach (MessagingItemType l_itemType in p_selectedMessagingItemType.Keys.OrderBy(k => k))
            {
                CheckBox l_checkBox = new CheckBox { Name = "chk" + l_itemType, Text = s_itemTypeText[l_itemType], Checked = p_selectedMessagingItemType[l_itemType], Location = new Point(24, l_top), AutoSize = true };
                m_checkBoxes.Add(l_itemType, l_checkBox);
                Controls.Add(l_checkBox);
                l_top += 26;
            }
            Button btnSave = new Button { Name = "btnSave", Text = "Save", Location = new Point(56, l_top + 10) };
            Button btnCancel = new Button { Name = "btnCancel", Text = "Cancel", Location = new Point(137, l_top + 10) };
            btnSave.Click += new EventHandler(btnSave_Click);
            btnCancel.Click += new EventHandler(btnCancel_Click);
            Controls.Add(btnSave);
            Controls.Add(btnCancel);
            Text = "Search settings";
            ClientSize = new Size(224, l_top + 45);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            AcceptButton = btnSave;
            CancelButton = btnCancel;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            if (OnSaveSettingsClick != null)
            {
                // Nothing is sent when no handler is attached.
                OnSaveSettingsClick(m_checkBoxes.ToDictionary(l_item => l_item.Key, l_item => l_item.Value.Checked));
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Cancel only raises the event, and the subscriber decides what happens to the form.
            if (OnCancelButtonClickEvent != null)
            {
                OnCancelButtonClickEvent();
            }
        }
    }
}
