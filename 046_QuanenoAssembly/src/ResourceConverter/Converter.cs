/*
 * Public entry point that fills in defaults and runs a Builder once.
 */
namespace Quaneno.Assembly.ResourceConverter
{
    using System.IO;
    using Quaneno.Core;

    public static class Converter
    {
        public static void Convert(string srcFile, string destFile, MaskRomId icbody, string client, string hostTool, string label = null)
        {
            // A null or empty label becomes res_ plus the source file name without extension, so
            // src/hello.v4x gives res_hello.
            if (string.IsNullOrEmpty(label))
            {
                label = string.Format("res_{0}", Path.GetFileNameWithoutExtension(srcFile));
            }

            // Null client and host tool values become empty strings before they reach the note
            // XML.
            if (client == null)
            {
                client = string.Empty;
            }

            if (hostTool == null)
            {
                hostTool = string.Empty;
            }

            var builder = new Builder(srcFile, destFile, icbody, client, hostTool, label);
            builder.Build();
        }
    }
}
