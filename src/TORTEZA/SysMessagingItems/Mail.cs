using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using MimeKit;

namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// A mail read from an EML file (or from a message embedded in one) with MimeKit.
    /// </summary>
    [Serializable]
    public class Mail
    {
        /// <summary>
        /// The EML file the mail was read from; null for an embedded message.
        /// </summary>
        public string m_strEMLFilePath;

        public MailID Mail_ID { get; set; }

        public string Subject { get; set; }

        public string SenderName { get; set; }

        public string SenderEmailAddress { get; set; }

        public string To { get; set; }

        public string CC { get; set; }

        public DateTime Date { get; set; }

        /// <summary>
        /// Size of the whole message in bytes.
        /// </summary>
        public long Size { get; set; }

        public string Body { get; set; }

        public string HTMLBody { get; set; }

        public byte[] ByteArrHtmlBody { get; set; }

        /// <summary>
        /// Code page of the HTML body, -1 when the mail does not say.
        /// </summary>
        public int InternetCodepage { get; set; }

        public string RTFBody { get; set; }

        /// <summary>
        /// The raw header block.
        /// </summary>
        public string Headers { get; set; }

        /// <summary>
        /// The message as it is stored: the EML file's bytes.
        /// </summary>
        public byte[] MimeContent { get; set; }

        public List<Attachment> Attachments { get; set; }

        /// <summary>
        /// Reads the EML file; throws FormatException when the file holds no mail.
        /// </summary>
        public Mail(string p_strEMLFilePath, MailID p_objMailID)
            : this(File.ReadAllBytes(p_strEMLFilePath), p_objMailID)
        {
            m_strEMLFilePath = p_strEMLFilePath;
        }

        public Mail(byte[] p_arrMimeContent, MailID p_objMailID)
        {
            MimeMessage objMessage;
            using (MemoryStream objStream = new MemoryStream(p_arrMimeContent))
            {
                objMessage = MimeMessage.Load(objStream);
            }
            Mail_ID = p_objMailID;
            MimeContent = p_arrMimeContent;
            Size = p_arrMimeContent.Length;
            Subject = objMessage.Subject ?? string.Empty;
            MailboxAddress objSender = objMessage.From.Mailboxes.FirstOrDefault();
            SenderName = objSender == null ? string.Empty : objSender.Name;
            SenderEmailAddress = objSender == null ? string.Empty : objSender.Address;
            To = objMessage.To.ToString();
            CC = objMessage.Cc.ToString();
            Date = objMessage.Date.LocalDateTime;
            Body = objMessage.TextBody ?? string.Empty;
            HTMLBody = objMessage.HtmlBody ?? string.Empty;
            InternetCodepage = -1;
            TextPart objHtmlPart = objMessage.BodyParts.OfType<TextPart>().FirstOrDefault(p => p.IsHtml && !p.IsAttachment);
            if (objHtmlPart != null && objHtmlPart.ContentType.Charset != null)
            {
                InternetCodepage = objHtmlPart.ContentType.CharsetEncoding.CodePage;
            }
            ByteArrHtmlBody = (InternetCodepage == -1 ? Encoding.UTF8 : Encoding.GetEncoding(InternetCodepage)).GetBytes(HTMLBody);
            TextPart objRtfPart = objMessage.BodyParts.OfType<TextPart>().FirstOrDefault(p => p.IsRichText && !p.IsAttachment);
            RTFBody = objRtfPart == null ? string.Empty : objRtfPart.Text;
            using (MemoryStream objHeaderStream = new MemoryStream())
            {
                objMessage.Headers.WriteTo(objHeaderStream);
                Headers = Encoding.UTF8.GetString(objHeaderStream.ToArray());
            }
            Attachments = new List<Attachment>();
            int intIndex = 0;
            foreach (MimeEntity objEntity in objMessage.BodyParts.Where(p => p.IsAttachment || p is MessagePart))
            {
                Attachments.Add(new Attachment(objEntity, new AttachmentID(p_objMailID, (intIndex++).ToString(), IPMClassType.None)));
            }
        }
    }
}
