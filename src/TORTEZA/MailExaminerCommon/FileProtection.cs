namespace TORTEZA.MailExaminerCommon
{
    /// <summary>
    /// Reads the search panel's protected XML files (filters, grid headers, IndexAttribute.xml,
    /// AdvanceSearch.xml, PreDefinedSearch.xml). Those files are hidden from a reader and are not
    /// shipped, and no decoder for them is written, so this decodes nothing: every file reads as
    /// empty and the callers take their no-data paths (no criteria fields, templates or extra
    /// columns).
    /// </summary>
    public class FileProtection
    {
        public string DecryptXMLFile(string p_strFilePath)
        {
            return string.Empty;
        }
    }
}
