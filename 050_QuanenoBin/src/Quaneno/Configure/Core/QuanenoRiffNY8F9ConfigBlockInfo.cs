/*
 * Describes an NY8F9 config block with no payload. Initialization sets version 1, reading consumes
 * no bytes, and writing emits nothing and reports 0 bytes. Beyond that, the class supplies only
 * the chip family and the exception text for a block in the wrong format.
 */
using System;
using Quaneno.Core;

namespace Quaneno.Configure.Core
{
    /// <summary>
    /// Represents the <see cref="RiffChunk"/> read from ".NY8F9" <see cref="RiffFile"/>.
    /// </summary>
    public class QuanenoRiffNY8F9ConfigBlockInfo : QuanenoRiffAbstractConfigBlockInfo
    {
        #region Constructors and Destructors

        public QuanenoRiffNY8F9ConfigBlockInfo(MaskRomId id) : base(id) { }

        #endregion

        #region for Abstract

        internal override FormatException ErrorMessageException => new FormatException("not a ny8f config block format.");

        internal override ChipFamily ChipFamily => ChipFamily.NY8F9;

        #endregion

        #region Init and Serialize & Connvert to Result

        protected override void Initialization()
        {
            ConfigBlockInfoVer = 1;
        }

        protected override void ConfigBlockSerialize(System.IO.BinaryReader reader)
        { }

        protected override void ReadFinallyChecking()
        { }

        /// <summary>
        /// Returning 0 reports that no payload bytes were written.
        /// </summary>
        protected internal override long ConfigBlockSerialize(RiffFileWriter writer) => 0;

        #endregion

        #region for RiffChunk

        internal QuanenoRiffNY8F9ConfigBlockInfo(System.IO.BinaryReader reader, RiffChunk infoChunk, MaskRomId maskRomId) : base(reader, infoChunk, maskRomId) { }

        #endregion
    }
}
