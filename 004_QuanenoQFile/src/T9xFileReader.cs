/*
 * Parses a t9x RIFF file into version info, GUI info, a main payload and two optional payloads.
 * Init runs two passes over the chunk ids. The first pass builds FileInfo from " inf" or "xinf"
 * chunks and must find one. The second pass needs that result, because the GUI info parser is
 * given FileInfo.FormatVersion.Minor. Datas, GuiInfo and FileInfo are required, while EvDatas and
 * OtpDatas stay null when their chunks are absent.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Quaneno.Core;
using Quaneno.Core.Files;
using Quaneno.Util;

namespace Quaneno.QFile
{
    public class T9xFileReader : QuanenoRiffFileReader
    {
        public byte[] Datas { get; private set; }
        public byte[] EvDatas { get; private set; }
        public byte[] OtpDatas { get; private set; }
        public T9xGuiInfo GuiInfo { get; private set; }
        public T9xFileInfo FileInfo { get; private set; }

        private readonly FormatException ErrorMessageException = new FormatException("not a t9x file format.");

        #region - constructor -

        public T9xFileReader(string fileName)
            : base(fileName)
        {
        }

        public T9xFileReader(System.IO.Stream inStream)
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
                    // The condition tests only the current id, so every chunk under an info id is
                    // kept and the last one parsed becomes FileInfo.
                    var infoChunk =
                        chunks.Where(chunk => chunkid == ChunkId.Info || chunkid == ChunkId.Info_Encrypt);

                    foreach (var chunk in infoChunk)
                    {
                        FileInfo = new T9xFileInfo(BinaryReader, chunk);
                    }
                }
            }

            // Must fail here, because the GuiInfo case below dereferences FileInfo.
            if (FileInfo == null)
            {
                throw ErrorMessageException;
            }

            #endregion

            #region - parsing other chunk -

            foreach (ChunkId chunkid in Enum.GetValues(typeof(ChunkId)))
            {
                if (Chunks.TryGetChunks(EnumEx.GetDescription(chunkid), out var chunks))
                {
                    // Plain and encrypted variants fill the same property. Ids are visited in
                    // numeric order, so an "x" chunk replaces its plain counterpart, and within
                    // one id the last chunk wins.
                    foreach (var chunk in chunks)
                    {
                        switch (chunkid)
                        {
                            case ChunkId.Data:
                            case ChunkId.Data_Encrypt:
                                Datas = new QuanenoRiffBytes(BinaryReader, chunk).Bytes;
                                break;

                            case ChunkId.GuiInfo:
                                // The minor version from the first pass is handed to the GUI info
                                // parser.
                                GuiInfo = new T9xGuiInfo(BinaryReader, chunk, FileInfo.FormatVersion.Minor);
                                break;

                            case ChunkId.EvData:
                            case ChunkId.EvData_Encrypt:
                                EvDatas = new QuanenoRiffBytes(BinaryReader, chunk).Bytes;
                                break;

                            case ChunkId.OtpData:
                            case ChunkId.OtpData_Encrypt:
                                OtpDatas = new QuanenoRiffBytes(BinaryReader, chunk).Bytes;
                                break;
                        }
                    }
                }
            }

            // EvDatas and OtpDatas are deliberately left out of this check.
            if (new object[] { Datas, GuiInfo, FileInfo }.Any(obj => obj == null))
            {
                throw ErrorMessageException;
            }

            #endregion
        }

        #endregion

        #region - enumerate -

        /// <summary>
        /// The descriptions are the four-character on-disk ids. Plain ids are padded with a leading
        /// space, and encrypted ones start with "x".
        /// </summary>
        private enum ChunkId
        {
            [Description(" dat")] Data = 0,
            [Description("xdat")] Data_Encrypt = 1,

            [Description("xinf")] Info_Encrypt = 2,
            [Description(" inf")] Info = 3,

            [Description(" tif")] GuiInfo = 4,

            [Description(" set")] EvData = 5,
            [Description("xset")] EvData_Encrypt = 6,

            [Description(" sot")] OtpData = 7,
            [Description("xsot")] OtpData_Encrypt = 8
        }

        #endregion
    }
}
