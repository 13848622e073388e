/*
 * Holds the shared state of a bin file: algorithm, parameter and SPI data arrays, limit info,
 * licences, extra chunks and RIFF header info. The constructor builds the header info from a
 * static bin-type template plus the caller's product and version.
 */
using Quaneno.Core;
using System.Collections.Generic;
using System.Reflection;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// Bin檔基本類
    /// </summary>
    public abstract class BaseBinFile : IRiffBinFile
    {
        /// <summary>
        /// Shared template for every instance: the bin file type with chunk encryption on. The
        /// constructor reads its FileType, HasChunkEncrypt and EncryptVer.
        /// </summary>
        private static readonly QuanenoRiffFileInfo _info = new QuanenoRiffFileInfo(new QuanenoRiffFileInfo.QuanenoRiffFileType(FileType.BIN), true, 1, 1);

        /// <summary>
        /// 演算法
        /// </summary>
        public byte[] EvData { get; set; }

        /// <summary>
        /// Levey模式參數資料
        /// </summary>
        public byte[] OtpData { get; set; }

        /// <summary>
        /// SPI D模式資料
        /// </summary>
        public byte[] SPIData { get; set; }

        /// <summary>
        /// 限制條件
        /// </summary>
        public BinFileLimitInfo LimitInfo { get; internal set; }

        /// <inheritdoc/>
        public QuanenoRiffFileInfo QuanenoInfo { get; }

        /// <inheritdoc/>
        public List<IExternalRiffSerializable> ExternChunk { get; } = new List<IExternalRiffSerializable>();

        /// <summary>
        /// Bin檔資訊
        /// </summary>
        public BinFileInfo BinFileInfo { get; }

        /// <summary>
        /// Bin檔授權資訊
        /// </summary>
        public List<QuanenoLicense> Licenses { get; set; }

        /// <inheritdoc/>
        protected BaseBinFile(BinFileInfo binFileInfo, AssemblyProductAttribute product = null, QuanenoRiffFileInfo.QuanenoRiffFileVersion version = null)
        {
            BinFileInfo = binFileInfo;
            // The third argument is the literal 1 rather than a template field, so only product
            // and version differ between instances.
            QuanenoInfo = new QuanenoRiffFileInfo(_info.FileType, _info.HasChunkEncrypt, 1, _info.EncryptVer, product, version);
        }
    }
}
