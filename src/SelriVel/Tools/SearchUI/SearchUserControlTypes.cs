using System.Collections.Generic;
using System.Windows.Forms;
using PrinoVex.ISearch;
using SelriVel.Tools.SearchUI.Classes;

namespace SelriVel.Tools.SearchUI
{
    public enum enumSearchState
    {
        Ready,
        Running,
        Completed,
        Saved
    }

    public enum enumOnOffState
    {
        ON,
        OFF
    }

    /// <summary>
    /// Prefix of the result tabs' names, followed by the item type.
    /// </summary>
    internal static class ControlNames
    {
        internal const string tabPage = "tabPage";
    }

    /// <summary>
    /// A query builder as a list of them holds it.
    /// </summary>
    internal class QueryDetails
    {
        internal QueryBuilderClass objQueryBuilder;
    }

    // The events of SearchUserControl that its host answers.

    public delegate void StopSearchEngine();

    /// <summary>
    /// The IDs of the folders to search (FolderIDs or their unique IDs).
    /// </summary>
    public delegate void GetFolderIDs(out List<object> p_lstFolderIds);

    /// <summary>
    /// The unique IDs of the folders a saved search was made in, to select them again.
    /// </summary>
    public delegate void SelectFolders(List<string> p_lstFolderIds);

    /// <summary>
    /// Runs the search engine on the panel's filters and returns what it found.
    /// </summary>
    public delegate void StartSearchEventHandler(SearchParams p_Params, out ISearch.Result[] p_ResultArray);

    public delegate void SearchProcessStarted();

    public delegate void SearchProcessCompleted();

    /// <summary>
    /// The Mail, Attachment or ContactItem that a result's ItemID stands for.
    /// </summary>
    public delegate void requestResultObjectEventHandler(object p_ID, out object p_resultItem);

    public delegate void ShowProcessing();

    public delegate void HideProcessing();

    public delegate ContextMenuStrip GetContextMenuObject();

    public delegate void SearchProcessKeywordStart();

    public delegate void SearchProcessKeywordComplete();

    /// <summary>
    /// The keywords given in the keyword form: a CSV file of them and/or a typed list.
    /// </summary>
    public delegate void KeywordCSVNameAndList(string p_strCSVFileName, string p_strKeywordList);

    public delegate void AddLogDelegate(SearchUserControl.SearchDetails p_objSearchDetails);

    public delegate List<string> GetFieldsToSearchInDelegate(RegularExpressionDetails p_ExpressionDetails);

    public delegate void SavedSearchResultsEventHandler();
}
