namespace SelriVel.Tools.SearchUI
{
    /// <summary>
    /// What the host gives the search panel when it creates it.
    /// </summary>
    public class SearchUserControlParams
    {
        /// <summary>
        /// The folder of the panel's files (the saved-results file); required.
        /// </summary>
        public string AppStoragePath;

        public bool ShowContacts;

        /// <summary>
        /// The protected XML files of the criteria fields and the grid columns; empty keeps the
        /// default names.
        /// </summary>
        public string IndexingFields_XML_FileName;

        public string GridViewHeaders_XML_FileName;

        /// <summary>
        /// A saved-results file to read at start; empty for none.
        /// </summary>
        public string searchResultsArchivePath;

        public ClassResourceManager LocalLibrary = new ClassResourceManager();

        public string SelectedLang = "en";

        /// <summary>
        /// False hides the search inputs (keyword box, search tabs and criteria).
        /// </summary>
        public bool ShowFilterControl = true;

        public SearchUserControlDisplayOptions DispalyOptions;
    }
}
