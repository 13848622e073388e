/*
 * Copies a file into a folder under its own name, overwriting any existing copy, and shows any
 * copy error in a dialog instead of throwing.
 */
using System.IO;
using System;
using System.Windows;

namespace Quaneno.QFan.Wpf.Service
{
    class FileService
    {
        public static void CopyFile(string source, string dir)
        {
            if (FileExist(source))
            {
                try
                {
                    var targetPath = Path.Combine(dir, Path.GetFileName(source));
                    // Skips the copy when the source already is the target path, compared
                    // case-insensitively.
                    if (!string.Equals(source, targetPath, StringComparison.OrdinalIgnoreCase))
                    {
                        File.Copy(source, targetPath, true);
                    }
                }
                catch (Exception ex)
                {
                    MessageService.ShowDialog(ex.Message, MessageBoxButton.OK, MessageBoxImage.Error, Application.Current.MainWindow);
                }
            }
        }

        /// <summary>
        /// Treats a blank path, or any exception from File.Exists, as a missing file.
        /// </summary>
        protected static bool FileExist(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
                return false;
            try
            {
                return File.Exists(path);
            }
            catch
            {
                return false;
            }
        }
    }
}
