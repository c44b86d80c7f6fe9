namespace SelriVel.Tools.SearchUI
{
    /// <summary>
    /// Looks texts up in the panel's ClassResourceManager in the selected language.
    /// </summary>
    internal static class ResourceFetcher
    {
        /// <summary>
        /// The text of the key; the key itself when the table has none, so a caption never
        /// goes blank.
        /// </summary>
        internal static string GetString(string p_strKey)
        {
            string l_strValue = GetStringValue(p_strKey);
            return l_strValue.Length == 0 ? p_strKey : l_strValue;
        }

        /// <summary>
        /// The text of the key, or an empty string when the table has none.
        /// </summary>
        internal static string GetStringValue(string p_strKey)
        {
            return MessageClass.m_objLocalLibrary.GetString(p_strKey, MessageClass.SELECTED_LANGUAGE) ?? string.Empty;
        }
    }
}
