/*
 * Builds a fixed-size dialog in code, fills it from a name-to-note dictionary and preselects the
 * first row. Enter and Escape act through the Open and Cancel buttons, which only raise events.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SelriVel.Tools.SearchUI
{
    /// <summary>
    /// Lists the saved search results with their notes; Open (or a double click) hands the chosen
    /// name to the caller, which closes the form from its event handlers.
    /// </summary>
    public class SavedSearchResultsForm : Form
    {
        public delegate void OpenResultClick(string p_name);

        public delegate void CancelButtonClick();

        public event OpenResultClick OpenResultClickEvent;

        public event CancelButtonClick CancelButtonClickEvent;

        private ListView lvSavedResults;
        private Button btnOpen;
        private Button btnCancel;

        /// <param name="p_savedResults">Each saved result's name and note.</param>
        public SavedSearchResultsForm(Dictionary<string, string> p_savedResults)
        {
            InitializeComponent();
            // A null dictionary throws here. An empty one leaves the list empty, and Open then
            // does nothing.
            foreach (KeyValuePair<string, string> l_savedResult in p_savedResults)
            {
                lvSavedResults.Items.Add(new ListViewItem(new string[] { l_savedResult.Key, l_savedResult.Value }));
            }
            if (lvSavedResults.Items.Count > 0)
            {
                // Preselecting the first row lets Open or Enter work without a click.
                lvSavedResults.Items[0].Selected = true;
            }
        }

        private void InitializeComponent()
        {
            lvSavedResults = new ListView { Name = "lvSavedResults", Location = new Point(12, 12), Size = new Size(400, 200), View = View.Details, FullRowSelect = true, MultiSelect = false, HideSelection = false };
            lvSavedResults.Columns.Add("Name", 150);
            lvSavedResults.Columns.Add("Note", 245);
            btnOpen = new Button { Name = "btnOpen", Text = "Open", Location = new Point(256, 222) };
            btnCancel = new Button { Name = "btnCancel", Text = "Cancel", Location = new Point(337, 222) };
            lvSavedResults.DoubleClick += new EventHandler(btnOpen_Click);
            btnOpen.Click += new EventHandler(btnOpen_Click);
            btnCancel.Click += new EventHandler(btnCancel_Click);
            Controls.Add(lvSavedResults);
            Controls.Add(btnOpen);
            Controls.Add(btnCancel);
            Text = "Open saved search result";
            ClientSize = new Size(424, 257);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            AcceptButton = btnOpen;
            CancelButton = btnCancel;
        }

        private void btnOpen_Click(object sender, EventArgs e)
        {
            // Without a selected row or a subscriber, nothing happens. The row's Text is its first
            // column, which holds the saved name.
            if (lvSavedResults.SelectedItems.Count > 0 && OpenResultClickEvent != null)
            {
                OpenResultClickEvent(lvSavedResults.SelectedItems[0].Text);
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
