/*
 * Copies an Idb2 archive from a file or stream into an in-memory buffer, extracts the XML entry
 * named by XmlFileName through the password-based zip helper, and parses it into Idb2XmlFile. Read
 * then compares the metadata's major and minor version with CurrentVersion to set IsUpgradeIdb,
 * and passes the metadata to the upgrade helper. Both constructors throw when Read reports
 * failure, and Dispose releases the buffer and the metadata.
 */
using Ionic.Zlib;
using Quaneno.Audio.Idb3;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.IO;
using Quaneno.Audio.Idb2;

// ReSharper disable once CheckNamespace
namespace Quaneno.Audio.Idb2
{
    internal class Idb2File : IDisposable
    {
        
        private const string XmlFileName = "Idb.xml";
        private bool isDisposed;

        private const string PASSWORD = "ALBneMcbq37fFi";

        private static readonly Quaneno.Core.Version CurrentVersion = new Quaneno.Core.Version(1, 3, 0, 0);

        internal Idb2XmlFile Idb2XmlFile { get; private set; }

        internal bool IsUpgradeIdb { get; private set; }

        private MemoryStream _dataStream = new MemoryStream();

        public Idb2File(string filePath)
        {
            if (!Read(filePath)) throw new Exception("this file idb2 xml format error.");
        }

        internal Idb2File(Stream stream)
        {
            if (!Read(stream)) throw new Exception("this file idb2 xml format error.");
        }


        public bool Read(string filePath)
        {
            using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                return Read(fileStream);
        }


        /// <summary>
        /// Copies the whole stream from position 0, whatever its current position, then restores
        /// that position, so the stream must be seekable. Any exception, including a failed
        /// extraction or parse, makes it return false.
        /// </summary>
        internal bool Read(Stream stream)
        {
            try
            {
                var position = stream.Position;
                stream.Position = 0;
                stream.CopyTo(_dataStream);
                stream.Position = position;

                Idb2XmlFile = ReadIdbMetaData();
                IsUpgradeIdb = false;
                // Only major and minor are compared: metadata 1.2.x gives 1.2 < 1.3, so
                // IsUpgradeIdb becomes true, while 1.3.7 compares equal to 1.3 and leaves it
                // false.
                var upgradeIdbVersion = new System.Version(Idb2XmlFile.Version.Major, Idb2XmlFile.Version.Minor);
                var currentIdbVersion = new System.Version(CurrentVersion.Major, CurrentVersion.Minor);
                if (upgradeIdbVersion < currentIdbVersion)
                {
                    IsUpgradeIdb = true;
                }
                // Runs on every successful read, whether or not IsUpgradeIdb was set.
                UpgradeUtility.UpgradeHelper.Upgrade(Idb2XmlFile, new System.Version(CurrentVersion.Major,CurrentVersion.Minor));
                return true;
            }
            catch
            {
                _dataStream = new MemoryStream();
                return false;
            }
        }

        private Idb2XmlFile ReadIdbMetaData()
        {
            var outputMemoryStream = new OutputMemoryStream();
            ZipWithEncrpytion.ExtractSingleFile(XmlFileName, _dataStream, outputMemoryStream, PASSWORD);
            // The extracted bytes are copied into a new stream so the reader starts at position 0.
            var reader = new Idb2XmlFileReader(new MemoryStream(outputMemoryStream.MemoryStream.ToArray()));

            return reader.Idb2XmlFile;
        }

        void Dispose(bool diposing)
        {
            if (!isDisposed)
            {
                if (diposing)
                {
                    _dataStream?.Dispose();
                    _dataStream = null;

                    Idb2XmlFile?.Dispose();
                    Idb2XmlFile = null;
                }
            }
            isDisposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.Collect();
        }
    }
}
