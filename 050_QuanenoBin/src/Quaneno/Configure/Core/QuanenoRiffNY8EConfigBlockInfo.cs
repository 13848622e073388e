/*
 * NY8E config block info with no body of its own: reading consumes nothing, writing reports zero
 * bytes, and only the family and version 1 are set.
 */
using System;
using System.IO;
using Quaneno.Core;

namespace Quaneno.Configure.Core
{
    public class QuanenoRiffNY8EConfigBlockInfo : QuanenoRiffAbstractConfigBlockInfo
    {
        public QuanenoRiffNY8EConfigBlockInfo(MaskRomId id) : base(id) { }

        internal override FormatException ErrorMessageException => new FormatException($"not a ny8e config block format.");

        internal override ChipFamily ChipFamily => ChipFamily.NY8E;

        /// <summary>
        /// Sets the version that the NY8E block info carries.
        /// </summary>
        protected override void Initialization()
        {
            ConfigBlockInfoVer = 1;
        }

        protected override void ConfigBlockSerialize(BinaryReader reader)
        {
        }

        protected override void ReadFinallyChecking()
        {
        }

        /// <summary>
        /// Writes nothing for the body and returns 0.
        /// </summary>
        protected internal override long ConfigBlockSerialize(RiffFileWriter writer) => 0L;

        internal QuanenoRiffNY8EConfigBlockInfo(BinaryReader reader, RiffChunk infoChunk, MaskRomId maskRomId) : base(reader, infoChunk, maskRomId)
        {
        }
    }
}
