/*
 * Sets up the EML viewer's main window on top of OutlookStyleUIView: InitializeComponent enables
 * the mail views and export options and assigns the images, then setWelcomeStepImage chooses the
 * step image by SysUtil.IsFullVersion. The path constructor hands its argument to the base class
 * first.
 */
using SysFrame.Tools.OutlookComponent;
using SysFramework.Tools;
using SysFramework.Tools.SysMVPCommon;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EmlReadeerTest
{
	public class EMLViewerProMainForm : OutlookStyleUIView
	{
		private IContainer components;

		public EMLViewerProMainForm()
		{
			InitializeComponent();
			setWelcomeStepImage();
		}

		public EMLViewerProMainForm(string filepath) : base(filepath)
		{
			InitializeComponent();
			setWelcomeStepImage();
		}

		private void setWelcomeStepImage()
		{
			try
			{
				base.StepImagePath = EMLViewerPro.Properties.Resources.eml_viewer_pro;
				// The full version keeps the pro image and other versions get the plain viewer
				// image; exceptions are ignored, leaving the image InitializeComponent set.
				if (SysUtil.IsFullVersion())
				{
					base.StepImagePath = EMLViewerPro.Properties.Resources.eml_viewer_pro;
				}
				else
				{
					base.StepImagePath = EMLViewerPro.Properties.Resources.EML_Viewer;
				}
			}
			catch (Exception)
			{
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.AttachmentPropertiesView = true;
			this.AttachmentView = true;
			this.AutoScaleDimensions = new SizeF(7f, 15f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(746, 426);
			this.ControlToLoadInOutlookComponent = ControlToLoadInOutlookComponent.EML;
			this.ExportAsPDF = true;
			this.ExportCount = 25;
			this.HexView = true;
			this.HTMLView = true;
			this.IsScanModeRequired = false;
			this.IsSTMTRequired = false;
			this.MailPropertiesView = true;
			this.MessageHeaderView = true;
			this.MIMEView = true;
			this.Name = "EMLViewerProMainForm";
			this.NoPreviewAvailablePath = EMLViewerPro.Properties.Resources.NoPreviewAvailable;
			this.NormalMailView = true;
			this.RTFView = true;
			this.ScanTypeFilter = "EML";
			this.ShowExNavigationSearchPanel = true;
			this.StepImagePath = EMLViewerPro.Properties.Resources.eml_viewer_pro;
			this.Text = "PrinoVex MSG Viewer Pro";
			this.UpgradeToProImage = EMLViewerPro.Properties.Resources.upgrade_eml_to_pro;
			this.UpgradeToProLink = "http://www.vendor.example/eml-viewer-pro.html";
			this.ResumeLayout(false);
		}
	}
}
