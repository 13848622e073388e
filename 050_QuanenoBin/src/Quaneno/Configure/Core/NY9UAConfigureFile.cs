/*
 * Pairs an NY9UA config block with the shared configure-file base. The public constructor starts
 * from a fresh block for the mask part, with zero size and an empty path. The internal one passes
 * a supplied block, size and path through unchanged. The typed accessor casts whatever block the
 * base holds and returns null for any other kind.
 */
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.Configure.Core
{
    /// <summary>
    /// Represents a configure file that contains <see cref="QuanenoRiffNY9UAConfigBlockInfo"/>.
    /// </summary>
    public class NY9UAConfigureFile : AbstractConfigureFile
    {
        #region Constructors and Destructors

        public NY9UAConfigureFile(MaskRomId maskPartNumber, ConfigBlockConvertResult convertResult, List<IExternalRiffSerializable> externalChunkList = null)
            : this(maskPartNumber, convertResult, new QuanenoRiffNY9UAConfigBlockInfo(maskPartNumber), 0, string.Empty, externalChunkList)
        {
        }

        #endregion

        #region for inherits

        /// <summary>
        /// fileSize and filePath reach the base as given; the public constructor passes 0 and an
        /// empty string.
        /// </summary>
        internal NY9UAConfigureFile(MaskRomId maskPartNumber, ConfigBlockConvertResult convertResult, QuanenoRiffAbstractConfigBlockInfo info, long fileSize, string filePath, List<IExternalRiffSerializable> externalChunkList = null)
            : base(maskPartNumber, convertResult, info, fileSize, filePath, externalChunkList)
        {
        }

        public QuanenoRiffNY9UAConfigBlockInfo ConfigBlockInfo => InternalConfigBlockInfo as QuanenoRiffNY9UAConfigBlockInfo;

        internal override ChipFamily DefaultChipFamily => ChipFamily.NY9UA;

        #endregion
    }
}
