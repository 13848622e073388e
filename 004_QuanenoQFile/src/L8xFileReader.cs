/*
 * Parses an l8x RIFF file into its version info and one byte payload. Init makes two passes over
 * the chunk ids. The first pass builds an L8xFileInfo from " inf" or "xinf" chunks, and the second
 * reads " dat" or "xdat" chunks into Datas. If either result is missing, a FormatException is
 * thrown.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Quaneno.Core;
using Quaneno.Core.Files;
using Quaneno.Util;

namespace Quaneno.QFile
{
    public class L8xFileReader : QuanenoRiffFileReader
    {
        public byte[] Datas { get; private set; }

        public L8xFileInfo FileInfo { get; private set; }

        private readonly FormatException ErrorMessageException = new FormatException("not a l8x file format.");

        #region - constructor -

        public L8xFileReader(string fileName)
            : base(fileName)
        {
        }

        public L8xFileReader(System.IO.Stream inStream)
            : base(inStream, true)
        {
        }

        #endregion

        #region - methods -

        protected override void Init()
        {
            #region - parsing Info chunk -

            foreach (ChunkId chunkid in Enum.GetValues(typeof(ChunkId)))
            {
                if (Chunks.TryGetChunks(EnumEx.GetDescription(chunkid), out var chunks))
                {
                    // The filter tests only the current id and never the chunk. So every chunk
                    // under an info id is kept, every chunk under another id is dropped, and the
                    // last info chunk parsed becomes FileInfo.
                    var infoChunk =
                        chunks.Where(
                            chunk => new[] { ChunkId.Info, ChunkId.Info_Encrypt }.Any(id => id == chunkid));

                    foreach (var chunk in infoChunk)
                    {
                        FileInfo = new L8xFileInfo(BinaryReader, chunk);
                    }
                }
            }

            // Checked before the data pass, so a file without version info fails before any
            // payload is read.
            if (FileInfo == null)
            {
                throw ErrorMessageException;
            }

            #endregion

            #region - parsing Data chunk -

            foreach (ChunkId chunkid in Enum.GetValues(typeof(ChunkId)))
            {
                if (Chunks.TryGetChunks(EnumEx.GetDescription(chunkid), out var chunks))
                {
                    var datasChunk =
                        chunks.Where(chunk => new[] { ChunkId.Data, ChunkId.Data_Encrypt }.Any(id => id == chunkid));

                    foreach (var chunk in datasChunk)
                    {
                        // With several data chunks the last one read replaces the earlier ones.
                        Datas = new QuanenoRiffBytes(BinaryReader, chunk).Bytes;
                    }
                }
            }

            // Datas is still null here only when no data chunk was found.
            if (new object[] { Datas, FileInfo }.Any(obj => obj == null))
            {
                throw ErrorMessageException;
            }

            #endregion
        }

        #endregion

        #region - enumerate -

        /// <summary>
        /// Enum.GetValues yields ids in numeric order, so "xdat" is visited after " dat" and
        /// replaces its bytes when both exist.
        /// </summary>
        private enum ChunkId
        {
            [Description(" dat")] Data = 0,
            [Description("xdat")] Data_Encrypt = 1,

            [Description("xinf")] Info_Encrypt = 2,
            [Description(" inf")] Info = 3
        }

        #endregion
    }
}
