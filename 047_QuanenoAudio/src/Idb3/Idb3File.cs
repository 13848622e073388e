/*
 * Holds an idb3 package as a zip archive in memory and edits it in place. Construction or Read
 * copies the whole source stream and passes it to Idb3FileReader. The payload is then kept twice:
 * as a byte array that later edits leave unchanged, and as a working MemoryStream. If the reader
 * rejects the input but it is still a zip, it is treated as an Idb2 package and rebuilt into the
 * idb3 layout. Adding, removing and extracting entries and reading or writing Idb.xml all go
 * through ZipWithEncrpytion against the working stream, and Save hands the whole object to
 * Idb3FileWriter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ionic.Zip;
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Idb2;
using Quaneno.Core;

namespace Quaneno.Audio.Idb3
{
    /// <summary>
    /// Idb3 (Integrated Database format version 3)
    /// </summary>
    public class Idb3File : IDisposable
    {
        private bool isDisposed = false;
        /// <summary>
        /// Working copy of the archive. Read, the upgrade and password removal each replace it with
        /// a new stream, so outside references to the old instance go stale after those calls.
        /// </summary>
        private MemoryStream _dataStream = new MemoryStream();
        internal Idb3FileInfo FileInfo { get; private set; } = new Idb3FileInfo();

        /// <summary>
        /// Payload as returned by the reader at load time; ExtractOriginalAllSourceFiles reads from
        /// this rather than from the edited working stream.
        /// </summary>
        private byte[] _idbData;
        /// <summary>
        /// Document most recently saved or produced by an upgrade; ReadIdbFile returns it when set
        /// instead of extracting Idb.xml again.
        /// </summary>
        private Idb3XmlFile _xmlFile = null;
        private const string PASSWORD = "<zip-password>";
        private const string XmlFileName = "Idb.xml";

        /// <summary>
        /// Set only after UpdateZipFileFormat converts an Idb2 archive successfully.
        /// </summary>
        public bool IsUpgrade { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Idb3File"/> class.
        /// </summary>
        public Idb3File()
        {
        }

        /// <summary>
        /// Snapshots the working archive into a new array and restores its position afterwards, so
        /// a caller in the middle of reading it is not disturbed. ToArray still works on a closed
        /// MemoryStream.
        /// </summary>
        internal byte[] GetData()
        {
            MemoryStream stream = new MemoryStream();
            var position = _dataStream.Position;
            _dataStream.Position = 0;
            _dataStream.CopyTo(stream);
            stream.Close();
            _dataStream.Position = position;
            return stream.ToArray();
        }

        /// <summary>
        /// Opens the specified idb3 file.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <exception cref="Exception">The specified idb3 file is not valid.</exception>
        public Idb3File(string filePath)
        {
            // The file is opened read-only and closed on return, because Read buffers the entire
            // content into memory.
            using (var fStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                if (!Read(fStream))
                {
                    throw new Exception("The file is invalid .idb3 file.");
                }
            }
        }
        /// <summary>
        /// The stream must be seekable, because Read rewinds it to position 0 and then restores it.
        /// </summary>
        public Idb3File(Stream stream)
        {
            if (!Read(stream))
            {
                throw new Exception("The file is invalid .idb3 file.");
            }
        }

        /// <summary>
        /// Any exception from the writer is swallowed and reported only as false.
        /// </summary>
        public bool Save(string filePath)
        {
            try
            {
                var writer = new Idb3FileWriter(filePath, this);
                writer.Close();

                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool Read(string filePath)
        {
            using (var fStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                return Read(fStream);
            }
        }

        /// <summary>
        /// The whole stream is copied from position 0, whatever its current position, and that
        /// position is then restored. If the idb3 reader throws, control falls through to the
        /// legacy Idb2 path.
        /// </summary>
        public bool Read(Stream stream)
        {
            try
            {
                using var dataStream = new MemoryStream();
                var position = stream.Position;
                stream.Position = 0;
                stream.CopyTo(dataStream);
                stream.Position = position;
                dataStream.Position = 0;
                using var reader = new Idb3FileReader(dataStream, true);

                _idbData = reader.Data;
                _dataStream = new MemoryStream();
                _dataStream.Write(reader.Data, 0, reader.Data.Length);
                _dataStream.Position = 0;
                // When the reported format version has major number 0, the archive is re-zipped
                // without the password.
                if (reader.FileInfo.FileFormatVersion.Major == 0 && reader.FileInfo.FileFormatVersion.Major == 0)
                {
                    CancelZipFilePassword();
                }

                return true;
            }
            catch
            {
                // Fallback for input the idb3 reader rejects. Content that is not a zip returns
                // false, and any exception thrown here also yields false.
                try
                {
                    using var dataStream = new MemoryStream();
                    var position = stream.Position;
                    stream.Position = 0;
                    stream.CopyTo(dataStream);
                    stream.Position = position;

                    dataStream.Position = 0;

                    if (!ZipFile.IsZipFile(dataStream, false))
                    {
                        return false;
                    }

                    dataStream.Position = 0;
                    return UpdateZipFileFormat(dataStream);
                }
                catch
                {
                    return false;
                }

            }

        }

        /// <summary>
        /// Without a cached document, extracts Idb.xml from the working archive into memory and
        /// parses it; the parsed result is returned without being stored in the cache.
        /// </summary>
        public Idb3XmlFile ReadIdbFile()
        {
            if (_xmlFile != null)
            {
                return _xmlFile;
            }

            var outputStreamProvider = new OutputMemoryStream();

            ZipWithEncrpytion.ExtractSingleFile("Idb.xml", _dataStream, outputStreamProvider);

            var idbFile = new Idb3XmlFile();
            // The extracted bytes are copied into a new stream, so parsing starts at position 0
            // whatever position the provider's stream was left at.
            idbFile.Read(new MemoryStream(outputStreamProvider.MemoryStream.ToArray()));
            return idbFile;
        }

        /// <summary>
        /// Serializes the document into memory, writes it into the working archive as Idb.xml and
        /// caches it, so ReadIdbFile then returns this same instance.
        /// </summary>
        public void SaveIdbFile(Idb3XmlFile idb3XmlFile)
        {
            using var tempStream = new MemoryStream();
            idb3XmlFile.Save(tempStream);
            tempStream.Position = 0;
            ZipWithEncrpytion.ZipSingleFile("Idb.xml", tempStream, _dataStream);
            _xmlFile = idb3XmlFile;
        }

        public void AddWaveSourceFiles(List<string> filePaths)
        {
            ZipWithEncrpytion.ZipFiles(filePaths.ToArray(), _dataStream);
        }

        public void RemoveWaveSourceFiles(List<string> filePaths)
        {
            ZipWithEncrpytion.RemoveFiles(filePaths.ToArray(), _dataStream);
        }

        public void RemoveWaveSourceFile(string filePath)
        {
            ZipWithEncrpytion.RemoveFile(filePath, _dataStream);
        }

        /// <summary>
        /// Failures are rethrown as a plain Exception carrying only the message, so the original
        /// exception type and stack trace are not passed on.
        /// </summary>
        public void ExtractAllSourceFiles(IOutputStreamProvider outputStreamProvider)
        {
            try
            {
                ZipWithEncrpytion.ExtractAllFiles(_dataStream, outputStreamProvider);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Works from the bytes captured at load time, so entries added or removed since then do
        /// not appear in the output.
        /// </summary>
        public void ExtractOriginalAllSourceFiles(string outputPath)
        {
            try
            {
                ZipWithEncrpytion.ExtractAllFiles(_idbData, outputPath);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Writes the entry to targetDirectory/fileName and returns that path. If no file exists
        /// there afterwards, the call fails even when extraction raised nothing.
        /// </summary>
        public string ExtractSingleSourceFile(string fileName, string targetDirectory)
        {
            try
            {
                ZipWithEncrpytion.ExtractSingleFile(fileName, _dataStream, new DefaultFileOutputStreamProvider(Path.Combine(targetDirectory, fileName)));
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            var path = Path.Combine(targetDirectory, fileName);

            if (!File.Exists(path))
            {
                throw new Exception("Extract failed");
            }
            return path;
        }

        /// <summary>
        /// Copies the zip into the working stream, then parses a snapshot as Idb2File to convert
        /// its XML. Every entry is extracted with the password and re-zipped into a fresh stream.
        /// Idb.xml is written last, so the converted document replaces the one taken from the old
        /// archive. If extraction or re-zipping fails, the method returns false and IsUpgrade stays
        /// false.
        /// </summary>
        private bool UpdateZipFileFormat(Stream zipStream)
        {
            _dataStream = new MemoryStream();
            var position = zipStream.Position;
            zipStream.Position = 0;
            zipStream.CopyTo(_dataStream);
            zipStream.Position = position;

            // The Idb2 parser gets its own copy of the bytes, so disposing it leaves the working
            // stream untouched.
            using var stream = new MemoryStream(GetData());

            using var idb2File = new Idb2File(stream);
            {
                _xmlFile = idb2File.Idb2XmlFile.ConvertIdb3XmlFile();
                try
                {
                    var outputStreamProvider = new OutputMemoryStream();

                    ZipWithEncrpytion.ExtractAllFiles(_dataStream, outputStreamProvider, PASSWORD);
                    _dataStream?.Dispose();
                    _dataStream = new MemoryStream();
                    ZipWithEncrpytion.ZipFiles(outputStreamProvider.FileList, _dataStream);

                }
                catch
                {
                    return false;
                }
                SaveIdbFile(_xmlFile);
            }
            IsUpgrade = true;
            return true;
        }

        /// <summary>
        /// Extracts every entry into memory with the password, then rebuilds the working stream by
        /// zipping them again without a password argument.
        /// </summary>
        private void CancelZipFilePassword()
        {
            var outputStreamProvider = new OutputMemoryStream();

            ZipWithEncrpytion.ExtractAllFiles(_dataStream, outputStreamProvider, PASSWORD);
            _dataStream?.Dispose();
            _dataStream = new MemoryStream();
            ZipWithEncrpytion.ZipFiles(outputStreamProvider.FileList, _dataStream);
        }

        #region IDisposable Members

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="diposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        private void Dispose(bool diposing)
        {
            // Guard so that a second Dispose call does nothing.
            if (!isDisposed)
            {
                if (diposing)
                {
                    _dataStream?.Dispose();
                    _dataStream = null;
                    _xmlFile?.Dispose();
                    _xmlFile = null;
                    FileInfo = null;
                }
                isDisposed = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.Collect();
        }
        #endregion
    }
}
