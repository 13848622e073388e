/*
 * Holds an NY8E configure file: the chip family is fixed to NY8E and the config block info is
 * exposed as its NY8E type.
 */
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.Configure.Core
{
    public class NY8EConfigureFile : AbstractConfigureFile
    {
        /// <summary>
        /// The public form starts from a fresh config block info for the mask part number, a size
        /// of 0 and an empty path.
        /// </summary>
        public NY8EConfigureFile(MaskRomId maskPartNumber, ConfigBlockConvertResult convertResult, List<IExternalRiffSerializable> externalChunkList = null) : this(maskPartNumber, convertResult, new QuanenoRiffNY8EConfigBlockInfo(maskPartNumber), 0L, string.Empty, externalChunkList) { }

        internal NY8EConfigureFile(MaskRomId maskPartNumber, ConfigBlockConvertResult convertResult, QuanenoRiffAbstractConfigBlockInfo info, long fileSize, string filePath, List<IExternalRiffSerializable> externalChunkList = null) : base(maskPartNumber, convertResult, info, fileSize, filePath, externalChunkList)
        {
        }

        /// <summary>
        /// The as-cast gives null if the stored info is of another type.
        /// </summary>
        public QuanenoRiffNY8EConfigBlockInfo ConfigBlockInfo => InternalConfigBlockInfo as QuanenoRiffNY8EConfigBlockInfo;

        internal override ChipFamily DefaultChipFamily => ChipFamily.NY8E;
    }
}
