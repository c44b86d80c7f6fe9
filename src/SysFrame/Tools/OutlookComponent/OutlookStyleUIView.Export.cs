using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;
using SysFramework.Tools;
using TORTEZA.SysMessagingItems;

namespace SysFrame.Tools.OutlookComponent
{
	/// <summary>
	/// Export as PDF: the selected mails (all listed mails when none is selected) go into one PDF
	/// file, each mail from a new page: its header fields, then its plain body.
	/// </summary>
	public partial class OutlookStyleUIView
	{
		private const double PDF_MARGIN = 50;

		private void m_btnExportAsPDF_Click(object sender, EventArgs e)
		{
			try
			{
				if (MailsToExport().Count == 0)
				{
					SysUtil.ShowAlert("Export as PDF", "There is no mail to export.", Choice.OK, IconType.Information);
					return;
				}
				using (SaveFileDialog l_objDialog = new SaveFileDialog { Filter = "PDF files (*.pdf)|*.pdf", DefaultExt = "pdf" })
				{
					if (l_objDialog.ShowDialog(this) == DialogResult.OK)
					{
						ExportAsPDFFile(l_objDialog.FileName);
					}
				}
			}
			catch (Exception ex)
			{
				m_objLogFile.LogError(CLASS_NAME, "m_btnExportAsPDF_Click", ex);
			}
		}

		private List<Mail> MailsToExport()
		{
			IEnumerable l_objRows = m_lvMails.SelectedItems.Count > 0 ? (IEnumerable)m_lvMails.SelectedItems : m_lvMails.Items;
			return l_objRows.Cast<ListViewItem>().Select(i => i.Tag).OfType<Mail>().ToList();
		}

		/// <summary>
		/// Writes the mails to export into the file; the free edition takes at most ExportCount
		/// of them and tells the user so.
		/// </summary>
		internal void ExportAsPDFFile(string p_strFilePath)
		{
			List<Mail> l_lstMails = MailsToExport();
			int l_intListed = l_lstMails.Count;
			if (!SysUtil.IsFullVersion() && l_intListed > ExportCount)
			{
				l_lstMails = l_lstMails.Take(ExportCount).ToList();
			}
			XFont l_objFont = new XFont("DejaVu Sans", 10, XFontStyle.Regular, new XPdfFontOptions(PdfFontEncoding.Unicode));
			using (PdfDocument l_objDocument = new PdfDocument())
			{
				foreach (Mail l_objMail in l_lstMails)
				{
					string l_strText = "From: " + l_objMail.SenderName + " <" + l_objMail.SenderEmailAddress + ">\nTo: " + l_objMail.To
						+ "\nDate: " + l_objMail.Date + "\nSubject: " + l_objMail.Subject + "\n\n" + l_objMail.Body;
					WriteMailPages(l_objDocument, l_objFont, l_strText.Replace("\r\n", "\n").Replace("\t", "    ").Split('\n'));
				}
				l_objDocument.Save(p_strFilePath);
			}
			if (l_lstMails.Count < l_intListed)
			{
				SysUtil.ShowAlert("Export as PDF", "The free edition exports at most " + ExportCount + " mails at a time: " + l_lstMails.Count + " of "
					+ l_intListed + " mails were exported. Upgrade to Pro to export them all.", Choice.OK, IconType.Information);
			}
		}

		/// <summary>
		/// Draws the lines from a new page on, wrapped to the page width, adding pages as they fill.
		/// </summary>
		private static void WriteMailPages(PdfDocument p_objDocument, XFont p_objFont, string[] p_arrLines)
		{
			PdfPage l_objPage = p_objDocument.AddPage();
			XGraphics l_objGraphics = XGraphics.FromPdfPage(l_objPage);
			double l_dblY = PDF_MARGIN;
			double l_dblLineHeight = p_objFont.GetHeight();
			foreach (string l_strLine in p_arrLines)
			{
				foreach (string l_strPiece in WrapLine(l_objGraphics, p_objFont, l_strLine, l_objPage.Width - 2 * PDF_MARGIN))
				{
					if (l_dblY + l_dblLineHeight > l_objPage.Height - PDF_MARGIN)
					{
						l_objGraphics.Dispose();
						l_objPage = p_objDocument.AddPage();
						l_objGraphics = XGraphics.FromPdfPage(l_objPage);
						l_dblY = PDF_MARGIN;
					}
					l_objGraphics.DrawString(l_strPiece, p_objFont, XBrushes.Black, PDF_MARGIN, l_dblY, XStringFormats.TopLeft);
					l_dblY += l_dblLineHeight;
				}
			}
			l_objGraphics.Dispose();
		}

		/// <summary>
		/// Breaks a line at spaces into pieces that fit the width; a word wider than the width is
		/// broken inside.
		/// </summary>
		private static IEnumerable<string> WrapLine(XGraphics p_objGraphics, XFont p_objFont, string p_strLine, double p_dblWidth)
		{
			string l_strRest = p_strLine;
			do
			{
				int l_intLength = 0;
				while (l_intLength < l_strRest.Length)
				{
					int l_intSpace = l_strRest.IndexOf(' ', l_intLength + 1);
					int l_intNext = l_intSpace < 0 ? l_strRest.Length : l_intSpace;
					if (p_objGraphics.MeasureString(l_strRest.Substring(0, l_intNext), p_objFont).Width > p_dblWidth)
					{
						break;
					}
					l_intLength = l_intNext;
				}
				if (l_intLength == 0 && l_strRest.Length > 0)
				{
					l_intLength = 1;
					while (l_intLength < l_strRest.Length && p_objGraphics.MeasureString(l_strRest.Substring(0, l_intLength + 1), p_objFont).Width <= p_dblWidth)
					{
						l_intLength++;
					}
				}
				yield return l_strRest.Substring(0, l_intLength);
				l_strRest = l_strRest.Substring(l_intLength).TrimStart(' ');
			}
			while (l_strRest.Length > 0);
		}
	}
}
