using System.IO;
using Ionic.Zip;

namespace Quaneno.QCode.Compiler.Util
{
    /// <summary>
    /// Unpacks zip archives held in memory, such as the kernel files in the resources.
    /// </summary>
    internal static class ZipFileUtils
    {
        /// <summary>
        /// Extracts every entry under the target directory, replacing files already there.
        /// </summary>
        public static void ExtractZip(byte[] zipData, string targetPath)
        {
            Directory.CreateDirectory(targetPath);
            using (var stream = new MemoryStream(zipData))
            using (var zip = ZipFile.Read(stream))
            {
                zip.ExtractAll(targetPath, ExtractExistingFileAction.OverwriteSilently);
            }
        }
    }
}
