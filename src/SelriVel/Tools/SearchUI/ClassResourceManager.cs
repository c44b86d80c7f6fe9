using System.Globalization;
using System.Resources;

namespace SelriVel.Tools.SearchUI
{
    /// <summary>
    /// The search panel's texts: a string table (ClassResourceManager.restext) of the keys the
    /// panel asks for, in English; other languages fall back to it.
    /// </summary>
    public class ClassResourceManager
    {
        private readonly ResourceManager m_objResourceManager = new ResourceManager(typeof(ClassResourceManager));

        /// <summary>
        /// The text of the key, or null when the table has none.
        /// </summary>
        public string GetString(string p_strKey, string p_strLanguage)
        {
            CultureInfo l_objCulture = string.IsNullOrEmpty(p_strLanguage) ? CultureInfo.InvariantCulture : new CultureInfo(p_strLanguage);
            return m_objResourceManager.GetString(p_strKey, l_objCulture);
        }
    }
}
