using System;
using System.Collections;
using System.Collections.Generic;
using PrinoVex.ISearch;
using TORTEZA.SysMessagingItems;

namespace SelriVel.Tools.SearchUI
{
    /// <summary>
    /// A search as the panel builds it: the keyword (global filter), the criteria rows by item
    /// type, and the folders to search, turned into engine filters.
    /// </summary>
    [Serializable]
    public class QueryBuilderClass
    {
        private const string FIELD_ITEMTYPE = "ItemType";
        private const string FIELD_FOLDER = "FolderID";
        private const string FIELD_READER = "ReaderID";

        /// <summary>
        /// The words typed in the search box; searched in every text field.
        /// </summary>
        public string m_globalFilter;

        public List<ISearch.Filter> m_FolderFilters;

        public List<ISearch.Filter> m_ReaderFilters;

        /// <summary>
        /// Null until a filter is added.
        /// </summary>
        public Dictionary<MessagingItemType, Dictionary<FilterType, ArrayList>> m_filtersFromUI;

        /// <summary>
        /// The criteria fields the filter rows were made from, kept to rebuild the rows of a saved
        /// search.
        /// </summary>
        internal Dictionary<MessagingItemType, Dictionary<string, FilterCriteria>> m_FilterCriteriaMainDictionary;

        public void Reset()
        {
            m_globalFilter = null;
            m_FolderFilters = null;
            m_ReaderFilters = null;
            m_filtersFromUI = null;
        }

        internal bool isDateFilter(string p_strName, MessagingItemType p_objItemType)
        {
            return isDateFilter(GetCriteria(p_strName, p_objItemType));
        }

        internal bool isDateFilter(FilterCriteria p_objCriteria)
        {
            return p_objCriteria != null && string.Equals(p_objCriteria.FieldType, "Date", StringComparison.OrdinalIgnoreCase);
        }

        internal bool isBooleanFilter(string p_strName, MessagingItemType p_objItemType)
        {
            return isBooleanFilter(GetCriteria(p_strName, p_objItemType));
        }

        internal bool isBooleanFilter(FilterCriteria p_objCriteria)
        {
            return p_objCriteria != null && string.Equals(p_objCriteria.FieldType, "Boolean", StringComparison.OrdinalIgnoreCase);
        }

        private FilterCriteria GetCriteria(string p_strName, MessagingItemType p_objItemType)
        {
            FilterCriteria l_objCriteria = null;
            Dictionary<string, FilterCriteria> l_dicCriteria;
            if (m_FilterCriteriaMainDictionary != null && m_FilterCriteriaMainDictionary.TryGetValue(p_objItemType, out l_dicCriteria) && l_dicCriteria != null)
            {
                l_dicCriteria.TryGetValue(p_strName, out l_objCriteria);
            }
            return l_objCriteria;
        }

        /// <summary>
        /// A date range on the field; the conjunction is the index in FiltersUserControl's
        /// conjunction list ("0" NONE, "1" OR, "2" AND).
        /// </summary>
        internal void AddDateFilterToFiltersList(string p_strField, string p_strStartDate, string p_strEndDate, string p_strConjunction, MessagingItemType p_objItemType)
        {
            AddFilter(p_objItemType, FilterType.None, CreateFilter(p_strField, p_strStartDate, p_strEndDate, ISearch.SearchType.Date, p_strConjunction));
        }

        public void AddTextFilterToFiltersList(string p_strField, string p_strValue, string p_strOriginalValue, string p_strConjunction, MessagingItemType p_objItemType, FilterType p_objFilterType)
        {
            AddFilter(p_objItemType, p_objFilterType, CreateFilter(p_strField, p_strValue, p_strOriginalValue, ISearch.SearchType.Text, p_strConjunction));
        }

        /// <summary>
        /// Puts the keyword, if any, as the item type's global filter (a filter with no field).
        /// </summary>
        internal void AddGolobalFilter(MessagingItemType p_objItemType)
        {
            if (m_filtersFromUI != null && m_filtersFromUI.ContainsKey(p_objItemType))
            {
                m_filtersFromUI[p_objItemType].Remove(FilterType.Global);
            }
            if (!string.IsNullOrEmpty(m_globalFilter))
            {
                AddFilter(p_objItemType, FilterType.Global, CreateFilter(string.Empty, m_globalFilter, null, ISearch.SearchType.Text, null));
            }
        }

        /// <summary>
        /// The keyword looked for in attachments: a filter on the ATTACHMENT field; null without a
        /// keyword.
        /// </summary>
        internal ArrayList GetAttachmentFilters()
        {
            if (string.IsNullOrEmpty(m_globalFilter))
            {
                return null;
            }
            return new ArrayList { CreateFilter(MessagingItemType.ATTACHMENT.ToString(), m_globalFilter, null, ISearch.SearchType.Text, null) };
        }

        internal ArrayList GetItemTypeFilter(MessagingItemType p_objItemType)
        {
            return new ArrayList { CreateFilter(FIELD_ITEMTYPE, p_objItemType.ToString(), null, ISearch.SearchType.Text, null) };
        }

        /// <summary>
        /// One folder filter per folder ID (a FolderID or its unique ID) and one reader filter per
        /// reader of the FolderIDs given.
        /// </summary>
        public void AddFolderAndReaderFiltersToFiltersList(List<object> p_lstFolderIds)
        {
            m_FolderFilters = new List<ISearch.Filter>();
            m_ReaderFilters = new List<ISearch.Filter>();
            if (p_lstFolderIds == null)
            {
                return;
            }
            foreach (object l_objFolderId in p_lstFolderIds)
            {
                FolderID l_objFolderID = l_objFolderId as FolderID;
                m_FolderFilters.Add(CreateFilter(FIELD_FOLDER, l_objFolderID == null ? Convert.ToString(l_objFolderId) : l_objFolderID.GetUniqueFolderID(), null, ISearch.SearchType.Text, "1"));
                if (l_objFolderID != null && !m_ReaderFilters.Exists(f => f.Operand2 == l_objFolderID.m_strReaderID))
                {
                    m_ReaderFilters.Add(CreateFilter(FIELD_READER, l_objFolderID.m_strReaderID, null, ISearch.SearchType.Text, "1"));
                }
            }
        }

        private void AddFilter(MessagingItemType p_objItemType, FilterType p_objFilterType, ISearch.Filter p_objFilter)
        {
            if (m_filtersFromUI == null)
            {
                m_filtersFromUI = new Dictionary<MessagingItemType, Dictionary<FilterType, ArrayList>>();
            }
            if (!m_filtersFromUI.ContainsKey(p_objItemType))
            {
                m_filtersFromUI.Add(p_objItemType, new Dictionary<FilterType, ArrayList>());
            }
            if (!m_filtersFromUI[p_objItemType].ContainsKey(p_objFilterType))
            {
                m_filtersFromUI[p_objItemType].Add(p_objFilterType, new ArrayList());
            }
            p_objFilter.SeqNo = m_filtersFromUI[p_objItemType][p_objFilterType].Add(p_objFilter);
        }

        private static ISearch.Filter CreateFilter(string p_strOperand1, string p_strOperand2, string p_strOperand3, ISearch.SearchType p_objType, string p_strConjunction)
        {
            ISearch.Filter l_objFilter = new ISearch.Filter();
            l_objFilter.Operand1 = p_strOperand1;
            l_objFilter.Operand2 = p_strOperand2;
            l_objFilter.Operand3 = p_strOperand3;
            l_objFilter.Type = p_objType;
            int l_intConjunction;
            if (int.TryParse(p_strConjunction, out l_intConjunction) && l_intConjunction >= 0 && l_intConjunction < FiltersUserControl.m_ConjunctionList.Count)
            {
                l_objFilter.Conjuntion = (ISearch.Conjuntions)Enum.Parse(typeof(ISearch.Conjuntions), FiltersUserControl.m_ConjunctionList[l_intConjunction], true);
            }
            return l_objFilter;
        }
    }
}
