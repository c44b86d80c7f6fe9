using System.IO;
using System.Text;

namespace PrinoVex.ISearch.EMLSearch
{
    /// <summary>
    /// Reads the text of a text-like file (UTF-8, or as its byte order mark says); a file whose
    /// text holds a NUL character is taken as binary and gives no text.
    /// </summary>
    class DefaultParser
    {
        internal string Extract(string FilePath)
        {
            string text;
            using (StreamReader reader = new StreamReader(FilePath, Encoding.UTF8, true))
            {
                text = reader.ReadToEnd();
            }
            return text.IndexOf('\0') < 0 ? text : string.Empty;
        }
    }
}
