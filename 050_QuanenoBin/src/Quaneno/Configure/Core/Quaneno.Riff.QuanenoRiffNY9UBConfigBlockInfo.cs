/*
 * Config block for the NY9UB family with no fields of its own. Its default version is 0, the read
 * consumes nothing and the write reports 0 bytes. The chunk therefore holds the 4-byte version
 * plus any trailing bytes kept in ExtraData.
 */
namespace Quaneno.Configure.Core
{
    using Quaneno.Core;
    using System;
    using System.IO;
    public class QuanenoRiffNY9UBConfigBlockInfo : QuanenoRiffAbstractConfigBlockInfo
    {
        public QuanenoRiffNY9UBConfigBlockInfo(MaskRomId id) : base(id) { }
        internal override FormatException ErrorMessageException => new FormatException("not a ny9ub config block format.");
        internal override ChipFamily ChipFamily => ChipFamily.NY9UB;
        protected override void Initialization()
        {
            this.ConfigBlockInfoVer = 0;
        }
        /// <summary>
        /// Reading nothing leaves every chunk byte after the version to ExtraData, which Serialize
        /// writes back as read.
        /// </summary>
        protected override void ConfigBlockSerialize(BinaryReader reader) { }
        protected override void ReadFinallyChecking() { }
        protected internal override long ConfigBlockSerialize(RiffFileWriter writer) => 0;
        internal QuanenoRiffNY9UBConfigBlockInfo(BinaryReader reader, RiffChunk infoChunk, MaskRomId maskRomId) : base(reader, infoChunk, maskRomId) { }
    }
}
