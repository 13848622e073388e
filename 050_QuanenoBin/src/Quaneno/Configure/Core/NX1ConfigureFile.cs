/*
 * Configure file for the NX1 family. The base class does the work; this class fixes the expected
 * family and casts the stored info to the NX1 type.
 */
using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.Configure.Core
{
    /// <summary>
    /// NX1 的組態檔
    /// </summary>
    public class NX1ConfigureFile : AbstractConfigureFile
    {
        /// <summary>
        /// 新增一個 NX1 的組態檔
        /// </summary>
        /// <param name="maskPartNumber">工廠遮罩</param>
        /// <param name="convertResult">轉換結果</param>
        /// <param name="externalChunkList">外部資料</param>
        public NX1ConfigureFile(MaskRomId maskPartNumber, ConfigBlockConvertResult convertResult, List<IExternalRiffSerializable> externalChunkList = null)
            : this(maskPartNumber, convertResult, new QuanenoRiffNX1ConfigBlockInfo(maskPartNumber), externalChunkList: externalChunkList)
        {
        }

        /// <summary>
        /// Used by ReaderFactory with an info already parsed from the file and the file's length
        /// and path. Any other info type makes ConfigBlockInfo null.
        /// </summary>
        internal NX1ConfigureFile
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
        /// 取得 NX1 的 Config Block Info
        /// </summary>
        public QuanenoRiffNX1ConfigBlockInfo                ConfigBlockInfo             => InternalConfigBlockInfo as QuanenoRiffNX1ConfigBlockInfo;

        /// <summary>
        /// The writer throws unless the mask's family is NX1.
        /// </summary>
        internal override ChipFamily                        DefaultChipFamily           => ChipFamily.NX1;
    }
}
