namespace SelriVel.Tools.SearchUI
{
    /// <summary>
    /// Which of the panel's tool strip buttons are shown.
    /// </summary>
    public class SearchUserControlDisplayOptions
    {
        public bool btnOpenSearchSavedResult;
        public bool btnSaveSearchResult;
        public bool btnCloseSearchResult;
        public bool btnAutoPreview;
        public bool btnLookFor;
        public bool btnAddKeywords;
        public bool btnRemoveDuplicates;
    }
}
