/*
 * Builds a PixFile from a RIFF stream whose chunks the AbsSignalFileReader base has already
 * indexed. Init makes three passes over the chunk IDs: first it parses the info chunk, then it
 * loads the data bytes, then it collects every tool-version-limit chunk. The info and data passes
 * are mandatory and throw the format error when nothing is found. The finished object is assigned
 * to File only after all three passes succeed, so a failure leaves File unset.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Quaneno.Core;
using Quaneno.Signal.Core;
using Quaneno.Util;

namespace Quaneno.Signal
{
    /// <summary>
    /// pix file reader
    /// </summary>
    internal class PixFileReader : AbsSignalFileReader
    {
        /// <summary>
        /// Each member's Description is the four-character chunk ID looked up in Chunks.
        /// Declaration order matters because a later match overwrites an earlier one, so an "xinf"
        /// or "xdat" chunk wins over its unprefixed twin when both exist.
        /// </summary>
        private enum ChunkId
        {
            [Description(" dat")]
            Data = 0,       // no-encrypt version

            [Description("xdat")]
            Data_Encrypt,

            [Description(" inf")]
            Info,           // no-encrypt version

            [Description("xinf")]
            Info_Encrypt,

            [Description(" tvl")]
            ToolVersionLimit,           // no-encrypt version

            [Description("xtvl")]
            ToolVersionLimit_Encrypt,
        }


        private readonly FormatException ErrorMessageException = new FormatException(@"not a pix file format.");


        internal PixFileReader(string fileName) :
            base(fileName)
        {
        }

        internal PixFileReader(Stream inStream, SignalReadConfigure configure) :
            base(inStream, configure)
        {
        }

        /// <summary>
        /// The initialization 
        /// </summary>
        protected override void Init()
        {
            var file = new PixFile(Info);
            foreach(ChunkId chunkid in Enum.GetValues(typeof(ChunkId)))
            {
                Chunks.TryGetChunks(chunkid.GetDescription(), out var chunks);
                if(chunks !=null )
                {
                    // The filter tests the loop's enum value, not the chunk itself, so it keeps
                    // either all chunks of this ID or none. With several info chunks, the last one
                    // parsed is the one kept.
                    foreach(var chunk in
                        chunks.Where(chunk => chunkid == ChunkId.Info || chunkid == ChunkId.Info_Encrypt))
                    {
                        file.Info = new PixFileInfo(BinaryReader, chunk);
                    }
                }
            }
            if(file.Info == null)
            {
                throw ErrorMessageException;
            }

            foreach(ChunkId chunkid in Enum.GetValues(typeof(ChunkId)))
            {
                Chunks.TryGetChunks(chunkid.GetDescription(), out var chunks);
                if(chunks != null)
                {
                    foreach(var chunk in
                        chunks.Where(chunk => chunkid == ChunkId.Data || chunkid == ChunkId.Data_Encrypt))
                    {
                        file.Datas = new QuanenoRiffBytes(BinaryReader, chunk).Bytes;
                    }
                }
            }
            if(file.Datas == null)
            {
                throw ErrorMessageException;
            }


            foreach(ChunkId chunkid in Enum.GetValues(typeof(ChunkId)))
            {
                Chunks.TryGetChunks(chunkid.GetDescription(), out var chunks);
                if(chunks != null)
                {
                    foreach(var chunk in
                        chunks.Where(chunk => chunkid == ChunkId.ToolVersionLimit || chunkid == ChunkId.ToolVersionLimit_Encrypt))
                    {
                        // Unlike info and data, every tool-version-limit chunk is kept, in
                        // enumeration order, and none is required.
                        file.ExternChunk.Add(new QuanenoRiffToolVersionLimitInfo(BinaryReader, chunk));
                    }
                }
            }

            File = file;
        }

    }
}
