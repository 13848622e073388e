using System;
using System.Globalization;
using System.Resources;

namespace Quaneno.QFan.Converter.Properties
{
    /// <summary>
    /// The converter's embedded kernel sources: the assembly templates and kernel routines read
    /// by name, the kernel project archives of IxbeZo and NX1, and the NY8 config blocks.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal Resources()
        {
        }

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Quaneno.QFan.Converter.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string ny5_template
        {
            get { return ResourceManager.GetString("ny5_template", Culture); }
        }

        internal static byte[] IxbeZo
        {
            get { return (byte[])ResourceManager.GetObject("IxbeZo", Culture); }
        }

        internal static byte[] NX1
        {
            get { return (byte[])ResourceManager.GetObject("NX1", Culture); }
        }

        internal static byte[] NY8A053D_CB
        {
            get { return (byte[])ResourceManager.GetObject("NY8A053D_CB", Culture); }
        }

        internal static byte[] NY8A054D_CB
        {
            get { return (byte[])ResourceManager.GetObject("NY8A054D_CB", Culture); }
        }
    }
}
