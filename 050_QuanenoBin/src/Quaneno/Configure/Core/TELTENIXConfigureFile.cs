using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.Configure.Core
{
    /// <summary>
    /// Represents a configure file that contains <see cref="QuanenoRiffTELTENIXConfigBlockInfo"/>.
    /// </summary>
    public class TELTENIXConfigureFile : AbstractConfigureFile
    {
        /// <summary>
        /// A new file starts with a fresh TELTENIX block for the given part, zero size and no path.
        /// </summary>
        public TELTENIXConfigureFile(MaskRomId maskPartNumber, ConfigBlockConvertResult convertResult, List<IExternalRiffSerializable> externalChunkList = null)
            : this(maskPartNumber, convertResult, new QuanenoRiffTELTENIXConfigBlockInfo(maskPartNumber), 0, string.Empty, externalChunkList) { }
        #region for inherits
        /// <summary>
        /// Used when loading, so the caller supplies the block already read together with the file
        /// size and path.
        /// </summary>
        internal TELTENIXConfigureFile(MaskRomId maskPartNumber, ConfigBlockConvertResult convertResult, QuanenoRiffAbstractConfigBlockInfo info, long fileSize, string filePath, List<IExternalRiffSerializable> externalChunkList = null) : base(maskPartNumber, convertResult, info, fileSize, filePath, externalChunkList) { }
        /// <summary>
        /// Null when the stored block is not an TELTENIX block, because the cast uses "as".
        /// </summary>
        public QuanenoRiffTELTENIXConfigBlockInfo ConfigBlockInfo => InternalConfigBlockInfo as QuanenoRiffTELTENIXConfigBlockInfo;
        internal override ChipFamily DefaultChipFamily => ChipFamily.TELTENIX;
        #endregion
    }
}
