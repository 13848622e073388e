/*
 * Builds an LEDStripFile from the RIFF chunks that AbsSignalFileReader has found, in three passes
 * over ChunkId: first the info chunk, then the data chunks, then the tool-version-limit chunks.
 * Each kind of chunk is accepted under both its plain id and its x-prefixed id, both taken from
 * the Description attributes. The passes run in that order so Information is already set when a
 * data chunk is converted. A missing info or data chunk, or a failed conversion, raises a
 * FormatException, and File is assigned only after all passes succeed.
 */
using System.IO;
using System.ComponentModel;
using System;
using Quaneno.Core;
using System.Linq;
using Quaneno.Util;
using Quaneno.Signal.Core;

namespace Quaneno.Signal
{
    internal class LEDStripFileReader : AbsSignalFileReader
    {
        private readonly FormatException ErrorMessageException = new FormatException("not a led strip file format.");

        internal LEDStripFileReader(string filePath) : base(filePath)
        {
        }

        internal LEDStripFileReader(Stream inStream, SignalReadConfigure configure) : base(inStream, configure)
        {
        }

        protected override void Init()
        {
            LEDStripFile file = new LEDStripFile(Info, FilePath);
            foreach (ChunkId chunkid in Enum.GetValues(typeof(ChunkId)))
            {
                Chunks.TryGetChunks(chunkid.GetDescription(), out var chunks);
                if (chunks != null)
                {
                    // The filter tests only the id in hand. For Info and Info_Encrypt every chunk
                    // passes, and each one read replaces Information; for any other id, no chunk
                    // passes.
                    foreach (RiffChunk chunck in chunks.Where(chunk => chunkid == ChunkId.Info || chunkid == ChunkId.Info_Encrypt))
                    {
                        file.Information = new LEDStripFileInformation(BinaryReader, chunck);
                    }
                }
            }

            if (file.Information == null)
            {
                throw ErrorMessageException;
            }

            foreach (ChunkId chunkid in Enum.GetValues(typeof(ChunkId)))
            {
                Chunks.TryGetChunks(chunkid.GetDescription(), out var chunks);
                if (chunks != null)
                {
                    foreach (RiffChunk chunck in chunks.Where(chunk => chunkid == ChunkId.Data || chunkid == ChunkId.Data_Encrypt))
                    {
                        // Each data chunk replaces Datas and is converted at once, so when there
                        // are several data chunks only the last one's bytes remain.
                        file.Datas = new QuanenoRiffBytes(BinaryReader, chunck).Bytes;
                        if (!file.DataConvertToSignal())
                        {
                            throw ErrorMessageException;
                        }
                    }
                }
            }

            if (file.Datas == null)
            {
                throw ErrorMessageException;
            }

            foreach (ChunkId chunkid in Enum.GetValues(typeof(ChunkId)))
            {
                Chunks.TryGetChunks(chunkid.GetDescription(), out var chunks);
                if (chunks != null)
                {
                    foreach (RiffChunk chunck in chunks.Where(chunk => chunkid == ChunkId.ToolVersionLimit || chunkid == ChunkId.ToolVersionLimit_Encrypt))
                    {
                        file.ExternChunk.Add(new QuanenoRiffToolVersionLimitInfo(BinaryReader, chunck));
                    }
                }
            }
            File = file;
        }

        /// <summary>
        /// The values are four-character chunk ids. The x-prefixed forms are the ones
        /// LEDStripFileWriter writes.
        /// </summary>
        private enum ChunkId
        {
            [Description(" dat")]
            Data = 0,

            [Description("xdat")]
            Data_Encrypt = 1,

            [Description(" inf")]
            Info = 2,

            [Description("xinf")]
            Info_Encrypt = 3,

            [Description(" tvl")]
            ToolVersionLimit = 4,

            [Description("xtvl")]
            ToolVersionLimit_Encrypt = 5,
        }
    }
}
