/*
 * Read-only view of an NY8 LA bin file. The chip comes from the mask ROM body for the file's chip,
 * and the EV data is copied byte by byte into a byte buffer. It supports neither OTP nor rolling
 * code, and both buffer getters return NOT_MATCH_CHIP for every id.
 */
using System.Collections.Generic;
using Quaneno.Bin.Factory;
using Quaneno.Core;
using Quaneno.Tool.Bin.Core;

namespace Quaneno.Bin.Core
{
    internal class NY8LAViewBinFile : MicronsViewBinFile
    {
        internal NY8LAViewBinFile(BinFileReader binFileReader)
            : base(binFileReader)
        {
            Chip = new Chip(MaskRomManager.GetBody(binFileReader.BinFileInfo.Chip).Id);
            SetEvBuffer(binFileReader.EvData);
        }

        public override bool IsSupportOtp
        {
            get { return false; }
        }

        public override bool IsSupportRollingCode
        {
            get { return false; }
        }

        #region --- Get Buffer ---

        public override BinBufferResult GetOtpBuffer(OtpId id, ChipRevision revision, IConfigData config)
        {
            return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_CHIP);
        }

        public override BinBufferResult GetEvBuffer(EvId id, ChipRevision revision, IConfigData config)
        {
            return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_CHIP);
        }

        #endregion End

        #region --- Set Buffer ---

        /// <summary>
        /// Sealed, so the constructor's call always runs this copy and never a subclass override.
        /// </summary>
        protected sealed override void SetEvBuffer(IList<byte> buffer)
        {
            EvBuffer = new ByteBuffer(buffer.Count);
            for (var i = 0; i < buffer.Count; i++)
                EvBuffer[i] = buffer[i];
        }

        #endregion
    }
}
