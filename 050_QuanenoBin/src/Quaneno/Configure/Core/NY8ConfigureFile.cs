/*
 * Pairs an NY8 config block with the shared configure-file base. The public constructor builds a
 * fresh block for the mask part, with zero size and an empty path. The internal constructor hands
 * a supplied block to the base unchanged. Both the typed block and the conversion settings are
 * reached by casting the block the base stores.
 */
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.Configure.Core
{
    /// <summary>
    /// Represents a configure file that contains <see cref="QuanenoRiffNY8ConfigBlockInfo"/>.
    /// </summary>
    public class NY8ConfigureFile : AbstractConfigureFile
    {
        public NY8ConfigureFile(MaskRomId maskPartNumber, ConfigBlockConvertResult convertResult, List<IExternalRiffSerializable> externalChunkList = null)
            : this(maskPartNumber, convertResult, new QuanenoRiffNY8ConfigBlockInfo(maskPartNumber), 0, string.Empty, externalChunkList) { }
        #region for inherits
        internal NY8ConfigureFile(MaskRomId maskPartNumber, ConfigBlockConvertResult convertResult, QuanenoRiffAbstractConfigBlockInfo info, long fileSize, string filePath, List<IExternalRiffSerializable> externalChunkList = null) : base(maskPartNumber, convertResult, info, fileSize, filePath, externalChunkList) { }
        /// <summary>
        /// Null when the stored block is not an NY8 block, because the cast uses "as".
        /// </summary>
        public QuanenoRiffNY8ConfigBlockInfo ConfigBlockInfo => InternalConfigBlockInfo as QuanenoRiffNY8ConfigBlockInfo;
        internal override ChipFamily DefaultChipFamily => ChipFamily.NY8;
        public override IConfigData GenerateConfigBlockConvertConfigure => ConfigBlockInfo.GenerateConfigBlockConvertConfigure;
        #endregion
    }
}
