/*
 * Builds the advanced search tab in code: a scrolling top-down panel for filter rows above a
 * bottom strip with Search and Stop buttons. AdvanceSearchPresenter makes, validates, saves, loads
 * and turns the rows into queries, and most public methods here pass straight through to it. The
 * control relays the presenter's colour and folder requests to its own events, which the host
 * answers. Search gives way to Stop until SearchCompleted swaps them back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PrinoVex.ISearch;
using SelriVel.Tools.SearchUI.Classes;

namespace SelriVel.Tools.SearchUI.UserControls
{
    /// <summary>
    /// The advanced search tab: rows of field, match template, value and conjunction that
    /// AdvanceSearchPresenter builds and turns into queries, with Search and Stop buttons.
    /// </summary>
    public class AdvanceSearch : UserControl
    {
        /// <summary>
        /// One row as a saved search keeps it, to build the row again.
        /// </summary>
        [Serializable]
        public class DynamicFilterDetails
        {
            public string FieldName;
            public string RegexTemplate;
            public string Text;
            public string Conjunction;
            public MessagingItemType objMessagingItemType;
            public List<ISearch.Filter> FolderFilters;
        }

        public delegate void StartSearchClickedDelegate();
        public delegate void StopSearchClickedDelegate();
        public delegate void SetHighlightingColorToParentControlDelegate();

        public event StartSearchClickedDelegate StartSearchClickedEvent;
        public event StopSearchClickedDelegate StopSearchClickedEvent;
        public event SetHighlightingColorToParentControlDelegate SetHighlightingColorToParentControlEvent;
        /// <summary>
        /// The host answers this with the selected folder IDs. The presenter asks through its own
        /// event, which the constructor relays here.
        /// </summary>
        internal event AdvanceSearchPresenter.GetSelectedFolderIdsDelegate GetSearchFolderIDsEvent;

        internal FlowLayoutPanel flowLayoutPnl_AdvanceSearch;
        internal ToolTip toolTip1;
        internal Panel pnl_Header;
        /// <summary>
        /// The default back colour. SetColor keeps the header strip in it even when the rest of the
        /// tab takes another colour.
        /// </summary>
        internal Color m_ControlBackColor = Color.FromArgb(227, 239, 255);
        private Button m_btnSearch;
        private Button m_btnStop;
        private readonly AdvanceSearchPresenter m_AdvanceSearchPresenter;

        public AdvanceSearch()
        {
            toolTip1 = new ToolTip();
            flowLayoutPnl_AdvanceSearch = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true, FlowDirection = FlowDirection.TopDown, WrapContents = false };
            m_btnSearch = new Button { Dock = DockStyle.Right, Width = 70 };
            // Starts hidden: only one of Search and Stop shows at a time.
            m_btnStop = new Button { Dock = DockStyle.Right, Width = 70, Visible = false };
            m_btnSearch.Click += new EventHandler(m_btnSearch_Click);
            m_btnStop.Click += new EventHandler(m_btnStop_Click);
            pnl_Header = new Panel { Dock = DockStyle.Bottom, Height = 28 };
            pnl_Header.Controls.Add(m_btnSearch);
            pnl_Header.Controls.Add(m_btnStop);
            // The Fill panel is added before the bottom header, so it stays in front in the
            // z-order and fills only the space the header leaves.
            Controls.Add(flowLayoutPnl_AdvanceSearch);
            Controls.Add(pnl_Header);
            BackColor = m_ControlBackColor;
            // The presenter is given this control only after its panels and buttons exist.
            m_AdvanceSearchPresenter = new AdvanceSearchPresenter(this);
            m_AdvanceSearchPresenter.m_ControlHighlightingColor = MessageClass.m_ControlHighlightingColor;
            // These handlers read this control's events when they fire, so a host may subscribe
            // after construction. With no subscriber, the colour request does nothing and the
            // folder request returns null.
            m_AdvanceSearchPresenter.SetColorToParentControlEvent += delegate { SetHighlightingColorToParentControlEvent?.Invoke(); };
            m_AdvanceSearchPresenter.GetSelectedFolderIdsEvent += delegate { return GetSearchFolderIDsEvent == null ? null : GetSearchFolderIDsEvent(); };
            m_AdvanceSearchPresenter.AddDefaultFilters();
            // Called after AddDefaultFilters, so the presenter relabels with its default row
            // already in place.
            ChangeLanguage();
        }

        public void ChangeLanguage()
        {
            m_btnSearch.Text = ResourceFetcher.GetString("PREDEFINED_SEARCH_USERCONTROL_LABEL_SEARCH");
            m_btnStop.Text = ResourceFetcher.GetString("PREDEFINED_SEARCH_USERCONTROL_LABEL_STOP");
            m_AdvanceSearchPresenter.ChangeLanguage();
        }

        /// <summary>
        /// Back to one empty row.
        /// </summary>
        public void ResetValues()
        {
            // Removing everything first keeps rows from piling up, since AddDefaultFilters only
            // adds.
            m_AdvanceSearchPresenter.RemoveAllFilters();
            m_AdvanceSearchPresenter.AddDefaultFilters();
        }

        internal SearchUserControl.SearchDetails GetSearchDetails()
        {
            return m_AdvanceSearchPresenter.GetSearchDetailsObject();
        }

        /// <summary>
        /// One query builder per group of rows joined by AND, and one for the rows joined by OR.
        /// </summary>
        public ArrayList GenerateQueryBuilderClass(out List<string> p_lstRegexFieldNames)
        {
            return m_AdvanceSearchPresenter.GenerateQueryBuilderClass(out p_lstRegexFieldNames);
        }

        public List<string> GetRegexFieldNames()
        {
            return m_AdvanceSearchPresenter.GetRegexFieldNames();
        }

        public void SetRegexColNames(List<string> p_lstRegexColNames)
        {
            m_AdvanceSearchPresenter.SetRegexColNames(p_lstRegexColNames);
        }

        public ArrayList GetDynamicFilterDetails()
        {
            return m_AdvanceSearchPresenter.GetDynamicFilterDetails();
        }

        public void LoadGivenFilters(ArrayList p_arrFilters)
        {
            m_AdvanceSearchPresenter.LoadGivenFilters(p_arrFilters);
        }

        public void SetColor(Color p_objColor)
        {
            // The tab takes the given colour, but the header strip is set back to the default, so
            // the buttons' strip never follows.
            BackColor = p_objColor;
            pnl_Header.BackColor = m_ControlBackColor;
        }

        public void SearchCompleted()
        {
            // The search may end on another thread. Invoke reruns this on the UI thread, where
            // controls may be changed, and the return stops the first call from touching them.
            if (InvokeRequired)
            {
                Invoke((MethodInvoker)SearchCompleted);
                return;
            }
            m_btnStop.Visible = false;
            m_btnSearch.Visible = true;
        }

        private void m_btnSearch_Click(object sender, EventArgs e)
        {
            // The buttons swap only when the rows validate and the host listens. Otherwise the
            // click changes nothing here.
            if (m_AdvanceSearchPresenter.Validate() && StartSearchClickedEvent != null)
            {
                // Stop stays shown until SearchCompleted is called, so the host must call it for
                // Search to come back.
                m_btnSearch.Visible = false;
                m_btnStop.Visible = true;
                StartSearchClickedEvent();
            }
        }

        private void m_btnStop_Click(object sender, EventArgs e)
        {
            // Stopping does not swap the buttons itself. That waits for SearchCompleted.
            if (StopSearchClickedEvent != null)
            {
                StopSearchClickedEvent();
            }
        }
    }
}
