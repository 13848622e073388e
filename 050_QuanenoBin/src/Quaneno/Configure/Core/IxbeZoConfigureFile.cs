using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.Configure.Core
{
    /// <summary>
    /// IxbeZo的組態檔
    /// </summary>
    public class IxbeZoConfigureFile:AbstractConfigureFile
    {
        /// <summary>
        /// 新增一個 NY5 Plus 的 組態檔
        /// </summary>
        /// <param name="maskPartNumber">工廠遮罩</param>
        /// <param name="convertResult">轉換結果</param>
        /// <param name="externalChunkList">外部資料的 riff chunk</param>
        public IxbeZoConfigureFile(MaskRomId maskPartNumber, ConfigBlockConvertResult convertResult, List<IExternalRiffSerializable> externalChunkList = null)
            : this(maskPartNumber, convertResult, new QuanenoRiffIxbeZoConfigBlockInfo(maskPartNumber), externalChunkList: externalChunkList)
        {
        }

        /// <summary>
        /// Reader entry point; keeps the parsed info, size and path. A wrong info type makes
        /// ConfigBlockInfo null.
        /// </summary>
        internal IxbeZoConfigureFile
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
        /// 取得 NY5 Plus 的 Config Block Info
        /// </summary>
        public QuanenoRiffIxbeZoConfigBlockInfo        ConfigBlockInfo         => InternalConfigBlockInfo as QuanenoRiffIxbeZoConfigBlockInfo;

        /// <summary>
        /// The mask must map to IxbeZo, or the writer throws.
        /// </summary>
        internal override ChipFamily                    DefaultChipFamily       => ChipFamily.IxbeZo;
    }
}
