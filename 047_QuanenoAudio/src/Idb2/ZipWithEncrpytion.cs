/*
 * Adds, replaces, removes and extracts entries of a zip archive held in a stream or file, using
 * DotNetZip (Ionic.Zip). Archives are always saved uncompressed, with UTF-8 entry names, and a
 * password is applied only when one is given. Write operations copy the existing archive into
 * memory, change it there, then truncate the target stream and save over it, so the caller's
 * stream must be readable, writable and seekable. The path-based helpers open a FileStream and
 * delegate to the stream overloads. Stream extraction writes each entry through an
 * IOutputStreamProvider, which opens one stream per entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ionic.Zip;
using Quaneno.Core;

namespace Quaneno.Audio.Idb2
{
    /// <summary>
    ///     压缩，解压缩文件
    /// </summary>
    internal class ZipWithEncrpytion
    {
        #region 压缩操作

        /// <summary>
        ///     压缩一个或多个指定的文件
        /// </summary>
        /// <param name="sourceFiles">要压缩的文件集合</param>
        /// <param name="stream">压缩文件流</param>
        /// <param name="password">压缩密码</param>
        internal static void ZipFiles(string[] sourceFiles, Stream stream, string password = "")
        {
            // Rewind so that CopyTo below reads the archive from its first byte, wherever the
            // caller left the position.
            stream.Position = 0;
            // A zero-length stream means no archive exists yet, so a new one is built instead of
            // one being read.
            if (stream.Length == 0)
            {
                // UTF-8 entry names match the ReadOptions encoding used when reading, so names
                // with non-ASCII characters round-trip.
                using (var zip = new ZipFile(System.Text.Encoding.UTF8))
                {
                    // Entries are stored as they are, not deflated.
                    zip.CompressionLevel = Ionic.Zlib.CompressionLevel.None;

                    // A null or empty password leaves the entries unencrypted.
                    if (!string.IsNullOrEmpty(password))
                        zip.Password = password;

                    // UpdateFiles adds each file or replaces the entry of the same name. The empty
                    // archive directory puts every file at the archive root and drops its folders.
                    zip.UpdateFiles(sourceFiles, string.Empty);
                    zip.Save(stream);
                }
            }
            else
            {
                // Reading from a memory copy lets the original stream be truncated and rewritten
                // below while the zip object still has the old bytes to read existing entries
                // from.
                MemoryStream tempStream = new MemoryStream();
                stream.CopyTo(tempStream);
                tempStream.Position = 0;
                var readOptions = new ReadOptions { Encoding = System.Text.Encoding.UTF8 };
                using (var zip = ZipFile.Read(tempStream, readOptions))
                {
                    zip.CompressionLevel = Ionic.Zlib.CompressionLevel.None;

                    if (!string.IsNullOrEmpty(password))
                        zip.Password = password;

                    zip.UpdateFiles(sourceFiles, string.Empty);
                    // Rewinding and truncating make the new archive replace the old bytes
                    // completely. Without SetLength(0), a shorter archive would leave old trailing
                    // bytes behind.
                    stream.Position = 0;
                    stream.SetLength(0);
                    zip.Save(stream);
                }
            }
        }

        /// <summary>
        ///     压缩一个或多个指定的文件
        /// </summary>
        /// <param name="sourceFiles">要压缩的文件集合</param>
        /// <param name="stream">压缩文件流</param>
        /// <param name="password">压缩密码</param>
        internal static void ZipFiles(List<Tuple<string, MemoryStream>> sourceFiles, Stream stream, string password = "")
        {
            // Follows the same flow as the path-array overload, but the entries come from memory:
            // Item1 is the entry name and Item2 holds the content.
            stream.Position = 0;
            if (stream.Length == 0)
            {
                using (var zip = new ZipFile(System.Text.Encoding.UTF8))
                {
                    zip.CompressionLevel = Ionic.Zlib.CompressionLevel.None;

                    if (!string.IsNullOrEmpty(password))
                        zip.Password = password;

                    foreach (var sourceFile in sourceFiles)
                    {
                        // ToArray copies the whole buffer whatever its position, so the saved
                        // bytes don't depend on the caller's stream position or on later writes to
                        // it. An existing entry with the same name is replaced.
                        zip.UpdateEntry(sourceFile.Item1, new MemoryStream(sourceFile.Item2.ToArray()));
                    }

                    zip.Save(stream);
                }
            }
            else
            {
                MemoryStream tempStream = new MemoryStream();
                stream.CopyTo(tempStream);
                tempStream.Position = 0;
                var readOptions = new ReadOptions { Encoding = System.Text.Encoding.UTF8 };
                using (var zip = ZipFile.Read(tempStream, readOptions))
                {
                    zip.CompressionLevel = Ionic.Zlib.CompressionLevel.None;

                    if (!string.IsNullOrEmpty(password))
                        zip.Password = password;

                    foreach (var sourceFile in sourceFiles)
                    {
                        zip.UpdateEntry(sourceFile.Item1, new MemoryStream(sourceFile.Item2.ToArray()));
                    }

                    stream.Position = 0;
                    stream.SetLength(0);
                    zip.Save(stream);
                }
            }
        }

        /// <summary>
        ///     压缩一个指定的文件
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <param name="sourceStream">压缩的文件流</param>
        /// <param name="zipStream">压缩文件流</param>
        /// <param name="password">压缩密码</param>
        internal static void ZipSingleFile(string fileName, Stream sourceStream, Stream zipStream, string password = "")
        {
            // Copies from sourceStream's current position to its end. The copy is left positioned
            // at its end, which doesn't matter because ZipFiles reads it through ToArray.
            var stream = new MemoryStream();
            sourceStream.CopyTo(stream);
            ZipFiles(new List<Tuple<string, MemoryStream>> { Tuple.Create(fileName, stream) }, zipStream, password);
        }

        /// <summary>
        ///     从压缩文件中删除指定文件
        /// </summary>
        /// <param name="sourceFiles">要删除的文件集合</param>
        /// <param name="stream">压缩文件流</param>
        internal static void RemoveFiles(string[] sourceFiles, Stream stream)
        {
            stream.Position = 0;
            // Follows the same create-or-rebuild flow as ZipFiles, but no password is set here.
            if (stream.Length == 0)
            {
                using (var zip = new ZipFile(System.Text.Encoding.UTF8))
                {
                    zip.CompressionLevel = Ionic.Zlib.CompressionLevel.None;

                    zip.RemoveEntries(sourceFiles);
                    zip.Save(stream);
                }
            }
            else
            {
                MemoryStream tempStream = new MemoryStream();
                stream.CopyTo(tempStream);
                tempStream.Position = 0;
                var readOptions = new ReadOptions { Encoding = System.Text.Encoding.UTF8 };
                using (var zip = ZipFile.Read(tempStream, readOptions))
                {
                    zip.CompressionLevel = Ionic.Zlib.CompressionLevel.None;
                    zip.RemoveEntries(sourceFiles);
                    stream.Position = 0;
                    stream.SetLength(0);
                    zip.Save(stream);
                }
            }
        }

        /// <summary>
        ///     从压缩文件中删除指定文件
        /// </summary>
        /// <param name="sourceFile">要删除的文件</param>
        /// <param name="stream">压缩文件流</param>
        internal static void RemoveFile(string sourceFile, Stream stream)
        {
            RemoveFiles(new[] { sourceFile }, stream);
        }

        #endregion

        #region 解压缩操作

        /// <summary>
        ///     解压一个或多个文件
        /// </summary>
        /// <param name="files">要解压的文件集合</param>
        /// <param name="stream">压缩文件流</param>
        /// <param name="outputStreamProvider">解压文件输出流提供程序</param>
        /// <param name="password">压缩文件解压密码</param>
        internal static void ExtractFiles(string[] files, Stream stream, IOutputStreamProvider outputStreamProvider, string password = "")
        {
            // A zero-length stream counts as an archive with no entries: nothing is extracted and
            // the provider is never called.
            stream.Position = 0;
            if (stream.Length == 0)
                return;

            var readOptions = new ReadOptions { Encoding = System.Text.Encoding.UTF8 };
            // Reads straight from the caller's stream, because nothing is written back to it.
            using (var zip = ZipFile.Read(stream, readOptions))
            {
                // Entries are matched by name without folders, using a case-sensitive comparison.
                // So "a/x.wav" and "b/x.wav" both match "x.wav" and are opened under the same
                // output name.
                foreach (var entry in zip.Where(entry => files.Any(file => file == Path.GetFileName(entry.FileName))))
                {
                    // Each output stream is disposed as soon as its entry is written, so this
                    // method owns what Open returns.
                    using (var outputStream = outputStreamProvider.Open(Path.GetFileName(entry.FileName)))
                    {
                        // Only an exactly empty string means no password. A null password still
                        // goes to ExtractWithPassword.
                        if (password == string.Empty)
                            entry.Extract(outputStream);
                        else
                            entry.ExtractWithPassword(outputStream, password);
                    }
                }
            }
        }

        /// <summary>
        ///     解压一个文件
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <param name="outputStreamProvider">解压文件输出流提供程序</param>
        /// <param name="zipStream">压缩文件流</param>
        /// <param name="password">压缩文件解压密码</param>
        internal static void ExtractSingleFile(string fileName, Stream zipStream, IOutputStreamProvider outputStreamProvider, string password = "")
        {
            ExtractFiles(new[] { fileName }, zipStream, outputStreamProvider, password);
        }

        /// <summary>
        ///     解压全部文件
        /// </summary>
        /// <param name="zipStream">压缩文件流</param>
        /// <param name="outputStreamProvider">解压文件输出流提供程序</param>
        /// <param name="password">解压密码，默认为空</param>
        internal static void ExtractAllFiles(Stream zipStream, IOutputStreamProvider outputStreamProvider, string password = "")
        {
            zipStream.Position = 0;
            if (zipStream.Length == 0)
                return;

            var readOptions = new ReadOptions { Encoding = System.Text.Encoding.UTF8 };
            using (var zip = ZipFile.Read(zipStream, readOptions))
            {
                // Every entry is written under its name without folders, so entries that share a
                // name end up at the same output.
                foreach (ZipEntry entry in zip)
                {
                    using (var outputStream = outputStreamProvider.Open(Path.GetFileName(entry.FileName)))
                    {
                        if (password == string.Empty)
                            entry.Extract(outputStream);
                        else
                            entry.ExtractWithPassword(outputStream, password);
                    }
                }
            }
        }

        /// <summary>
        ///     解压全部文件，从压缩流中
        /// </summary>
        /// <param name="zipContent">压缩文件流</param>
        /// <param name="outputPath">解压文件输出目录</param>
        /// <param name="password">解压密码，默认为空</param>
        internal static void ExtractAllFiles(byte[] zipContent, string outputPath, string password = "")
        {
            // Any failure, including the IOException thrown below, reaches the caller as a plain
            // Exception that carries only the original message.
            try
            {
                var readOptions = new ReadOptions { Encoding = System.Text.Encoding.UTF8 };
                using (var memoryStream = new MemoryStream(zipContent))
                {
                    using (var zip = ZipFile.Read(memoryStream, readOptions))
                    {
                        if (password != string.Empty)
                        {
                            // With a non-empty password, the password is set on the archive for
                            // ExtractAll to use, and Encryption is set to WinZip AES-256.
                            zip.Encryption = EncryptionAlgorithm.WinZipAes256;
                            zip.Password = password;
                        }
                        // The base path is made absolute and given a trailing separator so the
                        // prefix test below can't match a sibling folder. With base "C:\out\", the
                        // target "C:\outside\x" fails StartsWith; without the separator it would
                        // pass.
                        var basePath = Path.GetFullPath(string.IsNullOrEmpty(outputPath) ? "." : outputPath);
                        if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                            basePath += Path.DirectorySeparatorChar;
                        // Every entry is checked before anything is written. One entry that
                        // resolves outside the base path, such as "..\x.wav", aborts the whole
                        // extraction before any file is created.
                        foreach (ZipEntry entry in zip)
                        {
                            var targetPath = Path.GetFullPath(Path.Combine(basePath, entry.FileName));
                            if (!targetPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                                throw new IOException(string.Format("Entry '{0}' lies outside the output directory.", entry.FileName));
                        }
                        // Unlike the stream overloads, ExtractAll keeps each entry's folder
                        // structure under outputPath and overwrites existing files without asking.
                        zip.ExtractAll(outputPath, ExtractExistingFileAction.OverwriteSilently);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        #endregion

        #region 文件路径操作

        /// <summary>
        ///     压缩一个或多个指定的文件到压缩文件（不存在时新建）
        /// </summary>
        internal static void ZipFiles(string[] sourceFiles, string zipFilePath)
        {
            // OpenOrCreate turns a missing file into an empty stream, which ZipFiles treats as a
            // new archive. No password is passed.
            using (var stream = new FileStream(zipFilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite))
            {
                ZipFiles(sourceFiles, stream);
            }
        }

        /// <summary>
        ///     压缩一个指定的文件到压缩文件（不存在时新建）
        /// </summary>
        internal static void ZipSingleFile(string sourceFile, string zipFilePath)
        {
            ZipFiles(new[] { sourceFile }, zipFilePath);
        }

        /// <summary>
        ///     从压缩文件中删除指定文件
        /// </summary>
        internal static void RemoveFile(string sourceFile, string zipFilePath)
        {
            // FileMode.Open requires the archive to exist already.
            using (var stream = new FileStream(zipFilePath, FileMode.Open, FileAccess.ReadWrite))
            {
                RemoveFile(sourceFile, stream);
            }
        }

        /// <summary>
        ///     从压缩文件中解压一个文件到指定目录
        /// </summary>
        internal static void ExtractSingleFile(string fileName, string zipFilePath, string outputPath)
        {
            // Read access is enough, because extraction writes only to files in outputPath.
            using (var stream = new FileStream(zipFilePath, FileMode.Open, FileAccess.Read))
            {
                ExtractSingleFile(fileName, stream, new DirectoryOutputStreamProvider(outputPath));
            }
        }

        /// <summary>
        ///     从压缩文件中解压全部文件到指定目录
        /// </summary>
        internal static void ExtractAllFiles(string zipFilePath, string outputPath)
        {
            // Loads the whole archive into memory and goes through the byte-array overload, so the
            // folder check applies and entries keep their folders.
            ExtractAllFiles(File.ReadAllBytes(zipFilePath), outputPath);
        }

        /// <summary>
        ///     设置压缩文件的注释
        /// </summary>
        internal static void CommentFile(string zipFilePath, string comment)
        {
            var readOptions = new ReadOptions { Encoding = System.Text.Encoding.UTF8 };
            // The file is read into memory first, so the zip is open on a buffer and Save can
            // rewrite the same path.
            using (var zip = ZipFile.Read(new MemoryStream(File.ReadAllBytes(zipFilePath)), readOptions))
            {
                zip.Comment = comment;
                zip.Save(zipFilePath);
            }
        }

        /// <summary>
        ///     解压文件输出到目录（同名文件被覆盖）
        /// </summary>
        private class DirectoryOutputStreamProvider : IOutputStreamProvider
        {
            private readonly string _directory;

            internal DirectoryOutputStreamProvider(string directory)
            {
                _directory = directory;
            }

            /// <summary>
            /// CreateDirectory does nothing if the directory already exists. FileMode.Create
            /// truncates any existing file of the same name, so later entries with the same name
            /// overwrite earlier ones.
            /// </summary>
            public Stream Open(string fileName)
            {
                Directory.CreateDirectory(_directory);
                return new FileStream(Path.Combine(_directory, fileName), FileMode.Create, FileAccess.Write);
            }
        }

        #endregion
    }
}
