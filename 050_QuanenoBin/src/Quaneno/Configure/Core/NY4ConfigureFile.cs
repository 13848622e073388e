/*
 * Configure file for the NY4 family. The base class holds the data and chunks; this class ties the
 * file to NY4 for the writer's check and exposes the info as the NY4 type.
 */
using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.Configure.Core
{
    /// <summary>
    /// NY4 的 ConfigureFile
    /// </summary>
    public class NY4ConfigureFile : AbstractConfigureFile
    {
        /// <summary>
        /// 新增一個 NY4 的 組態檔
        /// </summary>
        /// <param name="maskPartNumber">工廠遮罩</param>
        /// <param name="convertResult">轉換結果</param>
        /// <param name="externalChunkList">外部資料的 riff chunk</param>
        public NY4ConfigureFile(MaskRomId maskPartNumber, ConfigBlockConvertResult convertResult, List<IExternalRiffSerializable> externalChunkList = null)
            : this(maskPartNumber, convertResult, new QuanenoRiffNY4ConfigBlockInfo(maskPartNumber), externalChunkList: externalChunkList)
        {
        }

        /// <summary>
        /// ReaderFactory calls this with the parsed info, file length and path. An info of another
        /// type leaves ConfigBlockInfo null.
        /// </summary>
        internal NY4ConfigureFile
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
        /// 取得 NY4 的 Config Block Info
        /// </summary>
        public QuanenoRiffNY4ConfigBlockInfo            ConfigBlockInfo     => InternalConfigBlockInfo as QuanenoRiffNY4ConfigBlockInfo;

        /// <summary>
        /// The writer throws if the mask's family is not NY4.
        /// </summary>
        internal override ChipFamily                    DefaultChipFamily   => ChipFamily.NY4;
    }
}
