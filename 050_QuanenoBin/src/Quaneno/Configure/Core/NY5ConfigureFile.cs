/*
 * Configure file for the NY5 family. Its public constructor also stores a recommended mask id in
 * the new info's RecommendMaskPN, which defaults to MaskRomId.Unknown. The internal constructor
 * takes an already parsed info from the reader.
 */
using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.Configure.Core
{
    /// <summary>
    /// NY5 的組態檔
    /// </summary>
    public class NY5ConfigureFile : AbstractConfigureFile
    {
        /// <summary>
        /// 新增一個 NY5 的 組態檔
        /// </summary>
        /// <param name="maskPartNumber">工廠遮罩</param>
        /// <param name="convertResult">轉換結果</param>
        /// <param name="externalChunkList">外部資料的 riff chunk</param>
        public NY5ConfigureFile(MaskRomId maskPartNumber, ConfigBlockConvertResult convertResult, List<IExternalRiffSerializable> externalChunkList = null, MaskRomId recommendMaskPartNumber = MaskRomId.Unknown)
            : this(maskPartNumber, convertResult, new QuanenoRiffNY5ConfigBlockInfo(maskPartNumber) { RecommendMaskPN = recommendMaskPartNumber }, externalChunkList: externalChunkList)
        {
        }

        /// <summary>
        /// Reader path. The info arrives already parsed, so no recommended mask is set here;
        /// whatever the info holds is kept.
        /// </summary>
        internal NY5ConfigureFile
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
        /// 取得 NY5 的 Config Block Info
        /// </summary>
        public QuanenoRiffNY5ConfigBlockInfo            ConfigBlockInfo             => InternalConfigBlockInfo as QuanenoRiffNY5ConfigBlockInfo;
        /// <summary>
        /// The writer throws unless the mask's family is NY5.
        /// </summary>
        internal override ChipFamily                    DefaultChipFamily           => ChipFamily.NY5;
    }
}
