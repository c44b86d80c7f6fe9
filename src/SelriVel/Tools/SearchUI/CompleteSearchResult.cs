/*
 * Records one search so that it can be saved and reopened. Which fields are set depends on the
 * constructor used: one keeps the query builder, and the other keeps the filter rows, the regex
 * column names and the highlight tokens. Both constructors store the item-type selection and the
 * search type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PrinoVex.ISearch;

namespace SelriVel.Tools.SearchUI
{
    /// <summary>
    /// One saved search (stored under its name): how it was made (the query, or the advanced and predefined filter rows
    /// with their highlight tokens), the item types looked for, its results and a note.
    /// </summary>
    [Serializable]
    internal class CompleteSearchResult
    {
        internal string SearchSave_Note;
        internal SearchUserControl.SearchType m_SearchType;
        internal Dictionary<MessagingItemType, bool> m_selectedMessagingItemType;
        /// <summary>
        /// Only the first constructor sets this, so it is null for a search built from filter rows.
        /// </summary>
        internal QueryBuilderClass m_objQueryBuilder;
        internal ArrayList m_FilterDetails;
        internal List<string> m_RegexColumnNames;
        internal Dictionary<MessagingItemType, MultimapDictionary> m_HighlightingTokens;
        /// <summary>
        /// Neither constructor sets the result arrays or the note, so they stay null until
        /// assigned.
        /// </summary>
        internal ISearch.Result[] m_MailResult;
        internal ISearch.Result[] m_AttachmentResult;
        internal ISearch.Result[] m_ContactResult;

        internal CompleteSearchResult(string p_strName, Dictionary<MessagingItemType, bool> p_dicSelectedMessagingItemType, SearchUserControl.SearchType p_objSearchType, QueryBuilderClass p_objQueryBuilder)
        {
            m_selectedMessagingItemType = p_dicSelectedMessagingItemType;
            m_SearchType = p_objSearchType;
            m_objQueryBuilder = p_objQueryBuilder;
        }

        /// <summary>
        /// The collections are kept by reference, so later changes the caller makes to them also
        /// show in this saved search.
        /// </summary>
        internal CompleteSearchResult(string p_strName, Dictionary<MessagingItemType, bool> p_dicSelectedMessagingItemType, SearchUserControl.SearchType p_objSearchType, ArrayList p_arrFilterDetails, List<string> p_lstRegexColumnNames, Dictionary<MessagingItemType, MultimapDictionary> p_dicHighlightingTokens)
        {
            m_selectedMessagingItemType = p_dicSelectedMessagingItemType;
            m_SearchType = p_objSearchType;
            m_FilterDetails = p_arrFilterDetails;
            m_RegexColumnNames = p_lstRegexColumnNames;
            m_HighlightingTokens = p_dicHighlightingTokens;
        }
    }
}
