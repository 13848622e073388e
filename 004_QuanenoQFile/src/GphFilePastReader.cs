/*
 * Loads an older graph file fully into memory and converts it into a list of nodes on a fixed 500
 * by 370 canvas. The file is one count byte followed by that many pairs of 16-bit x and y values,
 * and any other size is rejected with a FormatException. Dispose closes the in-memory reader and
 * the source stream.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Quaneno.QFile
{
    public class GphFilePastReader : IDisposable
    {
        private BinaryReader _binaryReader;
        private readonly Stream _stream;
        public GphFileInfo FileInfo { get; }

        public List<GphNode> Nodes { get; }

        public string FilePath { get; private set; }

        internal long FileSize { get; }

        public GphFilePastReader(string fileName)
            : this(File.OpenRead(fileName))
        {
        }

        private FormatException ErrorMessageException { get; } = new FormatException("not a past gph file format.");

        private GphFilePastReader(Stream inStream)
        {
            _stream = inStream;
            inStream.Position = 0;

            // FilePath is known only when the source is a FileStream; otherwise it stays null.
            if (inStream is FileStream stream)
            {
                FilePath = stream.Name;
            }

            FileSize = inStream.Length;

            var memoryStream = new MemoryStream();
            long length = inStream.Length;
            var buffer = new byte[length];
            inStream.Read(buffer, 0, (int)length);
            memoryStream.Write(buffer, 0, (int)length);
            memoryStream.Position = 0L;
            _binaryReader = new BinaryReader(memoryStream);

            // The size minus the count byte must be whole 4-byte nodes, and the count must match;
            // for example, a 9-byte file means 2 nodes.
            if ((FileSize - 1L) % 4L != 0)
            {
                throw ErrorMessageException;
            }

            FileInfo = new GphFileInfo()
            {
                Width = 500.0d,
                Height = 370.0d
            };

            Nodes = new List<GphNode>();
            // A single count byte limits a file to 255 nodes.
            byte nodeCount = _binaryReader.ReadByte();
            if ((FileSize - 1L) / 4L != nodeCount)
            {
                throw ErrorMessageException;
            }

            for (int i = 0; i < nodeCount; i++)
            {
                ushort x = _binaryReader.ReadUInt16();
                ushort y = _binaryReader.ReadUInt16();
                // Level maps y onto 0 to 100 using Height: y=212 gives (370-212+27)/370*100 = 50,
                // while y=20 gives about 101.9, which rounds to 102 and is clamped to 100. Sample
                // is x minus 23, so x=123 gives 100.
                int level = (int)Math.Round((FileInfo.Height - y + 27.0d) / FileInfo.Height * 100.0d,
                    MidpointRounding.AwayFromZero);
                if (level < 0) level = 0;
                if (level > 100) level = 100;
                Nodes.Add(new GphNode()
                {
                    Sample = (long)Math.Round(x - 23.0d, MidpointRounding.AwayFromZero),
                    Level = (byte)level
                });
            }
        }

        public virtual void Close()
        {
            Dispose();
        }

        /// <summary>
        /// The reader field is nulled so a second Dispose skips it; the source stream is closed
        /// here as well.
        /// </summary>
        public void Dispose()
        {
            if (_binaryReader != null)
            {
                _binaryReader.Close();
                _binaryReader = null;
            }

            _stream.Close();
            _stream.Dispose();
        }
    }
}
