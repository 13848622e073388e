/*
 * Holds an idb3 XML description in memory: its format version, tool information, type, file info,
 * instrument and percussion patch lists, source files and three lists of EvFile entries.
 * Read(Stream) builds an Idb3XmlFileReader and copies all ten properties from the object it
 * exposes. Save(Stream) builds an Idb3XmlFileWriter over this object and closes it. The stream
 * overloads of both catch any exception and return false. Dispose nulls the references held by the
 * object.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Quaneno.Audio.Idb3
{
    public class Idb3XmlFile : IDisposable
    {
        public Version FormatVersion { get; set; } = new Version(3, 0, 0, 0);
        public ToolInformation ToolInformation { get; set; } = new ToolInformation();
        public IdbType Type { get; set; }
        /// <summary>
        /// Has no default, so it stays null until Read runs or it is set.
        /// </summary>
        public IdbFileInfo IdbFileInfo { get; set; }
        public List<Patch> Instruments { get; set; } = new List<Patch>();
        public List<Patch> Percussions { get; set; } = new List<Patch>();
        public List<SourceFile> SourceFiles { get; set; } = new List<SourceFile>();
        public List<EvFile> Ev1Files { get; set; } = new List<EvFile>();
        public List<EvFile> Ev2Files { get; set; } = new List<EvFile>();
        public List<EvFile> EnvFiles { get; set; } = new List<EvFile>();

        private bool isDisposed;

        public bool Read(string filePath)
        {
            // The file is opened before the try in Read(Stream), so a missing or unreadable path
            // throws instead of returning false.
            using (var fileStream = File.OpenRead(filePath))
            {
                return Read(fileStream);
            }
        }

        public bool Read(Stream stream)
        {
            try
            {
                var idb3XmlFile = new Idb3XmlFileReader(stream);

                // Assignments happen one by one; an exception partway leaves earlier properties
                // replaced and later ones unchanged. The lists are taken by reference from the
                // reader's object.
                FormatVersion = idb3XmlFile.Idb3XmlFile.FormatVersion;
                ToolInformation = idb3XmlFile.Idb3XmlFile.ToolInformation;
                Type = idb3XmlFile.Idb3XmlFile.Type;
                IdbFileInfo = idb3XmlFile.Idb3XmlFile.IdbFileInfo;
                Instruments = idb3XmlFile.Idb3XmlFile.Instruments;
                Percussions = idb3XmlFile.Idb3XmlFile.Percussions;
                SourceFiles = idb3XmlFile.Idb3XmlFile.SourceFiles;
                Ev1Files = idb3XmlFile.Idb3XmlFile.Ev1Files;
                Ev2Files = idb3XmlFile.Idb3XmlFile.Ev2Files;
                EnvFiles = idb3XmlFile.Idb3XmlFile.EnvFiles;

                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool Save(string filePath)
        {
            // As with Read, creating the stream sits outside the try, so path errors propagate.
            // FileMode.Create truncates any existing file.
            using (var stream = new FileStream(filePath, FileMode.Create))
            {
                return Save(stream);
            }
        }

        internal bool Save(Stream stream)
        {
            try
            {
                // Any exception from constructing or closing the writer makes this return false.
                var wr = new Idb3XmlFileWriter(this, stream);
                wr.Close();

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Nulling happens only on the first call with disposing true. isDisposed is set even when
        /// disposing is false.
        /// </summary>
        private void Dispose(bool diposing)
        {
            if (!isDisposed)
            {
                if (diposing)
                {
                    FormatVersion = null;
                    ToolInformation = null;
                    Instruments = null;
                    Percussions = null;
                    SourceFiles = null;
                    Ev1Files = null;
                    Ev2Files = null;
                    EnvFiles = null;
                    IdbFileInfo = null;
                }
            }
            isDisposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            // Every Dispose call also forces a full garbage collection.
            GC.Collect();
        }
    }

    /// <summary>
    /// Plain settings holder whose strings start empty, with Type defaulting to "Normal" and the
    /// count to zero.
    /// </summary>
    public class IdbFileInfo
    {
        public string IcSeries { get; set; } = string.Empty;
        public string IcBody { get; set; } = string.Empty;
        public string Type { get; set; } = "Normal";
        public int IxbeZoSubpatchCount { get; set; } = 0;
    }
}
