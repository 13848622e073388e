/*
 * Configure file for the NX1F family. The public constructor builds a new info from the mask, the
 * internal one accepts a parsed info from the reader, and DefaultChipFamily guards the writer.
 */
using System.Collections.Generic;

using Quaneno.Core;

namespace Quaneno.Configure.Core
{
    /// <summary>
    /// All storage and chunk handling come from AbstractConfigureFile.
    /// </summary>
    public class NX1FConfigureFile:AbstractConfigureFile
    {
        /// <summary>
        /// 建立 NX1F 的組態檔
        /// </summary>
        /// <param name="maskPartNumber">工廠遮罩</param>
        /// <param name="convertResult">轉換結果</param>
        /// <param name="externalChunkList">外部資料</param>
        public NX1FConfigureFile(MaskRomId maskPartNumber, ConfigBlockConvertResult convertResult, List<IExternalRiffSerializable> externalChunkList = null)
            : this(maskPartNumber, convertResult, new QuanenoRiffNX1FConfigBlockInfo(maskPartNumber), externalChunkList: externalChunkList)
        {

        }

        /// <summary>
        /// Reader path: keeps the parsed info, size and path. A non-NX1F info makes ConfigBlockInfo
        /// null.
        /// </summary>
        internal NX1FConfigureFile
            (
                        MaskRomId                           maskPartNumber,
                        ConfigBlockConvertResult            convertResult,
                        QuanenoRiffAbstractConfigBlockInfo  info,
                        long                                fileSize            = 0,
                        string                              filePath            = "",
                        List<IExternalRiffSerializable>     externalChunkList   = null
            )
            :base(maskPartNumber, convertResult, info, fileSize, filePath, externalChunkList)
        {

        }

        /// <summary>
        /// 取得 NX1F 的 Config Block Info
        /// </summary>
        public QuanenoRiffNX1FConfigBlockInfo       ConfigBlockInfo     => InternalConfigBlockInfo as QuanenoRiffNX1FConfigBlockInfo;

        /// <summary>
        /// The writer refuses the file when the mask maps to any family other than NX1F.
        /// </summary>
        internal override ChipFamily                DefaultChipFamily   => ChipFamily.NX1F;
    }
}
