/*
 * Shows a borderless splash image that fades in, fades out and then closes itself. The constructor
 * starts at half opacity and a 60 ms timer; each tick moves opacity by 0.02, up to 1.0 and then
 * down to 0.0, with the fadeIn and fadeOut flags marking the phase. Once both flags are false the
 * timer stops and the form closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SysFramework.Tools;

namespace SysFrame.Tools
{
	public class Splash : Form
	{
		internal string CLASS_NAME;
		/// <summary>
		/// Logger object to log errors /events occured during the execution.
		/// </summary>
		public static Logger.ExceptionLogger m_objLogFile;

		private System.Windows.Forms.Timer m_objTimer;

		private bool fadeIn;

		private bool fadeOut;

		private System.ComponentModel.IContainer components;

		public Splash()
		{
			CLASS_NAME = "Splash Class";
			m_objTimer = new System.Windows.Forms.Timer();
			fadeIn = true;
			try
			{
				FormBorderStyle = FormBorderStyle.None;
				Opacity = 0.5;
				InitializeComponent();
				SetAndStartTimer();
			}
			catch (Exception e)
			{
				m_objLogFile.LogError(CLASS_NAME, "Splash", e);
			}
		}

		private void SetAndStartTimer()
		{
			try
			{
				m_objTimer.Interval = 60;
				m_objTimer.Tick += new EventHandler(m_objTimer_Tick);
				m_objTimer.Start();
			}
			catch (Exception e)
			{
				m_objLogFile.LogError(CLASS_NAME, "SetAndStartTimer", e);
			}
		}

		private void m_objTimer_Tick(object sender, EventArgs e)
		{
			string Method = "m_objTimer_Tick";
			try
			{
				if (fadeIn)
				{
					if (Opacity < 1.0)
					{
						Opacity += 0.02;
					}
					else
					{
						fadeIn = false;
						fadeOut = true;
					}
				}
				else if (fadeOut)
				{
					// Form.Opacity clamps to the 0–1 range, so repeated subtraction settles at
					// exactly 0.0 and this phase ends; from 1.0 that is about 50 ticks, roughly
					// three seconds, against about 25 for the fade-in from 0.5.
					if (Opacity > 0.0)
					{
						Opacity -= 0.02;
					}
					else
					{
						fadeOut = false;
					}
				}
				if (!fadeIn && !fadeOut)
				{
					m_objTimer.Stop();
					Close();
				}
			}
			catch (Exception ex)
			{
				m_objLogFile.LogError(CLASS_NAME, Method, ex);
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

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Splash));
			this.SuspendLayout();
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			if (SysUtil.IsFullVersion())
			{
				this.BackgroundImage = EMLViewerPro.Properties.Resources.splash_eml_viewer_pro1;
			}
			else
			{
				this.BackgroundImage = EMLViewerPro.Properties.Resources.splash_eml_viewer;
			}
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.ClientSize = new System.Drawing.Size(347, 179);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Splash";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Splash";
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Runs before any instance exists, so the logger is ready for the constructor's catch
		/// blocks.
		/// </summary>
		static Splash()
		{
			m_objLogFile = new Logger.ExceptionLogger("");
		}
	}
}
