/*
 * Reads display names for the running assembly from its attributes, falling back to other values
 * instead of failing when an attribute is missing.
 */
using System.Reflection;
using System.IO;

namespace Quaneno.NorriTec.Core
{
    public static class ApplicationInfo
    {
        #region =====| Variables and Properties |=============================================

        public static string AssemblyTitle
        {
            get
            {
                object[] attributes = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false);

                if (0 < attributes.Length)
                {
                    AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)attributes[0];

                    // A blank title counts as missing, so it also falls back to the file name
                    // below.
                    if ("" != titleAttribute.Title)
                    {
                        return titleAttribute.Title;
                    }
                }

                // CodeBase is the assembly's location as a URI, and only its file name without the
                // extension is kept; for example, a location ending in App.exe yields App.
                return Path.GetFileNameWithoutExtension(System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
            }
        }

        public static string AssemblyProduct
        {
            get
            {
                object[] attributes = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false);

                if (attributes.Length == 0)
                {
                    // A missing product attribute yields an empty string rather than null.
                    return "";
                }

                return ((AssemblyProductAttribute)attributes[0]).Product;
            }
        }

        #endregion
    }
}
