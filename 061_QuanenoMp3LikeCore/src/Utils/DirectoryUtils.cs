/*
 * File system helpers for working directories. CreateDirectory leaves an existing directory in
 * place and deletes the files directly inside it, or creates the directory if it is absent.
 * DeleteDirectory removes a directory with everything in it. Both catch every exception and return
 * normally, so a failure can leave the directory partly handled without the caller knowing.
 */
using System;
using System.IO;

namespace Quaneno.Mp3Like.Core.Utils
{
    public class DirectoryUtils
    {
        /// <summary>
        /// Create directory for Temporal files. e.g. .tmp, .wav temporal files.
        /// </summary>
        public static void CreateDirectory(string directoryPath)
        {
            try
            {
                var di = new DirectoryInfo(directoryPath);
                if (di.Exists)
                {
                    // Only top-level files are removed; subdirectories and their contents stay.
                    foreach (var item in di.GetFiles())
                    {
                        item.Attributes = FileAttributes.Normal; // read-only file attributes to normal
                        item.Delete(); // delete all files
                    }
                }
                else
                {
                    di.Create();
                }
            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }
        }

        public static void DeleteDirectory(string directoryPath)
        {
            try
            {
                var di = new DirectoryInfo(directoryPath);
                if (!di.Exists)
                {
                    return;
                }
                // Attributes are reset only on top-level files; files in subdirectories keep
                // theirs when Delete(true) runs.
                foreach (var item in di.GetFiles())
                {
                    item.Attributes = FileAttributes.Normal; // read-only file attributes to normal
                }
                di.Delete(true);
            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }
        }
    }
}
