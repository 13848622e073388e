/*
 * Deletes a file if it exists and ignores any exception from the check or the delete.
 */
using System;
using System.IO;

namespace Quaneno.QSound.Util
{
    class FileUtil
    {
        public static void Delete(string path)
        {
            try
            {
                if (File.Exists(path))
                    File.Delete(path);
            }
            catch (Exception) { }
        }
    }
}
