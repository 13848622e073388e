/*
 * Parses a configure file's RIFF chunks into the matching IConfigureFile. Init reads the chip-name
 * chunk to get a mask id, reads the data chunk, then reads the config block info chunk using that
 * id. It then asks ReaderFactory for the family-specific file and copies every remaining chunk
 * into that file's ExternalChunkList. A missing or empty required chunk, or a family the factory
 * does not know, raises the shared FormatException. The finished object is exposed through
 * ConfigureFile.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;

using Quaneno.Bin.Core;
using Quaneno.Configure.Factory;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Configure.Core
{
    class ConfigureFileReader : QuanenoRiffFileReader
    {
        /// <summary>
        /// One exception instance is reused for every failure this reader reports.
        /// </summary>
        readonly FormatException                    ErrorMessageException                 = new("not a Quaneno cb file format.");

        /// <summary>
        /// Each Description is the four-character RIFF chunk id. The numeric order matters because
        /// the read methods select by range: 0–1 is the chip name, 2–3 is data, 4–5 is config block
        /// info. Each plain id is paired with its x-prefixed variant.
        /// </summary>
        enum ChunkId
        {
            [Description(" icb")]   IcBody              = 0x00,
            [Description("xicb")]   IcBody_Encrypt      = 0x00 + 1,

            [Description(" dat")]   Data                = 0x00 + 2,
            [Description("xdat")]   Data_Encrypt        = 0x00 + 3,

            [Description(" cbi")]   ConfigBlockInfo     = 0x00 + 4,
            [Description("xcbi")]   ConfigBlock_Encrypt = 0x00 + 5,
        }

        public ConfigureFileReader(
            string filePath)
            : base(filePath)
        {
        }

        public ConfigureFileReader(Stream stream, bool releaseStream = true)
             : base(stream, releaseStream)
        {
        }

        /// <summary>
        /// Order is required. The info parser needs the mask id from the first step.
        /// ReadExternalRiffChunk adds to ConfigureFile's list, so ConfigureFile must be built
        /// first. The reader's Length and FilePath become the file size and path.
        /// </summary>
        protected override void Init()
        {
            var         id              = ReadConfigureFileIcbody();
            var         data            = ReadConfigureFileData();
            var         info            = ReadQuanenoRiffConfigBlockInfo(id);

            ConfigBlockConvertResult convertResult = new() { ConvertedData = data };
            
            // A null result means the family has no configure file type, which is reported as a
            // format error.
            ConfigureFile               =  Factory.ReaderFactory.GetConfigureFile(info, convertResult, Length, FilePath) ?? throw  ErrorMessageException;

            ReadExternalRiffChunk();
        }

        /// <summary>
        /// Only IcBody and IcBody_Encrypt pass the filter. If both are present, the later one in
        /// enum order ("xicb") overwrites the first. Its text is resolved to an id through
        /// MaskRomManager.
        /// </summary>
        MaskRomId ReadConfigureFileIcbody()
        {
            // -1 marks "no chip-name chunk seen".
            var         chipId          = (MaskRomId) (-1);

            foreach (ChunkId chunkId in Enum.GetValues(typeof(ChunkId)))
            {
                if
                    (   !Chunks.TryGetChunk
                            (EnumEx.GetDescription(chunkId), out RiffChunk chunk)
                    ||  chunkId > ChunkId.IcBody_Encrypt
                    )
                {
                    continue;
                }

                chipId          = MaskRomManager.GetBody(new QuanenoRiffFileText(BinaryReader, chunk).Text).Id;
            }

            // Neither chip-name chunk was present.
            if ((MaskRomId)(-1) == chipId)
            {
                throw ErrorMessageException;
            }

            return chipId;
        }

        /// <summary>
        /// Only the " dat" and "xdat" chunks pass the range test. When both exist, "xdat" wins
        /// because it comes later.
        /// </summary>
        byte[] ReadConfigureFileData()
        {
            byte[] data = null;

            foreach (ChunkId chunkId in Enum.GetValues(typeof(ChunkId)))
            {
                if
                    (   !Chunks.TryGetChunk
                            (EnumEx.GetDescription(chunkId), out RiffChunk chunk)
                    ||   chunkId < ChunkId.Data
                    ||   chunkId > ChunkId.Data_Encrypt
                    )
                {
                    continue;
                }

                data            = GetChunkData(chunk);
            }

            // An absent chunk and a zero-length chunk are both treated as a bad format.
            if (data == null || data.Length == 0)
            {
                throw ErrorMessageException;
            }

            return data;
        }

        /// <summary>
        /// Only values 4 and 5 pass the filter. The later one wins when both are present. The chunk
        /// is parsed by the family that id maps to.
        /// </summary>
        QuanenoRiffAbstractConfigBlockInfo ReadQuanenoRiffConfigBlockInfo(MaskRomId id)
        {
            QuanenoRiffAbstractConfigBlockInfo  info            = null;

            foreach (ChunkId chunkId in Enum.GetValues(typeof(ChunkId)))
            {
                if
                    (   !Chunks.TryGetChunk
                            (chunkId.GetDescription(), out RiffChunk chunk)
                    ||  chunkId < ChunkId.ConfigBlockInfo
                    )
                {
                    continue;
                }

                info            = ReaderFactory.GetQuanenoRiffConfigBlockInfo(id, BinaryReader, chunk);
            }

            // A null here means no info chunk was found or the factory does not know the family.
            return info  ?? throw ErrorMessageException;
        }

        /// <summary>
        /// Puts every chunk besides the info, body, data and config block chunks into the
        /// configure file's external chunk list, so that they go on into the bin files the file is
        /// applied to. A reader version limit chunk is read as such; any other is kept as its
        /// bytes under its id.
        /// </summary>
        void ReadExternalRiffChunk()
        {
            foreach (RiffChunk chunk in Chunks)
            {
                string id = chunk.IdentifierAsString;
                // Skips "nfmt" and every id already listed in ChunkId, so the body, data and info
                // chunks are not copied twice.
                if (id == "nfmt" || Enum.GetValues(typeof(ChunkId)).Cast<ChunkId>().Any(chunkId => chunkId.GetDescription() == id))
                {
                    continue;
                }

                // Both the plain and the encrypted limit id are parsed into a typed limit object,
                // which callers can fetch with TryGetExternalChunk.
                if (id == Bin.Core.ChunkId.BinFileReaderVersionLimit.GetDescription() || id == Bin.Core.ChunkId.BinFileReaderVersionLimit_Encrypt.GetDescription())
                {
                    ConfigureFile.ExternalChunkList.Add(new QuanenoRiffBinFileReaderLimitInfo(BinaryReader, chunk));
                }
                else
                {
                    // Anything else keeps its raw bytes and its original id.
                    ConfigureFile.ExternalChunkList.Add(new ExternalChunk(id, GetChunkData(chunk)));
                }
            }
        }

        /// <summary>
        /// A chunk kept as its bytes, to be written back unchanged under its own id.
        /// </summary>
        sealed class ExternalChunk : IExternalDataRiffSerializable
        {
            readonly string _id;

            internal ExternalChunk(string id, byte[] bytes)
            {
                _id = id;
                Bytes = bytes;
            }

            public byte[] Bytes { get; }

            /// <summary>
            /// Writes the whole array, from offset 0 through its full length.
            /// </summary>
            public long Serialize(RiffFileWriter writer) => writer.Write(Bytes, 0, Bytes.Length);

            public string GetChunkId() => _id;
        }

        /// <summary>
        /// Null until Init has run.
        /// </summary>
        internal IConfigureFile ConfigureFile { get; private set; }
    }
}
