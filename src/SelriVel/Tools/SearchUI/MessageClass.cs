/*
 * Holds the search panel's process-wide shared state: message texts, the logger, the resource
 * manager with the language code that ResourceFetcher passes to it, storage file names, paging and
 * preview limits, images and colors. Every field is static and none is readonly, so all panel
 * instances share one value and any write is seen by every later reader. Fields with initializers
 * get their values once, when the class is first used. The others stay null, false or zero until
 * they are assigned.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace SelriVel.Tools.SearchUI
{
    /// <summary>
    /// Settings, messages and shared state of the search panel. The host changes them through the
    /// panel's properties and parameters.
    /// </summary>
    internal static class MessageClass
    {
        /// <summary>
        /// These are default English texts. They are fields rather than constants, so they can be
        /// replaced at run time.
        /// </summary>
        internal static string PRODUCT_NAME = "EML Viewer";
        internal static string ANOTHER_RESULT_OPEN = "The current search results are not saved. Do you want to save them?";
        internal static string SEARCH_BUSY_MESSAGE = "A search is running. Do you want to stop it?";
        internal static string SAVE_SUCCESSFULL = "The search results were saved.";
        internal static string SAVE_FAIL = "The search results could not be saved.";
        internal static string UTIL_MSG_SAVED_SUCCESSFULLY = "The settings were saved.";
        internal static string UTIL_MSG_ALL_FIELDS_ADDED = "All the fields are already added.";
        internal static string UTIL_MSG_FIELD_IN_USE = "This field is already in use.";
        internal static string m_strNoSavedReults = "There are no saved search results.";

        /// <summary>
        /// The logger is named after SearchUserControl's type, so entries written through this
        /// shared field are filed under that control.
        /// </summary>
        internal static log4net.ILog m_objLogFile = log4net.LogManager.GetLogger(typeof(SearchUserControl));
        internal static ClassResourceManager m_objLocalLibrary = new ClassResourceManager();
        /// <summary>
        /// This language code is sent with every lookup ResourceFetcher makes in m_objLocalLibrary.
        /// </summary>
        internal static string SELECTED_LANGUAGE = "en";
        internal static ToolTip m_objToolTip;
        internal static Font m_font = SystemFonts.DefaultFont;

        /// <summary>
        /// This path has no default and stays null until assigned. The file names below are bare
        /// names without a folder.
        /// </summary>
        internal static string m_AppStoragePath;
        internal static string m_SavedResultsFileName = "SavedSearchResults.bin";
        internal static string m_FiltersXMLFileName = "IndexAttribute.xml";
        internal static string m_gridViewHeadersXMLFileName = "GridViewHeaders.xml";
        internal static string m_AttachIconPathXML;
        internal static string str_Image_NoPreviewAvailableFilePath;
        internal static string str_DestinationPath;
        internal static string str_AppDestinationPath;
        internal static string str_AppFilePreviewPath;
        internal static string DateTimeFormat = "yyyy-MM-dd";

        internal static bool ShowContacts;
        internal static bool ShowRemoveDuplicatesButton;
        internal static SearchUserControl.SearchType m_SearchTypeWhenSearchWasClicked = SearchUserControl.SearchType.General;
        internal static int m_intFoundCount;
        internal static int m_ItemsPerPageCount = 100;
        internal static int m_intAutoPreviewMaxChars = 200;

        /// <summary>
        /// The result field that tells duplicates apart, and the grid cell (after the check box)
        /// whose value tags each row: the result's ItemID.
        /// </summary>
        internal static string HashCodeColumnName = "MD5";
        internal static int m_uniqueKey = 1;
        internal static string m_AutoPreviewTableName = "Mail";

        internal static int KeywordLoadCount;
        /// <summary>
        /// The event is created unsignaled. Because it is an AutoResetEvent, each Set releases a
        /// single waiting thread and the event then resets itself.
        /// </summary>
        internal static EventWaitHandle KeywordLoadEvwnt = new AutoResetEvent(false);

        internal static string m_expandQueryBuilder = "Expand";
        internal static string m_minimizeQueryBuilder = "Minimize";
        /// <summary>
        /// These images are read from the embedded resources once, when the class initializes. The
        /// minimize and cross images both come from the DELETE resource.
        /// </summary>
        internal static Image m_expandQueryBuilderImage = Properties.Resources.Add_Green;
        internal static Image m_minimizeQueryBuilderImage = Properties.Resources.DELETE;
        internal static Image m_mailIconImage = Properties.Resources.Mail_Open;
        internal static Image m_ContactIcon = Properties.Resources.Contact;
        internal static Image m_CrossButtonImage = Properties.Resources.DELETE;
        /// <summary>
        /// These three fields have no initializer and stay null until assigned.
        /// </summary>
        internal static Image m_HeaderBackImage;
        internal static Image m_ControlHighlightingImage;
        internal static Dictionary<string, Image> m_HeaderColNamesAndTheirImages;

        /// <summary>
        /// The three-argument FromArgb gives fully opaque colors. The header and form backgrounds
        /// start with the same value.
        /// </summary>
        internal static Color m_HeaderBackColor = Color.FromArgb(227, 239, 255);
        internal static Color m_formBackColor = Color.FromArgb(227, 239, 255);
        internal static Color m_ControlHighlightingColor = Color.FromArgb(250, 209, 135);
        internal static Color m_textHighlightColor = Color.Yellow;
        internal static Color m_FilterLabelColor = Color.Black;
    }
}
