/*
 * Pairs an NY8F9 config block with the shared configure-file base. The public constructor creates
 * a new block for the mask part with zero size and no path, while the internal one lets a caller
 * pass an existing block together with its size and path. The typed block is a cast of the base's
 * stored block, so it is null for any other block kind.
 */
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.Configure.Core
{
    /// <summary>
    /// Represents a configure file that contains <see cref="QuanenoRiffNY8F9ConfigBlockInfo"/>.
    /// </summary>
    public class NY8F9ConfigureFile : AbstractConfigureFile
    {
        public NY8F9ConfigureFile(MaskRomId maskPartNumber, ConfigBlockConvertResult convertResult, List<IExternalRiffSerializable> externalChunkList = null)
            : this(maskPartNumber, convertResult, new QuanenoRiffNY8F9ConfigBlockInfo(maskPartNumber), 0, string.Empty, externalChunkList) { }
        #region for inherits
        internal NY8F9ConfigureFile(MaskRomId maskPartNumber, ConfigBlockConvertResult convertResult, QuanenoRiffAbstractConfigBlockInfo info, long fileSize, string filePath, List<IExternalRiffSerializable> externalChunkList = null) : base(maskPartNumber, convertResult, info, fileSize, filePath, externalChunkList) { }
        public QuanenoRiffNY8F9ConfigBlockInfo ConfigBlockInfo => InternalConfigBlockInfo as QuanenoRiffNY8F9ConfigBlockInfo;
        internal override ChipFamily DefaultChipFamily => ChipFamily.NY8F9;
        #endregion
    }
}
