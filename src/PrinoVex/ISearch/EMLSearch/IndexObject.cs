/*
 * Pairs an open IndexWriter with its Lucene Directory, so both can be disposed together under one
 * FolderID.
 */
using System.IO;
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.Standard;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.Store;
using Lucene.Net.QueryParsers;
using Lucene.Net.Util;
using Lucene.Net.Search;

namespace PrinoVex.ISearch.EMLSearch
{
    class IndexObject
    {
        internal IndexWriter m_Writer = null;
        internal Lucene.Net.Store.Directory m_Directory = null;
    }
}
