/*
 * Opens a Tnx RIFF file and builds its file info and GUI info from the chunks found. Init makes
 * two passes over the known chunk ids. The first pass needs an info chunk under either id, and the
 * second parses the GUI chunk with the minor version from that info. If either object is missing,
 * the same FormatException is thrown.
 */
using Quaneno.Core;
using Quaneno.Util;
using System.ComponentModel;
using System.Linq;

namespace Quaneno.QFile
{
    public class TnxFileReader : QuanenoRiffFileReader
    {
        public TnxGuiInfo GuiInfo { get; private set; }
        public TnxFileInfo FileInfo { get; private set; }

        private readonly System.FormatException ErrorMessageException = new System.FormatException("not a tnx file format.");

        private enum ChunkId
        {
            [Description("xinf")] Info_Encrypt,
            [Description(" inf")] Info,
            [Description(" tif")] GuiInfo
        }

        public TnxFileReader(string fileName) : base(fileName)
        { }

        public TnxFileReader(System.IO.Stream inStream) : base(inStream, true)
        { }

        protected override void Init()
        {
            var enumValues = System.Enum.GetValues(typeof(ChunkId));
            foreach (var value in enumValues)
            {
                var chunkid = (ChunkId)value;
                // Chunks are looked up by the Description text of each id. When several info
                // chunks exist, the last one parsed wins, so a " inf" chunk overrides an "xinf"
                // chunk.
                if (this.Chunks.TryGetChunks(chunkid.GetDescription(), out _))
                {
                    foreach (var chunk in Chunks[chunkid.GetDescription()]
                                                    .Where(chunk =>  chunkid == ChunkId.Info || chunkid == ChunkId.Info_Encrypt))
                    {
                        FileInfo = new TnxFileInfo(this.BinaryReader, chunk);
                    }
                }
            }
            if (FileInfo == null)
            {
                throw this.ErrorMessageException;
            }

            // Runs as a second pass because TnxGuiInfo needs FileInfo's minor version to know
            // which per-key fields are stored. With several " tif" chunks, the last one is kept.
            foreach (var value in enumValues)
            {
                var chunkid = (ChunkId)value;
                if (this.Chunks.TryGetChunks(chunkid.GetDescription(), out _))
                {
                    foreach (var chunk in Chunks[chunkid.GetDescription()])
                    {
                        if (chunkid == ChunkId.GuiInfo)
                        {
                            this.GuiInfo = new TnxGuiInfo(this.BinaryReader, chunk, FileInfo.FormatVersion.Minor);
                        }
                    }
                }
            }
            if (new object[] { this.GuiInfo, FileInfo }.Any(obj => obj == null))
            {
                throw this.ErrorMessageException;
            }
        }
    }
}
