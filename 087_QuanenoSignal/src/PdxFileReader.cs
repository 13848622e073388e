/*
 * Turns the parsed RIFF chunk table of a PDX file into a PdxFile in three ordered passes. The info
 * pass runs first, then the data pass, then the tool-version-limit pass. Both plain and
 * "x"-prefixed tags are accepted for each kind. Missing info or data raises the pdx format
 * exception, and File is set only when all passes complete.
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
    internal class PdxFileReader : AbsSignalFileReader
    {
        /// <summary>
        /// The Description of each id is the four-character tag passed to the chunk table lookup.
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
        private readonly FormatException ErrorMessageException = new FormatException($"not a pdx file format.");

        internal PdxFileReader(string fileName) : base(fileName) { }
        internal PdxFileReader(Stream inStream, SignalReadConfigure configure) : base(inStream, configure) { }
        protected override void Init()
        {
            var file = new PdxFile(base.Info);
            foreach (ChunkId chunkid in Enum.GetValues(typeof(ChunkId)))
            {
                // The success flag is discarded, and absence is detected by chunks being null.
                base.Chunks.TryGetChunks(chunkid.GetDescription(), out var chunks);
                if (chunks != null)
                {
                    // The filter depends only on the outer id, so only the two info ids let chunks
                    // through. If info appears more than once, the last one read wins.
                    foreach (var chunk in chunks.Where(chunk => chunkid == ChunkId.Info
                                                             || chunkid == ChunkId.Info_Encrypt))
                    {
                        file.Info = new PdxFileInfo(this.BinaryReader, chunk);
                    }
                }
            }
            // PdxFile starts with a default Info, so without an info chunk this check does not
            // fail and the default values remain.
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
                        // A later data chunk replaces an earlier one.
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
                        // Every tool version limit chunk is kept, in the order it is found.
                        file.ExternChunk.Add(new QuanenoRiffToolVersionLimitInfo(this.BinaryReader, chunk));
                    }
                }
            }
            // File stays unassigned if any earlier step throws.
            File = file;
        }
    }
}
