using System.Linq;
using System.Text;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Content;

namespace PrinoVex.ISearch.EMLSearch
{
    /// <summary>
    /// Reads the text of a PDF file with PdfPig, page by page.
    /// </summary>
    class PDFParser
    {
        internal string ExtractText(string FilePath)
        {
            StringBuilder text = new StringBuilder();
            using (PdfDocument document = PdfDocument.Open(FilePath))
            {
                foreach (Page page in document.GetPages())
                {
                    text.AppendLine(string.Join(" ", page.GetWords().Select(w => w.Text)));
                }
            }
            return text.ToString();
        }
    }
}
