/*
 * Reads a current-layout vdx RIFF file into a VdxFile seeded with the reader's Info. Init makes
 * three passes over the chunk id table: first the info chunks, then the data chunks, then the tool
 * version limit chunks, which are appended to ExternChunk. Each id is looked up in both its plain
 * form and its "x"-prefixed form. Missing info or missing data throws a FormatException before
 * File is set.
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
    /// <summary>
    /// The read class of vdx file. 
    /// </summary>
    internal class VdxFileReader : AbsSignalFileReader
    {
        /// <summary>
        /// Each member's Description is the four-character chunk id looked up in Chunks; the plain
        /// and the x-prefixed ids are handled the same way.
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
            = new FormatException("not a vdx file format.");

        internal VdxFileReader(string fileName)
            : base(fileName)
        {

        }

        internal VdxFileReader(Stream inStream, SignalReadConfigure configure)
            : base(inStream, configure)
        {

        }

        protected override void Init()
        {
            var apt = new VdxFile(Info);
            
            // Every pass loops over all six ids, but the Where filter tests only chunkId, so
            // chunks pass only under the two ids that belong to the current pass.
            foreach (ChunkId chunkId in Enum.GetValues(typeof(ChunkId)))
            {
                Chunks.TryGetChunks(chunkId.GetDescription(), out List<RiffChunk> listChunk);
                if (listChunk != null)
                {
                    foreach (RiffChunk riffChunk in listChunk.Where(chunk =>
                        chunkId == ChunkId.Info || chunkId == ChunkId.Info_Encrypt))
                    {
                        // Ids are visited in declaration order, so when both " inf" and "xinf"
                        // exist, the xinf chunk is read last and its values are kept.
                        apt.Info = new VdxFileInfo(BinaryReader, riffChunk);
                    }
                }
            }

            if (apt.Info == null)
            {
                throw ErrorMessageException;
            }

            foreach (ChunkId chunkId in Enum.GetValues(typeof(ChunkId)))
            {
                Chunks.TryGetChunks(chunkId.GetDescription(), out List<RiffChunk> listChunk);
                if (listChunk != null)
                {
                    foreach (RiffChunk riffChunk in listChunk.Where(chunk =>
                        chunkId == ChunkId.Data || chunkId == ChunkId.Data_Encrypt))
                    {
                        // The same ordering applies here: "xdat" bytes replace " dat" bytes when
                        // both are present.
                        apt.Datas = new QuanenoRiffBytes(BinaryReader, riffChunk).Bytes;
                    }
                }
            }

            if (apt.Datas == null)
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
                        apt.ExternChunk.Add(new QuanenoRiffToolVersionLimitInfo(BinaryReader, riffChunk));
                    }
                }
            }

            File = apt;
        }

    }
}
