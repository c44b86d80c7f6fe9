namespace EMLViewerPro.Properties
{
	[global::System.Runtime.CompilerServices.CompilerGenerated]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	internal class Resources
	{
		private static global::System.Resources.ResourceManager resourceMan;

		private static global::System.Globalization.CultureInfo resourceCulture;

		internal Resources()
		{
		}

		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
				{
					global::System.Resources.ResourceManager temp = (global::System.Resources.ResourceManager)(new global::System.Resources.ResourceManager("EMLViewerPro.Properties.Resources", typeof(Resources).Assembly));
					resourceMan = temp;
				}
				return resourceMan;
			}
		}

		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}

		internal static global::System.Drawing.Bitmap EML_Viewer
		{
			get
			{
				object obj = ResourceManager.GetObject("EML_Viewer", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		internal static global::System.Drawing.Bitmap eml_viewer_pro
		{
			get
			{
				object obj = ResourceManager.GetObject("eml-viewer-pro", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		internal static global::System.Drawing.Bitmap msg_viewer_pro
		{
			get
			{
				object obj = ResourceManager.GetObject("msg-viewer-pro", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		internal static global::System.Drawing.Bitmap NoPreviewAvailable
		{
			get
			{
				object obj = ResourceManager.GetObject("NoPreviewAvailable", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		internal static global::System.Drawing.Bitmap splash_eml_viewer
		{
			get
			{
				object obj = ResourceManager.GetObject("splash-eml-viewer", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		internal static global::System.Drawing.Bitmap splash_eml_viewer_pro1
		{
			get
			{
				object obj = ResourceManager.GetObject("splash-eml-viewer-pro1", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		internal static global::System.Drawing.Bitmap upgrade_eml_to_pro
		{
			get
			{
				object obj = ResourceManager.GetObject("upgrade-eml-to-pro", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}
	}
}
