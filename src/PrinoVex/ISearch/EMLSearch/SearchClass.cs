/*
 * Runs searches for mail items and attachments over Lucene indexes stored under per-machine
 * folders. SearchDocument finds the index folders named by the machine filters, opens them into
 * one multi-reader searcher, then picks a path by search mode. Exact-match mode builds
 * query-parser text from the sender, recipient and text filters and adds date ranges as separate
 * clauses. Regex mode builds regex queries grouped by conjunction and keeps hits by item type and
 * folder ID. Both paths turn hits into Result objects, deserializing each stored item ID through a
 * binder that limits which types may be created, and can drop duplicates by stored hash.
 */
namespace PrinoVex.ISearch.EMLSearch
{
    using System;

    using System.IO;

    using System.Collections;

    using System.Collections.Generic;

    using System.Reflection;

    using System.Text;


    using Lucene.Net.Documents;

    using Lucene.Net.Store;

    using Lucene.Net.Search;

    using Lucene.Net.Analysis;

    using Lucene.Net.Analysis.Standard;

    using Lucene.Net.Index;

    using Lucene.Net.Util;

    using Contrib.Regex;
    using Lucene.Net.QueryParsers.Classic;
    using static PrinoVex.ISearch.ISearch;

    using System.Linq;

    /// <summary>
    /// Holds the state of one search: each SearchDocument call replaces the analyzer, directory and
    /// searcher fields, and the private search methods read them afterwards.
    /// </summary>
    internal class SearchClass
    {
        /// <summary>
        /// Set once in the constructor to the runtime type name; every log message in the class
        /// starts with it.
        /// </summary>
        private string m_ClassName = null;

        private string m_IndexFolderPath = null;

        /// <summary>
        /// Reassigned for each index folder opened, so after SearchDocument it holds the last
        /// folder that opened. SearchConcept will not search while this is null.
        /// </summary>
        private Lucene.Net.Store.Directory m_Directory = null;

        /// <summary>
        /// Created anew by each SearchDocument call and handed to the query parser in
        /// SearchConcept.
        /// </summary>
        private Analyzer m_Analyzer = null;

        /// <summary>
        /// Searches across every index reader that opened. Both search paths and their hit loops
        /// read documents through it.
        /// </summary>
        private IndexSearcher m_SearcherPM = null;

        private IndexSearcher indexSearcher = null;

        public SearchClass()
        {
            this.m_ClassName = this.GetType().Name;
        }

        #region Private Methods

        /// <summary>
        /// Returns the full paths of every directory named after the mail or attachment index
        /// folder, found anywhere beneath root/&lt;machine name&gt; for each machine-name filter.
        /// For example, the machine value " PC1 " is trimmed to "PC1", and every index-named folder
        /// nested under root\PC1 is collected. Without a MACHINENAME filter the result is an empty
        /// array. After an exception it is null.
        /// </summary>
        private string[] getSearchFolderPath(string rootIndexFolderPath, bool isAttachSearch, Dictionary<SearchFilterItem, ISearch.Filter[]> ObjMultiFilter)
        {
            string[] strFolderList = null;

            string strPath = "";

            string indexFolderName = "";
            ISearch.Filter[] machineFilters = null;

            try
            {
                DirectoryInfo baseIndexDir = new DirectoryInfo(rootIndexFolderPath);

                List<string> directoryPath = new List<string>();

                // Attachment searches and mail searches read separate index folders that share one
                // directory layout.
                if (isAttachSearch)
                {
                    indexFolderName = MessageClass.AttachmentFolder;
                }
                else
                {
                    indexFolderName = MessageClass.MailFolderName;
                }

                // Only machine-name filters choose folders. Any other filter key is ignored here.
                if (ObjMultiFilter != null && ObjMultiFilter.Count > 0 && ObjMultiFilter.ContainsKey(SearchFilterItem.MACHINENAME))
                {
                    machineFilters = ObjMultiFilter[SearchFilterItem.MACHINENAME];

                    if (machineFilters != null && machineFilters.Length > 0)
                    {
                        for (int i = 0; i < machineFilters.Length; i++)
                        {
                            if (machineFilters[i] != null && machineFilters[i].Operand2 != null)
                            {
                                // The trimmed value is written back into the caller's filter, so
                                // later readers of the dictionary see it trimmed.
                                machineFilters[i].Operand2 = machineFilters[i].Operand2.Trim();

                                strPath = Path.Combine(rootIndexFolderPath, machineFilters[i].Operand2);

                                if (System.IO.Directory.Exists(strPath))
                                {
                                    DirectoryInfo machineDirInfo = new DirectoryInfo(strPath);

                                    // The folder name is used as a search pattern over the whole
                                    // subtree below the machine folder, so index folders nested at
                                    // any depth are found.
                                    foreach (DirectoryInfo dirInfo in machineDirInfo.GetDirectories(indexFolderName, SearchOption.AllDirectories))
                                    {                                        
                                        // Two machine filters naming the same machine would
                                        // otherwise add the same folders twice and open each index
                                        // twice.
                                        if (!directoryPath.Contains(dirInfo.FullName))
                                        {
                                            directoryPath.Add(dirInfo.FullName);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                strFolderList = directoryPath.ToArray();
            }
            catch (Exception ex)
            {
                // The variable still holds null here. When SearchDocument then reads its Length,
                // its outer catch logs the error and the search returns null.
                MessageClass.ObjLogger.Error(this.m_ClassName + " -> getIndexFolderPath ->" + ex.StackTrace + ex.Message);
            }
            return strFolderList;
        }

        #endregion Private Methods

        #region Internal Methods

        /// <summary>
        /// Entry point for one search. It stores the root path, builds the analyzer and searcher
        /// over every index folder found, and then runs the exact-match or regex path. Any mode
        /// other than these two, a missing root folder, or an error all give null.
        /// </summary>
        internal Result[] SearchDocument(SearchParams p_Params, bool isAttachSearch)
        {
            Result[] results = null;

            try
            {
                this.m_IndexFolderPath = p_Params.IndexPath;

                // A missing root is logged as information, not as an error, and returns null
                // before any field other than the root path changes.
                if (!System.IO.Directory.Exists(this.m_IndexFolderPath))
                {
                    MessageClass.ObjLogger.Info("Folder does not exist:: " + this.m_IndexFolderPath);

                    return results;
                }

                this.m_Analyzer = new StandardAnalyzer(LuceneVersion.LUCENE_30);

                string[] searchFolderPaths = this.getSearchFolderPath(this.m_IndexFolderPath, isAttachSearch, p_Params.DicFilterObj);

                IndexReader[] readers = new IndexReader[searchFolderPaths.Length];

                for (int i = 0; i < searchFolderPaths.Length; i++)
                {
                    try
                    {
                        // A path that is blank after trimming is skipped and its reader slot stays
                        // null.
                        if (searchFolderPaths[i].Trim().Length > 0)
                        {
                            var dirInfo = new System.IO.DirectoryInfo(searchFolderPaths[i]);

                            // Each pass overwrites the field. Only the last directory that opened
                            // remains referenced here; its readers stay in the array.
                            this.m_Directory = FSDirectory.Open(dirInfo);

                            readers[i] = DirectoryReader.Open(m_Directory);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A folder that fails to open is logged and leaves a null slot, so the
                        // other folders are still searched.
                        MessageClass.ObjLogger.Error(this.m_ClassName + " -> SearchDocument ->" + ex.StackTrace + ex.Message);
                    }
                }

                // Null slots from skipped or failed folders are removed first. With no folder
                // opened, the MultiReader is empty and m_Directory keeps its previous value, which
                // is null on a fresh instance.
                this.m_SearcherPM = new IndexSearcher(new MultiReader(readers.Where(r => r != null).ToArray()));

                // Exact-match and regex searches both reuse the same dictionary of filters and the
                // same duplicate flag.
                if (p_Params.objSearchMode == SearchMode.EXACTMATCH)
                {
                    results = this.SearchConcept(p_Params.DicFilterObj, isAttachSearch, p_Params.RemoveDuplicateResults);
                }
                else if (p_Params.objSearchMode == SearchMode.REGULAREXPRESSION)
                {
                    results = SearchConceptForRegularExpression(p_Params.DicFilterObj, isAttachSearch, p_Params.RemoveDuplicateResults);
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(this.m_ClassName + " -> SearchDocument ->" + ex.StackTrace + ex.Message);
            }

            return results;
        }

        #endregion Internal Methods

        #region Search Methods

        /// <summary>
        /// Builds one required group of field:"phrase" clauses from the filters under one key, in
        /// the form " +( (f:"v1")+  (f:"v2") )  ". An empty StringBuilder comes back when the key
        /// is absent, maps to null, or maps to an empty array, so callers can append the result
        /// without checking it.
        /// </summary>
        private StringBuilder preparePartialQuery(Dictionary<SearchFilterItem, ISearch.Filter[]> ObjMultiFilter, SearchFilterItem filterType)
        {
            StringBuilder query = new StringBuilder();

            ISearch.Filter[] partialFilters = null;

            try
            {
                if (ObjMultiFilter != null && ObjMultiFilter.Count > 0 && ObjMultiFilter.ContainsKey(filterType))
                {
                    if (ObjMultiFilter[filterType] != null)
                    {
                        partialFilters = ObjMultiFilter[filterType];

                        if (partialFilters != null && partialFilters.Length > 0)
                        {
                            // The leading plus makes the whole group required within the final
                            // query.
                            query.Append(" +(");

                            for (int i = 0; i < partialFilters.Length; i++)
                            {
                                if (partialFilters[i] != null && partialFilters[i].Operand1 != null && partialFilters[i].Operand2 != null)
                                {
                                    // Colons are trimmed from the value's ends. Operand2 is
                                    // rewritten in place. The value is one phrase with its query
                                    // syntax escaped, so a full name or a syntax character in it
                                    // stays part of the value.
                                    partialFilters[i].Operand2 = partialFilters[i].Operand2.Trim();

                                    partialFilters[i].Operand2 = partialFilters[i].Operand2.Trim(new char[] { ':' });

                                    query.Append(" (" + partialFilters[i].Operand1 + ":\"" + QueryParserBase.Escape(partialFilters[i].Operand2) + "\")");

                                    // After each clause, And appends "+ ", which the parser reads
                                    // as a required marker on the next clause. Or appends spaces,
                                    // leaving the next clause optional. None appends nothing.
                                    if (partialFilters[i].Conjuntion != Conjuntions.None)
                                    {
                                        if (partialFilters[i].Conjuntion == Conjuntions.And)
                                        {
                                            query.Append("+ ");
                                        }
                                        else
                                        {
                                            query.Append("  ");
                                        }
                                    }
                                }
                            }

                            // The last filter's And marker would otherwise sit in front of the
                            // closing parenthesis with no clause to apply to, so trailing spaces
                            // and pluses are stripped first.
                            string tempquery = query.ToString();

                            tempquery = tempquery.TrimEnd();

                            tempquery = tempquery.TrimEnd(new char[] { '+' });

                            query = new StringBuilder(tempquery);

                            // The trailing spaces separate this group from whatever the caller
                            // appends next.
                            query.Append(" )  ");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(this.m_ClassName + " - > preparePartialQuery - > " + ex.StackTrace + ex.Message);
            }

            return query;
        }

        /// <summary>
        /// Puts a backslash before each query-syntax character listed below.
        /// </summary>
        private string replaceSpecialChar(string searchText)
        {
            try
            {
                // The backslash comes first in the list. If it came later, it would double the
                // backslashes already added: "a+b" gives "a\+b" in this order but "a\\+b" if '+'
                // were escaped first.
                string[] SpecialChars = new string[] { "\\", "+", "-", "&", "|", "!", "(", ")", "{", "}", "[", "]", "^", "~", "*", "?", ":" };

                foreach (string specialChar in SpecialChars)
                {
                    if (searchText.Contains(specialChar))
                    {
                        searchText = searchText.Replace(specialChar, "\\" + specialChar);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(this.m_ClassName + " - > replaceSpecialChar - > " + ex.StackTrace + ex.Message);
            }

            return searchText;
        }

        /// <summary>
        /// Exact-match search. It concatenates the sender group, the recipient group and a text
        /// group into query-parser text, parses that text into one MUST clause, and adds each date
        /// filter as its own MUST range clause next to it. It then searches, optionally drops
        /// duplicates, and returns the results. It returns null when the directory or searcher is
        /// missing, when there are no hits, when a stop is requested, or on error.
        /// </summary>
        private Result[] SearchConcept(Dictionary<SearchFilterItem, ISearch.Filter[]> ObjMultiFilter, bool IsAttachmentSearch, bool RemoveDuplicates)
        {
            QueryParser parser = null;

            StringBuilder query = new StringBuilder();

            Result[] objResults = null;

            ISearch.Filter[] objFilters = null;

            List<string> SearchResults = null;

            ArrayList resultList = null;

            try
            {
                // Both fields come from SearchDocument. Without them no query is built.
                if (this.m_Directory != null && this.m_SearcherPM != null)
                {
                    // When the dictionary is not empty, the indexer requires the SEARCHQUERY key.
                    // If that key is missing, the outer catch logs the error and the method
                    // returns null.
                    if (ObjMultiFilter != null && ObjMultiFilter.Count > 0 && ObjMultiFilter[SearchFilterItem.SEARCHQUERY] != null)
                    {
                        objFilters = ObjMultiFilter[SearchFilterItem.SEARCHQUERY];
                    }

                    // An empty default field is used, so every clause the builder writes names its
                    // field explicitly as Operand1:value.
                    parser = new QueryParser(LuceneVersion.LUCENE_30, "", this.m_Analyzer);

                    query = preparePartialQuery(ObjMultiFilter, SearchFilterItem.SENDERSEARCHQUERY);
                    query.Append(preparePartialQuery(ObjMultiFilter, SearchFilterItem.RECIEVERSEARCHQUERY));

                    // Opens the text group that the loop below fills. The group is closed after
                    // the loop and dropped again if it ends with no field clause.
                    query.Append(" + (");

                    // Offset just past " + (". The check after the loop reads the text group from
                    // here and cuts the query back to this point.
                    int textGroupStart = query.Length;

                    // Date filters go straight into this query as MUST clauses. The parsed text is
                    // added as one more MUST clause.
                    BooleanQuery boolQuery = new BooleanQuery();

                    if (objFilters != null && objFilters.Length > 0)
                    {
                        // The last filter's conjunction is forced to None on the caller's array,
                        // so no required marker dangles after the last clause and any open And
                        // group gets closed. The last element must not be null.
                        objFilters[objFilters.Length - 1].Conjuntion = Conjuntions.None;

                        // True while a " (+" group opened for a run of And filters is still
                        // waiting for the ") " written further down.
                        bool IsBraceStarted = false;

                        for (int i = 0; i < objFilters.Length; i++)
                        {
                            if (objFilters[i] != null && objFilters[i].Operand1 != null && objFilters[i].Operand2 != null)
                            {
                                //Append ( ( bracket with + sign for consequtive  AND Conjution and 
                                //If Brace is not already added 
                                if (objFilters.Length > 0 && objFilters[i].Conjuntion == Conjuntions.And && !IsBraceStarted)
                                {
                                    query.Append(" (+");

                                    IsBraceStarted = true;
                                }

                                if (objFilters[i].Type == SearchType.Text)
                                {
                                    objFilters[i].Operand2 = objFilters[i].Operand2.Trim();

                                    int j = 0;

                                    // Chooses whose conjunction decides the joiner: the previous
                                    // filter's, or, for the first filter, its own.
                                    if (i == 0)
                                    {
                                        j = i;
                                    }
                                    else
                                    {
                                        j = i - 1;
                                    }

                                    // When the chosen filter is And, any plus already written is
                                    // stripped and " +" is written once, so this clause is
                                    // required without a doubled "++". Or writes only a space, so
                                    // the clause stays optional.
                                    if (objFilters[j].Conjuntion != Conjuntions.None)
                                    {
                                        if (objFilters[j].Conjuntion == Conjuntions.And)
                                        {
                                            var temp_Query = query.ToString();

                                            temp_Query = temp_Query.TrimEnd(new char[] { '+' });

                                            query = new StringBuilder(temp_Query);

                                            query.Append(" +");
                                        }
                                        else
                                        {
                                            query.Append(" ");
                                        }
                                    }

                                    // Splits the value into bare words and whole quoted phrases,
                                    // with special characters already turned into spaces.
                                    List<string> strSearchString = SplitWordsBySpace(objFilters[i].Operand2);

                                    if (strSearchString != null && strSearchString.Count > 0)
                                    {
                                        // Several words are wrapped together so that a preceding
                                        // required marker applies to the whole set.
                                        if (strSearchString.Count > 1)
                                        {
                                            query.Append("(");
                                        }

                                        foreach (string searchWord in strSearchString)
                                        {
                                            try
                                            {
                                                // A quoted phrase becomes a required clause inside
                                                // the word group. The asterisks sit inside the
                                                // phrase quotes, so they are not a wildcard pattern
                                                // here.
                                                if (searchWord.StartsWith("\"") && searchWord.EndsWith("\""))
                                                {
                                                    if (!string.IsNullOrEmpty(searchWord.Trim(new char[] { '"' }).Trim()))
                                                    {
                                                        query.Append("(+" + objFilters[i].Operand1 + ":\"*" + searchWord.Trim(new char[] { '"' }).Trim() + "*\")");
                                                    }
                                                }
                                                else
                                                {
                                                    // A bare word becomes an optional *word* wildcard
                                                    // clause. For example, the value hello "big world"
                                                    // becomes ( (body:*hello*)(+body:"*big world*")).
                                                    query.Append(" (" + objFilters[i].Operand1 + ":*" + searchWord.Trim(new char[] { '"' }) + "*)");
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                MessageClass.ObjLogger.Debug(this.m_ClassName + " - > SearchConcept - > " + ex.StackTrace + ex.Message);
                                            }
                                        }

                                        if (strSearchString.Count > 1)
                                        {
                                            query.Append(")");
                                        }
                                    }
                                }
                                else if (objFilters[i].Operand3 != null && objFilters[i].Type == SearchType.Date)
                                {
                                    // Renders the start date as the digit string that DateTools
                                    // produces at millisecond resolution. Operand3 holds the end
                                    // date.
                                    string tempDateFrom = DateTools.DateToString(Convert.ToDateTime(objFilters[i].Operand2), DateResolution.MILLISECOND);

                                    long dateValue = 0;

                                    // Both bounds are widened by one unit of the last digit, so a
                                    // stored value at exactly either end still falls inside. For
                                    // example, a start ending in ...1000 becomes ...0999, and an
                                    // end ending in ...5000 becomes ...5001.
                                    if (long.TryParse(tempDateFrom, out dateValue))
                                    {
                                        tempDateFrom = Convert.ToString(dateValue - 1);
                                    }

                                    string tempDateTo = DateTools.DateToString(Convert.ToDateTime(objFilters[i].Operand3), DateResolution.MILLISECOND);

                                    if (long.TryParse(tempDateTo, out dateValue))
                                    {
                                        tempDateTo = Convert.ToString(dateValue + 1);
                                    }

                                    Term lowerTerm = new Term(objFilters[i].Operand1, tempDateFrom + "*");

                                    Term upperTerm = new Term(objFilters[i].Operand1, tempDateTo + "*");

                                    // The trailing asterisk becomes part of the literal bound
                                    // string. A term range does not treat it as a wildcard. Both
                                    // ends are inclusive.
                                    Query dateRangeQuery = TermRangeQuery.NewStringRange(objFilters[i].Operand1, tempDateFrom + "*", tempDateTo + "*", true, true);

                                    boolQuery.Add(dateRangeQuery, Lucene.Net.Search.Occur.MUST);
                                }

                                // Closes the And group when an And run ends. For example, with A
                                // And, B And and C (forced to None), the text group becomes "(+A
                                // +B +C)", so C is required along with the run before it.
                                if (objFilters.Length > 0 && i > 0 && objFilters[i - 1].Conjuntion == Conjuntions.And && objFilters[i].Conjuntion != Conjuntions.And)
                                {
                                    query.Append(") ");

                                    IsBraceStarted = false;
                                }
                            }
                        }
                    }

                    try
                    {
                        // A trailing plus left by an And conjunction would have nothing to apply
                        // to before the closing parenthesis. The catch discards any error and
                        // keeps the untrimmed text.
                        string trimmedQuery = query.ToString();

                        trimmedQuery = trimmedQuery.TrimEnd();

                        trimmedQuery = trimmedQuery.TrimEnd(new char[] { '+' });

                        query = new StringBuilder(trimmedQuery);
                    }
                    catch (Exception)
                    {
                    }

                    // Closes the text group opened by " + (".
                    query.Append(")");

                    // A text group left with no field clause (only date filters) is dropped, so
                    // that the sender and recipient groups before it still parse.
                    if (query.ToString(textGroupStart, query.Length - textGroupStart).IndexOf(':') < 0)
                    {
                        // The trims above stop at the "(" just before textGroupStart, so the
                        // offset still points inside this text and the cut removes exactly the " +
                        // (" that opened the group.
                        query.Length = textGroupStart - " + (".Length;
                    }

                    try
                    {
                        // Every bare word is written as *word*. The classic parser rejects a
                        // leading wildcard unless this is enabled.
                        parser.AllowLeadingWildcard = true;

                        Query tempQuery = parser.Parse(query.ToString());

                        // A parse failure is logged only at Debug level. The search then runs with
                        // only the date range clauses, or with an empty query if there are none.
                        boolQuery.Add(tempQuery, Lucene.Net.Search.Occur.MUST);
                    }
                    catch (Exception ex)
                    {
                        MessageClass.ObjLogger.Debug(this.m_ClassName + " - > SearchConcept - > " + ex.StackTrace + ex.Message);
                    }

                    // The limit is a static setting, so raising it to the maximum affects every
                    // BooleanQuery in the process. Wildcard terms can expand into many clauses
                    // when the query is rewritten.
                    BooleanQuery.MaxClauseCount = int.MaxValue;

                    // The stop flag is checked before the search and again for each hit. Either
                    // check returns null, dropping any results already collected.
                    if (EMLSearch.m_StopSearch)
                        return null;

                    // At most one million top hits are fetched. Any hits beyond that are not
                    // returned.
                    ScoreDoc[] hits = this.m_SearcherPM.Search(boolQuery, 1000000).ScoreDocs;

                    int countOfResults = hits.Length;

                    if (countOfResults > 0)
                    {
                        SearchResults = new List<string>();

                        resultList = new ArrayList();

                        foreach (ScoreDoc hit in hits)
                        {
                            try
                            {
                                if (EMLSearch.m_StopSearch)
                                    return null;

                                Document hitDocument = this.m_SearcherPM.Doc(hit.Doc);

                                object ItemIDObj = null;

                                string MD5 = null;

                                // The stored hash field is used as the duplicate key. The same
                                // value fills both Result.MD5 and Result.EMLHashCode.
                                MD5 = System.Convert.ToString(hitDocument.Get(MessageClass.EMLHashCode));

                                // Rebuilds the stored item ID object from the DocID binary field.
                                // A missing field or a disallowed type throws, and the per-hit
                                // catch drops that hit.
                                ItemIDObj = this.ByteArrayToObject(hitDocument.GetBinaryValue(MessageClass.DocID));

                                // Mail searches leave out hits whose item ID is an AttachmentID.
                                // Attachment searches keep both kinds.
                                if (!IsAttachmentSearch && ItemIDObj.GetType() == typeof(TORTEZA.SysMessagingItems.AttachmentID))
                                {
                                    continue;
                                }

                                // Duplicates are removed only when requested and only among hits
                                // that have a hash. Hits without a hash are always kept.
                                if (!string.IsNullOrEmpty(MD5))
                                {
                                    if (RemoveDuplicates)
                                    {
                                        if (!(SearchResults.Contains(MD5)))
                                        {
                                            SearchResults.Add(MD5);

                                            AddResult(ref resultList, hitDocument, ItemIDObj, MD5);
                                        }
                                    }
                                    else
                                    {
                                        AddResult(ref resultList, hitDocument, ItemIDObj, MD5);
                                    }
                                }
                                else
                                {
                                    AddResult(ref resultList, hitDocument, ItemIDObj, MD5);
                                }
                            }
                            catch (Exception ex)
                            {
                                MessageClass.ObjLogger.Error(this.m_ClassName + " - > SearchConcept - > " + ex.StackTrace + ex.Message);
                            }
                        }

                        objResults = null;

                        // The array is built only when the search returned hits. Zero hits give
                        // null, but hits that were all filtered out give an empty array.
                        objResults = new Result[resultList.Count];

                        if (resultList != null)
                        {
                            resultList.CopyTo(objResults);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(this.m_ClassName + " - > SearchConcept - > " + ex.StackTrace + ex.Message);
            }
            finally
            {
                parser = null;

                query = null;

                objFilters = null;

                resultList = null;

                SearchResults = null;

                resultList = null;
            }

            return objResults;
        }

        /// <summary>
        /// Like the ArrayList overload, but it does its own duplicate check against the hash list
        /// and deserializes the item ID from the document. With RemoveDuplicates off, every call
        /// adds a Result.
        /// </summary>
        private void AddResult(ref List<string> SearchResultsItemIDsList, ref List<Result> SearchResult, Document doc, string MD5, bool RemoveDuplicates)
        {
            Result objResult = null;

            try
            {
                objResult = new Result();

                if (RemoveDuplicates)
                {
                    if (!(SearchResultsItemIDsList.Contains(MD5)))
                    {
                        SearchResultsItemIDsList.Add(MD5);

                        objResult.ItemID = ByteArrayToObject(doc.GetBinaryValue(MessageClass.DocID));

                        objResult.FilePath = doc.Get(MessageClass.FilePath);

                        objResult.EMLHashCode = doc.Get(MessageClass.EMLHashCode);

                        objResult.MD5 = MD5;

                        SearchResult.Add(objResult);
                    }
                }
                else
                {
                    objResult.ItemID = ByteArrayToObject(doc.GetBinaryValue(MessageClass.DocID));

                    objResult.FilePath = doc.Get(MessageClass.FilePath);

                    objResult.EMLHashCode = doc.Get(MessageClass.EMLHashCode);

                    objResult.MD5 = MD5;

                    SearchResult.Add(objResult);
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(this.m_ClassName + " - > SearchConcept - > " + ex.StackTrace + ex.Message);
            }
            finally
            {
                objResult = null;
                MD5 = null;
            }
        }

        /// <summary>
        /// Regex search. It reads the item type from the first sender filter and the folder IDs
        /// from the recipient filters. It splits the query filters into an all-must-match group and
        /// an any-may-match group, searches each group separately, and returns the AND hits
        /// followed by the OR hits. For example, r1 And, r2 And and r3 Or return the documents
        /// matching r1 and r2, plus those matching r3 alone.
        /// </summary>
        private Result[] SearchConceptForRegularExpression(Dictionary<SearchFilterItem, ISearch.Filter[]> ObjMultiFilter, bool IsAttachmentSearch, bool RemoveDuplicates)
        {
            List<Query> AndConjunctionQueries = null;

            List<Query> ORConjunctionQueries = null;

            List<string> SearchFolderIDsList = null;

            List<string> SearchResults = new List<string>();

            Result[] AndConjunctionResults = null;

            Result[] ORConjunctionResults = null;

            Result[] MergerdResults = null;

            BooleanQuery AndConjunctionBooleanQuery = null;

            BooleanQuery ORConjunctionBooleanQuery = null;

            MessagingItemType itemType = MessagingItemType.NONE;

            try
            {
                // In this mode the sender key carries the item type name in the first filter's
                // Operand2. If the key is missing or its array is empty, the catch logs the error
                // and the method returns null.
                ISearch.Filter[] objFilters = ObjMultiFilter[SearchFilterItem.SENDERSEARCHQUERY];

                itemType = this.GetItemType(objFilters[0].Operand2);

                // In this mode the recipient filters carry folder IDs instead of addresses.
                SearchFolderIDsList = GetListOfFolderIDsInwhichToSearch(ObjMultiFilter);

                GetAllFieldQueryConjunctionWise(ObjMultiFilter, out AndConjunctionQueries, out ORConjunctionQueries);

                // Each MUST clause must match, while a query made only of SHOULD clauses needs at
                // least one clause to match.
                AndConjunctionBooleanQuery = GetBooleanQueryObject(AndConjunctionQueries, Occur.MUST);

                ORConjunctionBooleanQuery = GetBooleanQueryObject(ORConjunctionQueries, Occur.SHOULD);

                // Both searches share one hash list, so with RemoveDuplicates on, a hit already
                // returned by the AND search is not repeated by the OR search.
                AndConjunctionResults = GetSearchResults(AndConjunctionBooleanQuery, SearchFolderIDsList, IsAttachmentSearch, itemType, ref SearchResults, RemoveDuplicates);

                ORConjunctionResults = GetSearchResults(ORConjunctionBooleanQuery, SearchFolderIDsList, IsAttachmentSearch, itemType, ref SearchResults, RemoveDuplicates);

                MergerdResults = MergeResults(AndConjunctionResults, ORConjunctionResults);
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(this.m_ClassName + "->SearchConceptForRegularExpression:: Message:'" + ex.Message + "'");

                MessageClass.ObjLogger.Error(this.m_ClassName + "->SearchConceptForRegularExpression:: StackTrace:'" + ex.Message + "'");
            }
            finally
            {
                AndConjunctionQueries = null;
                ORConjunctionQueries = null;
                SearchFolderIDsList = null;
                SearchResults = null;
                AndConjunctionQueries = null;
                ORConjunctionQueries = null;
                AndConjunctionResults = null;
                ORConjunctionResults = null;
                AndConjunctionBooleanQuery = null;
                ORConjunctionBooleanQuery = null;
                ObjMultiFilter = null;
            }

            return MergerdResults;
        }

        /// <summary>
        /// Maps a name to MAIL, CONTACTITEM or ATTACHMENT, ignoring case, and maps any other name
        /// to NONE. A null name throws, which the caller's catch turns into a null result.
        /// </summary>
        private MessagingItemType GetItemType(string itemType)
        {
            MessagingItemType messagingItemType = MessagingItemType.NONE;

            if (itemType.ToLower() ==
                (MessagingItemType.MAIL).ToString().ToLower())
            {
                messagingItemType = MessagingItemType.MAIL;
            }
            else if (itemType.ToLower() ==
                (MessagingItemType.CONTACTITEM).ToString().ToLower())
            {
                messagingItemType = MessagingItemType.CONTACTITEM;
            }
            else if (itemType.ToLower() ==
                (MessagingItemType.ATTACHMENT).ToString().ToLower())
            {
                messagingItemType = MessagingItemType.ATTACHMENT;
            }

            return messagingItemType;
        }

        /// <summary>
        /// Collects the distinct Operand2 values of the recipient filters, in their order. A
        /// missing key gives an empty list, which makes GetSearchResults reject every hit. A null
        /// filter element ends the scan with the values collected so far.
        /// </summary>
        private List<string> GetListOfFolderIDsInwhichToSearch(Dictionary<SearchFilterItem, ISearch.Filter[]> ObjMultiFilter)
        {
            List<string> SearchFolderIDsList = new List<string>();

            try
            {
                if (ObjMultiFilter != null && ObjMultiFilter.Count > 0 && ObjMultiFilter.ContainsKey(SearchFilterItem.RECIEVERSEARCHQUERY))
                {
                    ISearch.Filter[] folderIds = ObjMultiFilter[SearchFilterItem.RECIEVERSEARCHQUERY];

                    if (folderIds != null && folderIds.Length > 0)
                    {
                        foreach (ISearch.Filter objFilter in folderIds)
                        {
                            if (!SearchFolderIDsList.Contains(objFilter.Operand2))
                            {
                                SearchFolderIDsList.Add(objFilter.Operand2);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(this.m_ClassName + "->GetListOfFolderIDsInwhichToSearch:: Message:'" + ex.Message + "'");

                MessageClass.ObjLogger.Error(this.m_ClassName + "->GetListOfFolderIDsInwhichToSearch:: StackTrace:'" + ex.Message + "'");
            }
            finally
            {
                ObjMultiFilter = null;
            }

            return SearchFolderIDsList;
        }

        /// <summary>
        /// Runs one conjunction query and keeps the hits whose stored item type equals itemType,
        /// ignoring case, and whose folder ID is in the list. It then applies the attachment and
        /// duplicate rules that SearchConcept uses. It returns null for a query with no clauses,
        /// for no kept hits, on a stop request, or on error.
        /// </summary>
        private Result[] GetSearchResults(BooleanQuery ConjunctionBooleanQuery, List<string> SearchFolderIDsList, bool IsAttachmentSearch, MessagingItemType itemType, ref List<string> SearchResultsItemIDsList, bool RemoveDuplicates)
        {
            Result[] ConjunctionResults = null;

            ArrayList ConjunctionResultsAL = new ArrayList();

            try
            {
                // An empty BooleanQuery, for example when no filter used this conjunction, skips
                // the search and returns null.
                if (ConjunctionBooleanQuery != null && ConjunctionBooleanQuery.Clauses != null && ConjunctionBooleanQuery.Clauses.Count > 0)
                {
                    // Creating the list through the ref parameter lets the caller's next search
                    // see the hashes already added.
                    if (SearchResultsItemIDsList == null)
                    {
                        SearchResultsItemIDsList = new List<string>();
                    }

                    ScoreDoc[] hits = this.m_SearcherPM.Search(ConjunctionBooleanQuery, 1000000).ScoreDocs;

                    if (hits != null && hits.Length > 0)
                    {
                        foreach (ScoreDoc hit in hits)
                        {
                            if (EMLSearch.m_StopSearch)
                                return null;

                            Document hitDocument = this.m_SearcherPM.Doc(hit.Doc);

                            string folderID = (hitDocument.Get(MessageClass.FolderID));

                            string ItemType = (hitDocument.Get(MessageClass.ItemType));

                            // With itemType NONE, only documents whose type field reads "none" in
                            // any case pass this check.
                            if (ItemType != null && (ItemType.ToLower() == (itemType).ToString().ToLower())
                                        && SearchFolderIDsList.Contains(folderID))
                            {
                                string MailID = (hitDocument.Get(MessageClass.MailID));

                                object ItemIDObj = this.ByteArrayToObject(hitDocument.GetBinaryValue(MessageClass.DocID));

                                object MD5Obj = hitDocument.Get(MessageClass.EMLHashCode);

                                string MD5 = System.Convert.ToString(MD5Obj);

                                if (IsAttachmentSearch || ItemIDObj.GetType() != typeof(TORTEZA.SysMessagingItems.AttachmentID))
                                {
                                    if (!string.IsNullOrEmpty(MD5))
                                    {
                                        if (RemoveDuplicates)
                                        {
                                            if (!(SearchResultsItemIDsList.Contains(MD5)))
                                            {
                                                SearchResultsItemIDsList.Add(MD5);

                                                AddResult(ref ConjunctionResultsAL, hitDocument, ItemIDObj, MD5);
                                            }
                                        }
                                        else
                                        {
                                            AddResult(ref ConjunctionResultsAL, hitDocument, ItemIDObj, MD5);
                                        }
                                    }
                                    else
                                    {
                                        AddResult(ref ConjunctionResultsAL, hitDocument, ItemIDObj, MD5);
                                    }
                                }
                            }
                        }

                        // Unlike SearchConcept, no empty array comes back here. When no hit passes
                        // the checks, the result is null.
                        if (ConjunctionResultsAL != null && ConjunctionResultsAL.Count > 0)
                        {
                            ConjunctionResults = new Result[ConjunctionResultsAL.Count];

                            ConjunctionResultsAL.CopyTo(ConjunctionResults, 0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(this.m_ClassName + "->GetSearchResults:: Message:'" + ex.Message + "'");

                MessageClass.ObjLogger.Error(this.m_ClassName + "->GetSearchResults:: StackTrace:'" + ex.Message + "'");
            }
            finally
            {
                ConjunctionBooleanQuery = null;
                SearchFolderIDsList = null;
            }

            return ConjunctionResults;
        }

        /// <summary>
        /// Builds one Result from an item ID that is already deserialized and from the stored path
        /// and hash fields. On failure it logs the error and adds nothing.
        /// </summary>
        private void AddResult(ref ArrayList tempResults, Document hitDocument, object ItemIDObj, string MD5)
        {
            string MethodName = "AddResult";

            Result objResult = null;

            try
            {
                objResult = new Result();

                objResult.ItemID = ItemIDObj;

                objResult.FilePath = hitDocument.Get(MessageClass.FilePath);

                objResult.EMLHashCode = hitDocument.Get(MessageClass.EMLHashCode);

                objResult.MD5 = MD5;

                tempResults.Add(objResult);
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(this.m_ClassName + "->" + MethodName + ":: Message:'" + ex.Message + "'");

                MessageClass.ObjLogger.Error(this.m_ClassName + "->" + MethodName + ":: StackTrace:'" + ex.Message + "'");
            }
            finally
            {
                objResult = null;
            }
        }

        /// <summary>
        /// Concatenates AND results and then OR results into a new array. For example, 3 AND and 2
        /// OR results give 5 entries, with the OR results at indices 3 and 4. When either side is
        /// null or empty, the other array itself is returned, and when both are null the result is
        /// null.
        /// </summary>
        private Result[] MergeResults(Result[] ANDConjunctionResults, Result[] ORConjunctionResults)
        {
            Result[] MergedResults = null;

            int arrLength = 0;

            try
            {
                if (ANDConjunctionResults != null && ANDConjunctionResults.Length > 0)
                {
                    arrLength = ANDConjunctionResults.Length;
                }

                if (ORConjunctionResults != null && ORConjunctionResults.Length > 0)
                {
                    if (arrLength == 0)
                    {
                        MergedResults = ORConjunctionResults;
                    }
                    else
                    {
                        arrLength += ORConjunctionResults.Length;

                        MergedResults = new Result[arrLength];

                        ANDConjunctionResults.CopyTo(MergedResults, 0);

                        ORConjunctionResults.CopyTo(MergedResults, ANDConjunctionResults.Length);
                    }
                }
                else
                {
                    // Reached when there are no OR results. An empty AND array comes back as that
                    // same empty array, not as null.
                    MergedResults = ANDConjunctionResults;
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(this.m_ClassName + "->MergeResults:: Message:'" + ex.Message + "'");

                MessageClass.ObjLogger.Error(this.m_ClassName + "->MergeResults:: StackTrace:'" + ex.Message + "'");
            }
            finally
            {
                ANDConjunctionResults = null;
                ORConjunctionResults = null;
            }

            return MergedResults;
        }

        /// <summary>
        /// Wraps each query with the same Occur, so that the result matches a document when all
        /// clauses match (MUST) or when any clause matches (SHOULD). A null or empty list gives an
        /// empty BooleanQuery, which GetSearchResults skips.
        /// </summary>
        private BooleanQuery GetBooleanQueryObject(List<Query> ConjunctionQueries, Occur conjunctionType)
        {
            BooleanQuery ConjunctionBooleanQuery = new BooleanQuery();

            try
            {
                if (ConjunctionQueries != null && ConjunctionQueries.Count > 0)
                {
                    foreach (Query queryObj in ConjunctionQueries)
                    {
                        try
                        {
                            // A query that cannot be added is logged and skipped, and the rest are
                            // still added.
                            ConjunctionBooleanQuery.Add(queryObj, conjunctionType);
                        }
                        catch (Exception ex)
                        {
                            MessageClass.ObjLogger.Error(this.m_ClassName + "->GetBooleanQueryObject:: foreach:: Message:'" + ex.Message + "'");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(this.m_ClassName + "->GetBooleanQueryObject:: Message:'" + ex.Message + "'");

                MessageClass.ObjLogger.Error(this.m_ClassName + "->GetBooleanQueryObject:: StackTrace:'" + ex.Message + "'");
            }
            finally
            {
                ConjunctionQueries = null;
            }

            return ConjunctionBooleanQuery;
        }

        /// <summary>
        /// Sorts the SEARCHQUERY filters into an And list and an Or list, building a regex query
        /// for each filter. Both lists are assigned before the try, so callers get non-null lists
        /// even after an error.
        /// </summary>
        private void GetAllFieldQueryConjunctionWise(Dictionary<SearchFilterItem, ISearch.Filter[]> ObjMultiFilter, out List<Query> AndConjunctionQueries, out List<Query> ORConjunctionQueries)
        {
            AndConjunctionQueries = new List<Query>();

            ORConjunctionQueries = new List<Query>();

            try
            {
                if (ObjMultiFilter != null && ObjMultiFilter.Count > 0 && ObjMultiFilter.ContainsKey(SearchFilterItem.SEARCHQUERY))
                {
                    ISearch.Filter[] SearchQueryObjFilters = ObjMultiFilter[SearchFilterItem.SEARCHQUERY];

                    if (SearchQueryObjFilters != null && SearchQueryObjFilters.Length > 0)
                    {
                        foreach (ISearch.Filter objFilter in SearchQueryObjFilters)
                        {
                            // None joins the Or list. Since the last filter often carries None, a
                            // filter that stands alone is treated as an alternative.
                            if (objFilter.Conjuntion == Conjuntions.And)
                            {
                                Query tempQuery = this.GetRegexQueryObject(objFilter.Operand1, objFilter.Operand2);

                                AndConjunctionQueries.Add(tempQuery);
                            }
                            else if (objFilter.Conjuntion == Conjuntions.Or || objFilter.Conjuntion == Conjuntions.None)
                            {
                                Query tempQuery = this.GetRegexQueryObject(objFilter.Operand1, objFilter.Operand2);

                                ORConjunctionQueries.Add(tempQuery);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(this.m_ClassName + "->GetAllFieldQueryConjunctionWise:: Message:'" + ex.Message + "'");

                MessageClass.ObjLogger.Error(this.m_ClassName + "->GetAllFieldQueryConjunctionWise:: StackTrace:'" + ex.Message + "'");
            }
            finally
            {
                ObjMultiFilter = null;
            }
        }

        /// <summary>
        /// Builds a regex query whose expression is matched against the indexed terms of Field, not
        /// against the raw stored text. Returns null if construction throws.
        /// </summary>
        private Query GetRegexQueryObject(string Field, string Expression)
        {
            Query query = null;

            try
            {
                Term term = new Term(Field, Expression);

                query = new RegexQuery(term);
            }
            catch (Exception)
            {
            }

            return query;
        }

        #endregion Search Methods

        #region Utility Methods

        /// <summary>
        /// Rebuilds an object from a binary stored field through BinaryFormatter, limiting the
        /// types it may create with ItemIDSerializationBinder.
        /// </summary>
        private object ByteArrayToObject(BytesRef arrBytes)
        {
            using (MemoryStream memStream = new MemoryStream())
            {
                var binForm = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

                binForm.Binder = new ItemIDSerializationBinder();

                // Only the Offset..Offset+Length slice belongs to this value. The backing array of
                // a BytesRef can hold other bytes around it.
                memStream.Write(arrBytes.Bytes, arrBytes.Offset, arrBytes.Length);

                // Writing leaves the position at the end of the stream, so without rewinding,
                // deserialization would read nothing.
                memStream.Seek(0, System.IO.SeekOrigin.Begin);

                return binForm.Deserialize(memStream);
            }
        }

        /// <summary>
        /// Restricts deserialization to item ID types and core value and collection types. Any
        /// other type name stops deserialization with a SerializationException.
        /// </summary>
        private sealed class ItemIDSerializationBinder : System.Runtime.Serialization.SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // The false argument makes an unknown type return null instead of throwing, so it
                // is rejected with the same exception as a disallowed type.
                Type type = Type.GetType(typeName + ", " + assemblyName, false);

                if (type == null || !IsAllowed(type))
                {
                    throw new System.Runtime.Serialization.SerializationException("Type is not allowed: " + typeName);
                }

                return type;
            }

            /// <summary>
            /// Decides, recursively, whether a resolved type may be created. For example, int[],
            /// Nullable&lt;int&gt; and List&lt;string&gt; pass, while List&lt;object&gt; fails
            /// because object is none of the listed kinds.
            /// </summary>
            private static bool IsAllowed(Type type)
            {
                if (type.IsArray)
                {
                    return IsAllowed(type.GetElementType());
                }

                // Any type from the assembly that defines AttachmentID is accepted, including its
                // other item ID types.
                if (type.Assembly == typeof(TORTEZA.SysMessagingItems.AttachmentID).Assembly)
                {
                    return true;
                }

                // Apart from that assembly, only types from the assembly that defines object are
                // considered further.
                if (type.Assembly != typeof(object).Assembly)
                {
                    return false;
                }

                if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                    || type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid))
                {
                    return true;
                }

                // Generic collections from System.Collections.Generic and Nullable are accepted
                // only when each type argument passes the same check.
                if (type.IsGenericType && (type.Namespace == "System.Collections.Generic" || type.GetGenericTypeDefinition() == typeof(Nullable<>)))
                {
                    return type.GetGenericArguments().All(IsAllowed);
                }

                return false;
            }
        }

        /// <summary>
        /// Splits text on spaces into bare words and "quoted phrases", cleaning special characters
        /// from both. For example, alpha "beta gamma" del:ta gives alpha, "beta gamma", del, ta. An
        /// unclosed quote such as "foo bar gives the separate words foo and bar.
        /// </summary>
        private List<string> SplitWordsBySpace(string p_value)
        {
            List<string> objSearchStrList = new List<string>();

            try
            {
                string[] strWords = p_value.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                bool isInQuotes = false;

                string tempString = string.Empty;

                foreach (string item in strWords)
                {
                    if (!string.IsNullOrEmpty(item))
                    {
                        // A new opening quote first emits any phrase still being collected, so "a
                        // "b c" gives a phrase for a and then one for b c.
                        if (item.StartsWith("\""))
                        {
                            if (!string.IsNullOrEmpty(tempString))
                            {
                                tempString = removeSpecialChars_forStandardAnalyzer(tempString);

                                tempString = "\"" + tempString + "\"";

                                objSearchStrList.Add(tempString);
                            }

                            if (!string.IsNullOrEmpty(item))
                            {
                                tempString = string.Empty;

                                isInQuotes = true;
                            }
                            else
                            {
                                tempString = string.Empty;

                                isInQuotes = false;
                            }
                        }

                        // Inside quotes, words are collected with single spaces between them. A
                        // token made only of quote characters adds nothing.
                        if (isInQuotes)
                        {
                            if (!string.IsNullOrEmpty(item.Trim(new char[] { '"' })))
                            {
                                tempString = tempString + item.Trim(new char[] { '"' }) + " ";
                            }
                        }
                        else
                        {
                            // Outside quotes, cleaning can turn one token into several words, for
                            // example del:ta into del and ta. Quote characters are not cleaned, so
                            // a word such as abc" keeps its trailing quote here.
                            tempString = item.Trim();

                            tempString = removeSpecialChars_forStandardAnalyzer(item);

                            foreach (var word in tempString.Split(new char[] { ' ' }))
                            {
                                if (!string.IsNullOrEmpty(word))
                                {
                                    objSearchStrList.Add(word);
                                }
                            }

                            tempString = string.Empty;
                        }

                        // A closing quote emits the collected phrase. A lone " token has an empty
                        // phrase and starts with a quote, so it leaves the quote open.
                        if (item.EndsWith("\""))
                        {
                            if (!string.IsNullOrEmpty(tempString) || !item.StartsWith("\""))
                            {
                                if (isInQuotes)
                                {
                                    isInQuotes = false;

                                    tempString = tempString.TrimEnd();

                                    if (!string.IsNullOrEmpty(tempString))
                                    {
                                        tempString = removeSpecialChars_forStandardAnalyzer(tempString);

                                        tempString = "\"" + tempString + "\"";

                                        tempString = tempString.Trim();

                                        objSearchStrList.Add(tempString);
                                    }

                                    tempString = string.Empty;
                                }
                            }
                        }
                    }
                }

                // Words left in an unclosed quote are cleaned and added as separate bare words,
                // not as a phrase.
                if (!string.IsNullOrEmpty(tempString))
                {
                    tempString = removeSpecialChars_forStandardAnalyzer(tempString);

                    foreach (string item in tempString.Split(new char[] { ' ' }))
                    {
                        if (!string.IsNullOrEmpty(item))
                        {
                            objSearchStrList.Add(item);
                        }

                        tempString = string.Empty;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(this.m_ClassName + " - >SplitWordsBySpace - > " + ex.StackTrace + ex.Message);
            }

            return objSearchStrList;
        }

        /// <summary>
        /// Replaces each character listed below with a space instead of removing it, so the
        /// characters split text into separate words. For example, c++ becomes "c  ", and callers
        /// splitting on spaces keep only c. Quotes, '-', '&amp;' and '|' are not in the list and
        /// are left unchanged.
        /// </summary>
        private string removeSpecialChars_forStandardAnalyzer(string p_stringToAdd)
        {
            string SearchStringWithoutSpecialChar = string.Empty;

            // '/' opens a regular expression in the query syntax, so a word holding one would
            // leave the whole query unparsable.
            char[] SpecialChars = { '\\', '+', '!', '(', ')', ':', '^', '[', ']', '{', '}', '~', '*', '?', '#', '/' };

            try
            {
                SearchStringWithoutSpecialChar = p_stringToAdd;

                foreach (char specialChar in SpecialChars)
                {
                    try
                    {
                        SearchStringWithoutSpecialChar = SearchStringWithoutSpecialChar.Replace(specialChar, ' ');
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(this.m_ClassName + " - >removeSpecialChars_forStandardAnalyzer - > " + ex.StackTrace + ex.Message);
            }
            finally
            {
                SpecialChars = null;
            }

            return SearchStringWithoutSpecialChar;
        }

        /// <summary>
        /// Parses an invariant-culture 12-hour timestamp in which a colon, not a space, comes
        /// before the AM or PM designator, and renders it as a DateTools string at minute
        /// resolution. Text in any other form is logged and gives an empty string.
        /// </summary>
        private string parseDateToString(string p_dateString)
        {
            string strDate = string.Empty;

            try
            {
                DateTime dt = DateTime.ParseExact(p_dateString, "MM/dd/yyyy hh:mm:ss:tt", System.Globalization.CultureInfo.InvariantCulture);

                strDate = DateTools.DateToString(dt, DateResolution.MINUTE);
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(this.m_ClassName + " - >parseDateToString - > " + ex.StackTrace + ex.Message);
            }

            return strDate;
        }

        #endregion Utility Methods
    }
}
