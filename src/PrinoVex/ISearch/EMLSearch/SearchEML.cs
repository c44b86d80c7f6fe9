/*
 * Runs a search over the indexes at the path given in SearchParams and decides whether it targets
 * attachments. Search stores the index path and scans the Metatag filters for an operand reading
 * ATTACHMENT. It then passes the parameters and that flag to SearchClass.SearchDocument and
 * returns its results.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.Standard;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.Search;
using Lucene.Net.Store;
using Lucene.Net.Util;
using log4net;
using System.Diagnostics;

namespace PrinoVex.ISearch.EMLSearch
{
    #region "------------------ SearchEML Start ------------------"
    class SearchEML
    {
        string m_ClassName = "SearchEML";
        /// <summary>
        /// Set by each Search call and read by the two path helpers below, so those give a path
        /// under the index folder only after Search has run.
        /// </summary>
        string m_IndexFolderPath;

        #region --------------- Search Methods -------------------------
        //-------------------------------------------------------------
        //------------------ Search Session Start Methods ------------------
        internal ISearch.Result[] Search(SearchParams p_SearchParams)
        {
            bool isAttachSearch = false;
            ISearch.Result[] results = null;
            ISearch.Filter[] mt = null;
            SearchClass objDocumentSearch;
            try
            {
                m_IndexFolderPath = p_SearchParams.IndexPath;
                objDocumentSearch = new SearchClass();
                // Metatag filters count only when the filter table is present, is not empty and
                // holds a non-null entry for Metatag.
                if (p_SearchParams.DicFilterObj != null && p_SearchParams.DicFilterObj.Count > 0 && p_SearchParams.DicFilterObj[ISearch.SearchFilterItem.Metatag] != null)
                {
                    mt = p_SearchParams.DicFilterObj[ISearch.SearchFilterItem.Metatag];
                }
                if (mt != null && mt.Length > 0)
                {
                    for (int i = 0; i < mt.Length; i++)
                    {
                        // Operand1 is compared as upper-cased text, so Attachment or attachment
                        // also selects the attachment search; the first match is enough.
                        if (mt[i] != null && mt[i].Operand1 != null && mt[i].Operand1.ToString().ToUpper() == "ATTACHMENT")
                        {
                            isAttachSearch = true;
                            break;
                        }
                    }
                }
                results = objDocumentSearch.SearchDocument(p_SearchParams, isAttachSearch);
            }
            catch (Exception ex)
            {
                // Any failure is logged and Search returns null, so callers must handle a null
                // result as well as an empty one.
                MessageClass.ObjLogger.Error(m_ClassName + " -> IndexEml ->" + ex.StackTrace + ex.Message);
            }
            return results;
        }



        //------------------ Search Session End Methods ------------------
        //-------------------------------------------------------------

        #endregion

        #region ------------- Common Methods -------------------

        //-------------------------------------------------------------

        private string getEMLFolderPath()
        {
            return Path.Combine(m_IndexFolderPath, MessageClass.MailFolderName);
        }

        private string getAttachmentFolderPath()
        {
            return Path.Combine(m_IndexFolderPath, MessageClass.AttachmentFolder);
        }

        #endregion

    }
    #endregion
}
