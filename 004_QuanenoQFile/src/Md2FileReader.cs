/*
 * Parses the current md2 container: an info chunk holding the format version, one kept IDB payload
 * and any number of MIDI payloads. Init makes two passes over ChunkId in declaration order,
 * reading each chunk through the shared BinaryReader. The first pass builds FileInfo from bif or
 * xbif chunks and requires both it and the base reader's Info. The second pass collects payloads
 * from the idb and mid chunks.
 */
namespace Quaneno.QFile
{
    using Quaneno.Core;
    using Quaneno.Util;

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;

    internal class Md2FileReader : QuanenoRiffFileReader, IMd2FileReader
    {
        private enum ChunkId
        {
            [Description(" bif")]
            Info,
            [Description("xbif")]
            Info_Encrypt,
            [Description(" idb")]
            Idb,
            [Description("xidb")]
            Idb_Encrypt,
            [Description(" mid")]
            Mid,
            [Description("xmid")]
            Mid_Encrypt,
        }

        private readonly FormatException ErrorMessageException = new FormatException("not a md2 file format.");

        public List<Md2MidiData> MidiDatas { get; private set; }

        public IdbFileData IdbDatas { get; private set; }
        public Md2FileInfo FileInfo { get; private set; }

        internal Md2FileReader(string fileName)
            : base(fileName)
        {

        }

        internal Md2FileReader(Stream inStream, bool releaseStream = true)
            : base(inStream, releaseStream)
        {

        }

        protected override void Init()
        {
            List<RiffChunk> chunks;

            MidiDatas = new List<Md2MidiData>();

            foreach (ChunkId chunkid in Enum.GetValues(typeof(ChunkId)))
            {
                base.Chunks.TryGetChunks(chunkid.GetDescription(), out chunks);
                if (chunks != null)
                {
                    // The filter tests the loop's chunkid, so only bif and xbif chunks are parsed
                    // here. When both exist, the xbif chunk is visited last and decides FileInfo.
                    foreach (RiffChunk chunk in chunks.Where(chunk => chunkid == ChunkId.Info || chunkid == ChunkId.Info_Encrypt))
                    {
                        FileInfo = new Md2FileInfo(base.BinaryReader, chunk);
                    }
                }
            }

            // A file without a bif chunk is rejected here as well.
            if (base.Info == null || FileInfo == null)
            {
                throw ErrorMessageException;
            }

            foreach (ChunkId chunkid in Enum.GetValues(typeof(ChunkId)))
            {
                base.Chunks.TryGetChunks(chunkid.GetDescription(), out chunks);
                if (chunks != null)
                {
                    // Each idb chunk replaces IdbDatas, so only the last one survives, while every
                    // mid chunk is appended; plain mid chunks come before xmid ones in MidiDatas.
                    // Info chunks match no case and are skipped.
                    foreach (RiffChunk chunk in chunks)
                    {
                        switch (chunkid)
                        {
                            case ChunkId.Idb:
                            case ChunkId.Idb_Encrypt:
                                IdbDatas = new IdbFileData(base.BinaryReader, chunk) { FileType = FileType.IDB };
                                break;
                            case ChunkId.Mid:
                            case ChunkId.Mid_Encrypt:
                                MidiDatas.Add(new Md2MidiData(base.BinaryReader, chunk) { FileType = FileType.Midi });
                                break;
                        }
                    }
                }
            }
        }
    }
}
