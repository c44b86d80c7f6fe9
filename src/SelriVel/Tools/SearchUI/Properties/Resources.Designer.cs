namespace SelriVel.Tools.SearchUI.Properties
{
    /// <summary>
    /// The search panel's images (blank placeholders), from Resources.resx.
    /// </summary>
    internal class Resources
    {
        internal static readonly global::System.Resources.ResourceManager ResourceManager =
            new global::System.Resources.ResourceManager("SelriVel.Tools.SearchUI.Properties.Resources", typeof(Resources).Assembly);

        internal static global::System.Drawing.Bitmap Add_Green
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Add_Green"); }
        }

        internal static global::System.Drawing.Bitmap Button_Blank_Gray_icon16X16
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Button_Blank_Gray_icon16X16"); }
        }

        internal static global::System.Drawing.Bitmap Button_Blank_Green_icon16X16
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Button_Blank_Green_icon16X16"); }
        }

        internal static global::System.Drawing.Bitmap Contact
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Contact"); }
        }

        internal static global::System.Drawing.Bitmap DELETE
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("DELETE"); }
        }

        internal static global::System.Drawing.Bitmap Mail_Open
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Mail_Open"); }
        }

        internal static global::System.Drawing.Bitmap search
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("search"); }
        }

        internal static global::System.Drawing.Bitmap search_mail_new2
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("search_mail_new2"); }
        }
    }
}
