/*
 * Reads an s8lx RIFF stream into an S8lxFile. Init, invoked through the AbsSignalFileReader base,
 * scans all chunk IDs three times. The first scan parses the info, the second takes the data
 * bytes, and the third adds every tool-version-limit chunk to ExternChunk. The info and data
 * chunks are required, otherwise the s8lx format error is thrown, and File is set only after every
 * scan finishes.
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
    /// s8lx file reader
    /// </summary>
    internal class S8lxFileReader : AbsSignalFileReader
    {
        /// <summary>
        /// Descriptions give the four-character chunk IDs. Enumeration follows declaration order,
        /// so when both forms exist the x-prefixed info and data chunks overwrite the results from
        /// the plain ones.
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


        private readonly FormatException ErrorMessageException = new FormatException(@"not a s8lx file format.");


        internal S8lxFileReader(string fileName) :
            base(fileName)
        {
        }

        internal S8lxFileReader(Stream inStream, SignalReadConfigure configure) :
            base(inStream, configure)
        {
        }

        /// <summary>
        /// The initialization 
        /// </summary>
        protected override void Init()
        {
            var file = new S8lxFile(Info);
            foreach (ChunkId chunkid in Enum.GetValues(typeof(ChunkId)))
            {
                Chunks.TryGetChunks(chunkid.GetDescription(), out var chunks);
                if (chunks != null)
                {
                    // The predicate ignores the chunk and checks only the loop's ID, selecting
                    // whole lists. Among several info chunks, the last parsed stays in file.Info.
                    foreach (var chunk in
                        chunks.Where(chunk => chunkid == ChunkId.Info || chunkid == ChunkId.Info_Encrypt))
                    {
                        file.Info = new S8lxFileInfo(BinaryReader, chunk);
                    }
                }
            }
            if (file.Info == null)
            {
                throw ErrorMessageException;
            }

            foreach (ChunkId chunkid in Enum.GetValues(typeof(ChunkId)))
            {
                Chunks.TryGetChunks(chunkid.GetDescription(), out var chunks);
                if (chunks != null)
                {
                    foreach (var chunk in
                        chunks.Where(chunk => chunkid == ChunkId.Data || chunkid == ChunkId.Data_Encrypt))
                    {
                        file.Datas = new QuanenoRiffBytes(BinaryReader, chunk).Bytes;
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
                    foreach (var chunk in
                        chunks.Where(chunk => chunkid == ChunkId.ToolVersionLimit || chunkid == ChunkId.ToolVersionLimit_Encrypt))
                    {
                        // All tool-version-limit chunks are collected, and their absence is
                        // allowed.
                        file.ExternChunk.Add(new QuanenoRiffToolVersionLimitInfo(BinaryReader, chunk));
                    }
                }
            }

            File = file;
        }

    }
}
