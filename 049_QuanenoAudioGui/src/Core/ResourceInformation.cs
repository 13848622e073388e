/*
 * Records a file's path, last write time and MD5 hash of its contents at construction, together
 * with a source object and extra parameters, so that Compare can tell whether another record
 * refers to the same unchanged file with the same parameters. The constructor reads the whole file
 * and throws if it cannot be opened.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace Quaneno.Audio.Gui.Core
{
    internal class ResourceInformation<T>
    {
        internal ResourceInformation(string filePath, T source, params object[] parameters)
        {
            FilePath = filePath;

            LastWriteTime = File.GetLastWriteTime(filePath);

            using (var fs = File.OpenRead(filePath))
            using (var md5 = MD5.Create())
                Hash = String.Join("-",
                    md5.ComputeHash(fs).Select(item => string.Format("{0:X2}", item))
                    );

            Source = source;

            Parameters = parameters;
        }

        internal string FilePath { get; }
        internal DateTime LastWriteTime { get; }
        internal string Hash { get; }
        internal T Source { get; set; }

        internal object[] Parameters { get; }

        /// <summary>
        /// ファイルパス、バージョン、パラメーターの情報を比較します。
        /// </summary>
        /// <param name="information">比較対象の Resource 情報 </param>
        /// <param name="complete">
        /// 完全なファイルパス、バージョン情報とパラメーター（True）
        /// ファイルパスとパラメーターのみ（False）で比較します。
        /// </param>
        /// <returns>true: 一致, false: 不一致</returns>
        internal bool Compare(ResourceInformation<T> information, bool complete = true)
        {
            // Path and parameter count are always checked, while write time and hash are checked
            // only when complete is true. Equal counts make the loop below safe to index both
            // arrays.
            var result =
                FilePath == information.FilePath &&
                information.Parameters.Length == Parameters.Length &&
                (!complete ||
                 (LastWriteTime == information.LastWriteTime && Hash == information.Hash)
                );

            if (!result)
                return result;

            for (var i = 0; i < Parameters.Length; i++)
            {
                // Parameters must match in order; Equals is called on this instance's element.
                if (!Parameters[i].Equals(information.Parameters[i]))
                    return false;
            }

            return true;
        }
    }
}
