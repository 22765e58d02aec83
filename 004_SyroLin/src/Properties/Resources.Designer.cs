namespace SyroLin.Properties
{
    /// <summary>
    /// Strongly typed access to Resources.resx: the product and section images and the two
    /// calibration certificate templates.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal Resources()
        {
        }

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (ReferenceEquals(resourceMan, null))
                    resourceMan = new global::System.Resources.ResourceManager("SyroLin.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static global::System.Drawing.Bitmap Sgc { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Sgc", Culture); } }
        internal static global::System.Drawing.Bitmap MGC1 { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("MGC1", Culture); } }
        internal static global::System.Drawing.Bitmap MgcPump { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("MgcPump", Culture); } }
        internal static global::System.Drawing.Bitmap MgcSimple { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("MgcSimple", Culture); } }
        internal static global::System.Drawing.Bitmap expand { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("expand", Culture); } }
        internal static global::System.Drawing.Bitmap collapse { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("collapse", Culture); } }
        internal static byte[] CalCert_Triple_C { get { return (byte[])ResourceManager.GetObject("CalCert_Triple_C", Culture); } }
        internal static byte[] CalCertSyroLin { get { return (byte[])ResourceManager.GetObject("CalCertSyroLin", Culture); } }
    }
}
