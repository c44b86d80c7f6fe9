using System;
using System.IO;
using MimeKit;

namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// A file or message attached to a mail, with its bytes.
    /// </summary>
    [Serializable]
    public class Attachment
    {
        public AttachmentID Attachment_ID { get; set; }

        public string FileName { get; set; }

        public string ContentType { get; set; }

        public long FileSize { get; set; }

        /// <summary>
        /// True when the attachment is a message; EmbeddedMessage then holds it as a Mail.
        /// </summary>
        public bool IsEmbeded { get; set; }

        public object EmbeddedMessage { get; set; }

        /// <summary>
        /// The attachment's content: the decoded file, or the embedded message as EML.
        /// </summary>
        public byte[] AsArray { get; set; }

        public Attachment(MimeEntity p_objEntity, AttachmentID p_objAttachmentID)
        {
            Attachment_ID = p_objAttachmentID;
            ContentType = p_objEntity.ContentType.MimeType;
            using (MemoryStream objStream = new MemoryStream())
            {
                MessagePart objMessagePart = p_objEntity as MessagePart;
                if (objMessagePart != null)
                {
                    objMessagePart.Message.WriteTo(objStream);
                    AsArray = objStream.ToArray();
                    IsEmbeded = true;
                    p_objAttachmentID.m_objItemType = IPMClassType.EmbeddedMsg;
                    Mail objMail = new Mail(AsArray, new MailID(p_objAttachmentID.m_objFolderID, p_objAttachmentID.m_strGenericID + "-" + p_objAttachmentID.m_strAttachmentID));
                    EmbeddedMessage = objMail;
                    FileName = p_objEntity.ContentDisposition?.FileName ?? objMail.Subject + ".eml";
                }
                else
                {
                    MimePart objPart = (MimePart)p_objEntity;
                    objPart.Content.DecodeTo(objStream);
                    AsArray = objStream.ToArray();
                    FileName = objPart.FileName;
                }
            }
            FileSize = AsArray.Length;
        }

        /// <summary>
        /// A copy that shares the content, for a reader that clears AsArray once it is done (the
        /// search engine's indexer does).
        /// </summary>
        public Attachment Clone()
        {
            return (Attachment)MemberwiseClone();
        }
    }
}
