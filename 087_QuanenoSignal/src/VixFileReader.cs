/*
 * Reads a current-layout vix RIFF file into a VixFile, which takes the reader's Info as its
 * creator info. Init runs three passes over the chunk id table: it reads the settings block
 * through VixFileInfo, then the data bytes, then the tool version limit entries into ExternChunk.
 * Each pass accepts both the plain id and the "x"-prefixed id. Missing data throws a
 * FormatException, and version errors from VixFileInfo propagate.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Quaneno.Core;
using Quaneno.Signal.Core;
using Quaneno.Util;

namespace Quaneno.Signal
{
    internal class VixFileReader : AbsSignalFileReader
    {
        /// <summary>
        /// Each Description is the chunk id passed to TryGetChunks.
        /// </summary>
        private enum ChunkId
        {
            [Description(@" dat")]
            Data,
            [Description(@"xdat")]
            Data_Encrypt,
            [Description(@" inf")]
            Info,
            [Description(@"xinf")]
            Info_Encrypt,
            [Description(@" tvl")]
            ToolVersionLimit,
            [Description(@"xtvl")]
            ToolVersionLimit_Encrypt
        }

        private readonly FormatException ErrorMessageException
            = new FormatException("not a vix file format.");

        internal VixFileReader(string fileName)
            : base(fileName)
        {

        }

        internal VixFileReader(Stream inStream, SignalReadConfigure configure)
            : base(inStream, configure)
        {

        }

        protected override void Init()
        {
            var vix = new VixFile(Info);

            foreach (ChunkId chunkId in Enum.GetValues(typeof(ChunkId)))
            {
                Chunks.TryGetChunks(chunkId.GetDescription(), out List<RiffChunk> listChunk);
                if (listChunk != null)
                {
                    // The filter ignores the chunk and tests only chunkId, so a pass picks up
                    // chunks only under its own two ids. In id order, "xinf" is read after " inf"
                    // and wins if both exist.
                    foreach (RiffChunk riffChunk in listChunk.Where(chunk =>
                        chunkId == ChunkId.Info || chunkId == ChunkId.Info_Encrypt))
                    {
                        vix.Info = new VixFileInfo(BinaryReader, riffChunk);
                    }
                }
            }

            if (vix.Info == null)
            {
                throw ErrorMessageException;
            }

            foreach (ChunkId chunkId in Enum.GetValues(typeof(ChunkId)))
            {
                Chunks.TryGetChunks(chunkId.GetDescription(), out List<RiffChunk> listChunk);
                if (listChunk != null)
                {
                    // The same rule holds for data: "xdat" bytes replace " dat" bytes when both
                    // are present.
                    foreach (RiffChunk riffChunk in listChunk.Where(chunk =>
                        chunkId == ChunkId.Data || chunkId == ChunkId.Data_Encrypt))
                    {
                        vix.Datas = new QuanenoRiffBytes(BinaryReader, riffChunk).Bytes;
                    }
                }
            }

            // Data missing under both ids rejects the file before File is assigned.
            if (vix.Datas == null)
            {
                throw ErrorMessageException;
            }

            foreach (ChunkId chunkId in Enum.GetValues(typeof(ChunkId)))
            {
                Chunks.TryGetChunks(chunkId.GetDescription(), out List<RiffChunk> listChunk);
                if (listChunk != null)
                {
                    foreach (RiffChunk riffChunk in listChunk.Where(chunk =>
                        chunkId == ChunkId.ToolVersionLimit || chunkId == ChunkId.ToolVersionLimit_Encrypt))
                    {
                        vix.ExternChunk.Add(new QuanenoRiffToolVersionLimitInfo(BinaryReader, riffChunk));
                    }
                }
            }

            File = vix;
        }
    }
}
