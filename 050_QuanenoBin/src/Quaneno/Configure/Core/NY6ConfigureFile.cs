/*
 * Configure file for the NY6 family. Like NY5, its public constructor records a recommended mask
 * id in the new info's RecommendMaskPN, which defaults to Unknown.
 */
using Quaneno.Core;

using System.Collections.Generic;

namespace Quaneno.Configure.Core
{
    /// <summary>
    /// Data, external chunks and the writer checks all come from AbstractConfigureFile.
    /// </summary>
    public class NY6ConfigureFile:AbstractConfigureFile
    {
        /// <summary>
        /// 新增一個 NY6 的 組態檔
        /// </summary>
        /// <param name="maskPartNumber">工廠遮罩</param>
        /// <param name="convertResult">轉換結果</param>
        /// <param name="externalChunkList">外部資料的 riff chunk</param>
        public NY6ConfigureFile(MaskRomId maskPartNumber, ConfigBlockConvertResult convertResult, List<IExternalRiffSerializable> externalChunkList = null, MaskRomId recommendMaskPartNumber = MaskRomId.Unknown)
            : this(maskPartNumber, convertResult, new QuanenoRiffNY6ConfigBlockInfo(maskPartNumber) { RecommendMaskPN = recommendMaskPartNumber }, externalChunkList: externalChunkList)
        {
        }

        /// <summary>
        /// ReaderFactory's entry point with the parsed info, length and path. A non-NY6 info makes
        /// ConfigBlockInfo null.
        /// </summary>
        internal NY6ConfigureFile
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
        /// 取得 NY6 的 Config Block Info
        /// </summary>
        public QuanenoRiffNY6ConfigBlockInfo            ConfigBlockInfo             => InternalConfigBlockInfo as QuanenoRiffNY6ConfigBlockInfo;

        /// <summary>
        /// The writer rejects the file when the mask maps to any family other than NY6.
        /// </summary>
        internal override ChipFamily                    DefaultChipFamily           => ChipFamily.NY6;
    }
}
