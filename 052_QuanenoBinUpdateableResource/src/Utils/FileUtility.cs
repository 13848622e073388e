/*
 * File helpers: encrypting and decrypting through Cryptor by way of temporary files, deleting one
 * or many files, converting between absolute and relative paths with Uri, and testing a file for
 * empty content or reading its bytes. Almost all work runs inside catch-all blocks, so failure
 * shows up only as a fallback value (an empty string, true, null) or not at all. EncryptFile calls
 * DeleteFile to clear the original path before the encrypted temp file is moved into its place.
 */
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.Bin.UpdateableResource.Utils
{
    /// <summary>
    /// 檔案工具類別
    /// </summary>
    public class FileUtility
    {
        /// <summary>
        /// 解密檔案
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="decryptFilePath"></param>
        public static void DecryptFile(string filePath, out string decryptFilePath)
        {
            // The output path is assigned before the try, so the caller receives a temp file path
            // even when decryption throws. That file exists either way, holding whatever Cryptor
            // wrote, possibly nothing, and this method never deletes it.
            decryptFilePath = Path.GetTempFileName();
            try
            {
                Cryptor.DecryptFile(filePath, decryptFilePath, null);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 加密檔案
        /// </summary>
        /// <param name="filePath"></param>
        public static void EncryptFile(string filePath)
        {
            try
            {
                // Writes the encrypted data to a temp file first, so the original stays untouched
                // if encryption throws.
                string encryptFilePath = Path.GetTempFileName();
                Cryptor.EncryptFile(filePath, encryptFilePath, null);
                // The original is deleted before the move because File.Move fails when the
                // destination already exists. If the move itself then fails, the encrypted data
                // remains only in the temp file.
                DeleteFile(filePath);
                System.IO.File.Move(encryptFilePath, filePath);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 刪除多個檔案
        /// </summary>
        /// <param name="files"></param>
        public static void DeleteFiles(List<string> files)
        {
            try
            {
                // DeleteFile swallows its own errors, so one bad path does not stop the loop. The
                // outer catch only sees failures of the list itself, such as a null list.
                foreach (var file in files)
                {
                    DeleteFile(file);
                }
            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }
        }

        /// <summary>
        /// 刪除檔案
        /// </summary>
        /// <param name="file"></param>
        public static void DeleteFile(string file)
        {
            try
            {
                // A missing file is a no-op. Other failures, such as a locked file or denied
                // access, are swallowed, so the file can still exist after the call.
                if (!System.IO.File.Exists(file))
                {
                    return;
                }
                System.IO.File.Delete(file);
            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }
        }

        /// <summary>
        /// 獲取相對路徑
        /// </summary>
        /// <param name="path1">絕對路徑</param>
        /// <param name="path2">檔案路徑</param>
        /// <returns></returns>
        public static string RelativeFilePath(string path1, string path2)
        {
            try
            {
                // Both arguments must be absolute; anything else lands in the catch and returns an
                // empty string. The base is treated like a URL: from C:\a\b\ to C:\a\b\c\d.txt the
                // result is c\d.txt, but without the trailing separator the last segment of path1
                // counts as a file name and the result is b\c\d.txt.
                Uri path1Uri = new Uri(path1, UriKind.Absolute);
                Uri path2Uri = new Uri(path2, UriKind.Absolute);
                // Unescaping turns sequences such as %20 back into spaces, and the replace
                // converts the forward slashes that Uri produces into the platform separator.
                return Uri.UnescapeDataString(path1Uri.MakeRelativeUri(path2Uri).ToString()).Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
            }
            catch (Exception ex)
            {
                var message = ex.Message;
                return string.Empty;
            }
        }

        /// <summary>
        /// 獲取絕對路徑
        /// </summary>
        /// <param name="absolutePath">絕對路徑</param>
        /// <param name="relativePath">相對路徑</param>
        /// <returns></returns>
        public static string AbsoluteFilePath(string absolutePath, string relativePath)
        {
            try
            {
                Uri absolutePathUri = new Uri(absolutePath, UriKind.Absolute);
                // RelativeOrAbsolute lets an absolute second argument through, and combining then
                // returns that path unchanged. As in RelativeFilePath, the base needs a trailing
                // separator: C:\a\b\ plus c/d.txt gives C:\a\b\c\d.txt, while C:\a\b plus the same
                // gives C:\a\c\d.txt.
                Uri relativePathUri = new Uri(relativePath, UriKind.RelativeOrAbsolute);
                Uri resultUri = new Uri(absolutePathUri, relativePathUri);
                return resultUri.LocalPath;
            }
            catch (Exception ex)
            {
                var message = ex.Message;
                return string.Empty;
            }
        }

        /// <summary>
        /// 是否為空檔
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static bool EmptyFile(string filePath)
        {
            try
            {
                // Starts as true and flips only on the first non-empty line. So a file of nothing
                // but line breaks counts as empty, while a line holding only spaces does not.
                bool result = true;
                using (var sr = new StreamReader(filePath))
                {
                    while (!sr.EndOfStream)
                    {
                        if (!string.IsNullOrEmpty(sr.ReadLine()))
                        {
                            result = false;
                            break;
                        }
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                // A missing or unreadable file is also reported as empty.
                return true;
            }
        }

        public static List<byte> GetFileData(string path)
        {
            try
            {
                byte[] datas = System.IO.File.ReadAllBytes(path);
                // A zero-length file returns null, the same as a read failure, so callers cannot
                // tell the two cases apart. Otherwise the bytes are copied into a new list.
                if (datas.Length == 0)
                {
                    return null;
                }
                return datas.ToList();
            }
            catch
            {
                return null;
            }
        }
    }
}
