using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.Configure.Core
{
    /// <summary>
    /// NY7的組態檔
    /// </summary>
    public class NY7ConfigureFile : AbstractConfigureFile
    {
        /// <summary>
        /// 新增一個 VALRATRA 的 組態檔
        /// </summary>
        /// <param name="maskPartNumber">工廠遮罩</param>
        /// <param name="convertResult">轉換結果</param>
        /// <param name="externalChunkList">外部資料的 riff chunk</param>
        public NY7ConfigureFile(MaskRomId maskPartNumber, ConfigBlockConvertResult convertResult, List<IExternalRiffSerializable> externalChunkList = null)
            : this(maskPartNumber, convertResult, new QuanenoRiffNY7ConfigBlockInfo(maskPartNumber), externalChunkList: externalChunkList)
        {
        }

        /// <summary>
        /// Reader entry point; keeps the parsed info, size and path. A non-VALRATRA info makes
        /// ConfigBlockInfo null.
        /// </summary>
        internal NY7ConfigureFile
            (
                        MaskRomId                           maskPartNumber,
                        ConfigBlockConvertResult            convertResult,
                        QuanenoRiffAbstractConfigBlockInfo  info,
                        long                                fileSize            = 0,
                        string                              filePath            = "",
                        List<IExternalRiffSerializable>     externalChunkList   = null
            )
            : base(maskPartNumber, convertResult, info, fileSize, filePath, externalChunkList)
        {

        }

        /// <summary>
        /// 取得 VALRATRA 的 Config Block Info
        /// </summary>
        public QuanenoRiffNY7ConfigBlockInfo            ConfigBlockInfo         => InternalConfigBlockInfo as QuanenoRiffNY7ConfigBlockInfo;

        /// <summary>
        /// The mask must map to VALRATRA, or the writer throws.
        /// </summary>
        internal override ChipFamily                    DefaultChipFamily       => ChipFamily.VALRATRA;
    }
}
