/*
 * Builds a LixFile from an already parsed RIFF chunk table in three passes, in this order: the
 * info chunk, the data chunk, then any tool-version-limit chunks. Each pass walks every chunk id,
 * but only keeps the ids that belong to it. Each of the three kinds is accepted under both its
 * plain tag and its "x"-prefixed tag. A missing info or data chunk raises the format exception.
 * The result is assigned to File only after every pass succeeds.
 */
using Quaneno.Core;
using Quaneno.Core.Files;
using Quaneno.Signal.Core;
using Quaneno.Util;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace Quaneno.Signal
{
    internal class LixFileReader : AbsSignalFileReader
    {
        /// <summary>
        /// Each Description is the four-character RIFF chunk tag looked up for that id.
        /// </summary>
        private enum ChunkId
        {
            [Description(" dat")]
            Data,
            [Description("xdat")]
            Data_Encrypt,
            [Description(" inf")]
            Info,
            [Description("xinf")]
            Info_Encrypt,
            [Description(" tvl")]
            ToolVersionLimit,
            [Description("xtvl")]
            ToolVersionLimit_Encrypt
        }
        private readonly FormatException ErrorMessageException = new FormatException($"not a lix file format.");

        internal LixFileReader(string fileName) : base(fileName) { }
        internal LixFileReader(Stream inStream, SignalReadConfigure configure) : base(inStream, configure) { }
        protected override void Init()
        {
            var file = new LixFile(base.Info);
            foreach (ChunkId chunkid in Enum.GetValues(typeof(ChunkId)))
            {
                // The lookup result is ignored, and a missing tag is detected by chunks being
                // null.
                base.Chunks.TryGetChunks(chunkid.GetDescription(), out var chunks);
                if (chunks != null)
                {
                    // The filter tests the outer chunk id, not the chunk itself. For non-info ids
                    // it yields nothing. If several info chunks exist, the last one read replaces
                    // the earlier ones.
                    foreach (var chunk in chunks.Where(chunk => chunkid == ChunkId.Info
                                                             || chunkid == ChunkId.Info_Encrypt))
                    {
                        file.Info = new LixFileInfo(this.BinaryReader, chunk);
                    }
                }
            }
            // LixFile already creates a default Info, so a file with no info chunk does not reach
            // this throw and keeps the default values.
            if (file.Info == null)
            {
                throw ErrorMessageException;
            }
            foreach (ChunkId chunkid in Enum.GetValues(typeof(ChunkId)))
            {
                base.Chunks.TryGetChunks(chunkid.GetDescription(), out var chunks);
                if (chunks != null)
                {
                    foreach (
                        var chunk in chunks.Where(chunk => chunkid == ChunkId.Data
                                                        || chunkid == ChunkId.Data_Encrypt))
                    {
                        // As with info, a later data chunk overwrites an earlier one.
                        file.Datas = new QuanenoRiffBytes(this.BinaryReader, chunk).Bytes;
                    }
                }
            }
            if (file.Datas == null)
            {
                throw ErrorMessageException;
            }
            foreach (ChunkId chunkid in Enum.GetValues(typeof(ChunkId)))
            {
                base.Chunks.TryGetChunks(chunkid.GetDescription(), out var chunks);
                if (chunks != null)
                {
                    foreach (var chunk in chunks.Where(chunk => chunkid == ChunkId.ToolVersionLimit
                                                             || chunkid == ChunkId.ToolVersionLimit_Encrypt))
                    {
                        // Tool version limit chunks are all kept, appended in the order they are
                        // found.
                        file.ExternChunk.Add(new QuanenoRiffToolVersionLimitInfo(this.BinaryReader, chunk));
                    }
                }
            }
            // On any exception above, File is left unassigned.
            File = file;
        }
    }
}
