using System;
using System.Collections.Generic;

namespace SelriVel.Tools.SearchUI
{
    /// <summary>
    /// The saved-results file: each saved search by its name.
    /// </summary>
    [Serializable]
    internal class SearchStore
    {
        internal Dictionary<string, CompleteSearchResult> completeSearchResultDictionary;

        /// <summary>
        /// Null starts an empty store.
        /// </summary>
        internal SearchStore(Dictionary<string, CompleteSearchResult> p_dicCompleteSearchResult)
        {
            completeSearchResultDictionary = p_dicCompleteSearchResult ?? new Dictionary<string, CompleteSearchResult>();
        }
    }
}
