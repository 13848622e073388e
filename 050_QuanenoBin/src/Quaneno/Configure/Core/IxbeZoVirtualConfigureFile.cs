/*
 * Configure file for the IxbeZoVirtual family; it adds a typed view of the config block info and
 * its expected family to the shared base behaviour.
 */
using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.Configure.Core
{
    /// <summary>
    /// NY5 Plus Virtual 的 ConfigureFile
    /// </summary>
    public class IxbeZoVirtualConfigureFile : AbstractConfigureFile
    {
        /// <summary>
        /// Builds a new config block info from the mask alone, for files assembled in memory rather
        /// than read.
        /// </summary>
        public IxbeZoVirtualConfigureFile(MaskRomId maskPartNumber, ConfigBlockConvertResult convertResult, List<IExternalRiffSerializable> externalChunkList = null)
            : this(maskPartNumber, convertResult, new QuanenoRiffIxbeZoVirtualConfigBlockInfo(maskPartNumber), externalChunkList: externalChunkList)
        {
        }

        /// <summary>
        /// Used by ReaderFactory with the info parsed from the file plus the file's size and path.
        /// If an info of another type is passed, ConfigBlockInfo becomes null.
        /// </summary>
        internal IxbeZoVirtualConfigureFile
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
        /// 取得 NY5 Plus Virtual 的 Config Block Info
        /// </summary>
        public QuanenoRiffIxbeZoVirtualConfigBlockInfo ConfigBlockInfo             => InternalConfigBlockInfo as QuanenoRiffIxbeZoVirtualConfigBlockInfo;

        /// <summary>
        /// The mask must map to IxbeZoVirtual, or the writer throws.
        /// </summary>
        internal override ChipFamily                    DefaultChipFamily           => ChipFamily.IxbeZoVirtual;
    }
}
