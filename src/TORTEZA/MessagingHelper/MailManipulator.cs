using System.IO;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.MessagingHelper
{
    /// <summary>
    /// Writes mails out as files.
    /// </summary>
    public class MailManipulator
    {
        /// <summary>
        /// Writes the mail as an EML file: its MIME content as it was read.
        /// </summary>
        public void convertEmailItemToEml(ref Mail p_objMail, string p_strFilePath, string p_strFolderPath)
        {
            Directory.CreateDirectory(p_strFolderPath);
            File.WriteAllBytes(p_strFilePath, p_objMail.MimeContent);
        }
    }
}
