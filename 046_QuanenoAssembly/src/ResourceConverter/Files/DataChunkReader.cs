/*
 * RIFF reader that pulls the payload out of a " dat" or "xdat" chunk and reports the file type
 * from the header info parsed by its base reader.
 */
namespace Quaneno.Assembly.ResourceConverter.Files
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using Quaneno.Core;
    using Quaneno.Util;

    internal class DataChunkReader : QuanenoRiffFileReader
    {
        public DataChunkReader(string fileName)
            : base(fileName)
        {
        }

        public DataChunkReader(Stream inStream, bool releaseStream = true)
            : base(inStream, releaseStream)
        {
        }

        /// <summary>
        /// Chunk IDs are tried in enum order, Data then DataEncrypt, and every matching chunk
        /// overwrites Datas, so when both kinds are present the last xdat chunk wins.
        /// </summary>
        protected override void Init()
        {
            List<RiffChunk> chunks = null;

            foreach (ChunkId item in typeof(ChunkId).GetEnumValues())
            {
                // A null result means no chunk carries this ID, and the loop moves on to the next
                // ID.
                this.Chunks.TryGetChunks(item.GetDescription(), out chunks);

                if (chunks == null)
                {
                    continue;
                }

                foreach (RiffChunk chunk in chunks)
                {
                    switch (item)
                    {
                        case ChunkId.Data:
                        case ChunkId.DataEncrypt:
                            this.Datas = new QuanenoRiffBytes(this.BinaryReader, chunk).Bytes;
                            break;
                    }
                }
            }

            // A file with neither chunk is rejected, and GeneralFile relies on that to move on to
            // its next reading attempt.
            if (this.Datas == null)
            {
                throw new FormatException("not contains data chunk.");
            }
        }

        public FileType GetFileType()
        {
            return this.Info.FileType.FileType;
        }

        public byte[] Datas { get; set; }

        private enum ChunkId
        {
            [Description(" dat")]
            Data,

            [Description("xdat")]
            DataEncrypt
        }
    }
}
