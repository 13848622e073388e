/*
 * Reads a t8x RIFF file in two passes over its chunk tags. The first pass parses the info chunk
 * into FileInfo. The second parses the GUI-info chunk, which needs FileInfo's Minor to pick its
 * layout, so the passes must run in this order. A file lacking either chunk is rejected with a
 * FormatException.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.QFile
{
    public class T8xFileReader : QuanenoRiffFileReader
    {
        /// <summary>
        /// Each description is the four-character chunk tag looked up in the file; the tags with an
        /// x in place of the leading space belong to the _Encrypt names.
        /// </summary>
        private enum ChunkId
        {
            [Description(" dat")] Data,
            [Description("xdat")] Data_Encrypt,
            [Description("xinf")] Info_Encrypt,
            [Description(" inf")] Info,
            [Description(" tif")] GuiInfo,
            [Description(" set")] EvData,
            [Description("xset")] EvData_Encrypt,
            [Description(" sot")] OtpData,
            [Description("xsot")] OtpData_Encrypt
        }

        public T8xGuiInfo GuiInfo { get; private set; }

        public T8xFileInfo FileInfo { get; private set; }

        private readonly System.FormatException ErrorMessageException = new System.FormatException("not a t8x file format.");

        public T8xFileReader(string fileName) : base(fileName)
        { }
        public T8xFileReader(Stream inStream) : base(inStream, true)
        { }

        protected override void Init()
        {
            foreach (ChunkId chunkid in Enum.GetValues(typeof(ChunkId)))
            {
                Chunks.TryGetChunks(chunkid.GetDescription(), out var chunks);
                if (chunks != null)
                {
                    // The filter depends only on chunkid, so every chunk under the two info tags
                    // is parsed, the last one wins, and nothing is decrypted first.
                    foreach (RiffChunk chunk in chunks.Where(chunk => chunkid == ChunkId.Info || chunkid == ChunkId.Info_Encrypt))
                    {
                        FileInfo = new T8xFileInfo(BinaryReader, chunk);
                    }
                }
            }
            if (FileInfo == null) { throw ErrorMessageException; }

            foreach (ChunkId chunkid in Enum.GetValues(typeof(ChunkId)))
            {
                Chunks.TryGetChunks(chunkid.GetDescription(), out var chunks);
                if (chunks != null)
                {
                    foreach (RiffChunk chunk in chunks)
                    {
                        if (chunkid == ChunkId.GuiInfo)
                        {
                            // FileInfo is known to be non-null here; a Minor of 1 selects the
                            // shorter GUI layout.
                            GuiInfo = new T8xGuiInfo(BinaryReader, chunk, FileInfo.FormatVersion.Minor);
                        }
                    }
                }
            }
            if (new object[] { GuiInfo, FileInfo }.Any(obj => obj == null)) { throw ErrorMessageException; }
        }
    }
}
