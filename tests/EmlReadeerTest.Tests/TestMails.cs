/*
 * Writes sample mail files as raw MIME text with CRLF line ends into fresh temporary folders and
 * returns their paths for the view, reader and search tests. Report and Forward nest multipart
 * bodies under named boundaries. Html and Blob are kept as fields so that tests can compare what
 * the viewer extracts with the exact source content.
 */
using System;
using System.IO;

namespace EmlReadeerTest.Tests
{
    /// <summary>
    /// Writes the sample mails of the tests into a new folder.
    /// </summary>
    internal static class TestMails
    {
        /// <summary>
        /// Tests compare the HTML view's file and the reader's HTMLBody with this string after
        /// trimming, so it must stay on one line.
        /// </summary>
        public const string Html = "<html><body><p>the <b>quarterly</b> figures</p></body></html>";

        /// <summary>
        /// Written base64-encoded as the second attachment of Report; tests expect the saved and
        /// read-back bytes to equal this array.
        /// </summary>
        public static readonly byte[] Blob = new byte[] { 0, 1, 2, 250, 251, 252, 13, 10, 255 };

        public static string NewFolder()
        {
            // The GUID in "N" form has no dashes, so every call gets its own empty folder and
            // tests never see each other's files.
            string dir = Path.Combine(Path.GetTempPath(), "eml-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>An HTML mail with a plain part and two attachments.</summary>
        public static string Report(string dir, string subject = "Quarterly report", string body = "the quarterly figures are attached")
        {
            // The subject is also the file name, so two reports in one folder need different
            // subjects. Layout: an outer multipart/mixed (b1) holds a multipart/alternative (b2)
            // with the plain and HTML bodies, then a plain notes.txt attachment and a base64
            // blob.bin.
            return Write(dir, subject + ".eml",
                "From: Alice Example <alice@example.com>\r\nTo: Bob <bob@example.com>\r\nSubject: " + subject + "\r\n" +
                "Date: Tue, 03 Mar 2026 10:00:00 +0000\r\nMIME-Version: 1.0\r\nContent-Type: multipart/mixed; boundary=\"b1\"\r\n\r\n" +
                "--b1\r\nContent-Type: multipart/alternative; boundary=\"b2\"\r\n\r\n" +
                "--b2\r\nContent-Type: text/plain; charset=utf-8\r\n\r\n" + body + "\r\n" +
                "--b2\r\nContent-Type: text/html; charset=utf-8\r\n\r\n" + Html + "\r\n--b2--\r\n" +
                "--b1\r\nContent-Type: text/plain; name=\"notes.txt\"\r\nContent-Disposition: attachment; filename=\"notes.txt\"\r\n\r\nbudget notes\r\n" +
                "--b1\r\nContent-Type: application/octet-stream\r\nContent-Disposition: attachment; filename=\"blob.bin\"\r\nContent-Transfer-Encoding: base64\r\n\r\n" +
                Convert.ToBase64String(Blob) + "\r\n--b1--\r\n");
        }

        /// <summary>A plain mail that carries another mail as message/rfc822.</summary>
        public static string Forward(string dir)
        {
            // The second part is a message/rfc822 attachment whose content is a whole mail with
            // its own headers and body.
            return Write(dir, "forward.eml",
                "From: dave@example.com\r\nTo: alice@example.com\r\nSubject: Lunch plans\r\nMIME-Version: 1.0\r\n" +
                "Content-Type: multipart/mixed; boundary=\"f1\"\r\n\r\n--f1\r\nContent-Type: text/plain\r\n\r\nShall we meet at noon?\r\n" +
                "--f1\r\nContent-Type: message/rfc822\r\nContent-Disposition: attachment\r\n\r\n" +
                "From: erin@example.com\r\nSubject: Menu\r\n\r\nSoup and bread.\r\n--f1--\r\n");
        }

        /// <summary>A mail whose only body is RTF.</summary>
        public static string RichText(string dir)
        {
            // The whole body is a single text/rtf part with no multipart wrapper; the RTF view
            // should render it as plain words once the control words are stripped.
            return Write(dir, "rtf.eml", "From: frank@example.com\r\nSubject: Rich text\r\nContent-Type: text/rtf\r\n\r\n{\\rtf1\\ansi Hello {\\b bold} world}\r\n");
        }

        public static string Write(string dir, string name, string content)
        {
            string path = Path.Combine(dir, name);
            // An existing file of the same name is overwritten, and empty content gives a
            // zero-byte file.
            File.WriteAllText(path, content);
            return path;
        }
    }
}
