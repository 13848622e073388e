/*
 * View of an NXP bin file whose chip comes from the OTP body and series. The reader's EV data is
 * copied into both the EV and the OTP byte buffers. OTP is reported as supported and rolling code
 * as not, and both buffer getters end in NOT_MATCH_CHIP.
 */
using System.Collections.Generic;
using Quaneno.Bin.Factory;
using Quaneno.Core;
using Quaneno.Tool.Bin.Core;

namespace Quaneno.Bin.Core
{
    internal class NXPViewBinFile : MicronsViewBinFile
    {
        internal NXPViewBinFile(BinFileReader binFileReader)
            : base(binFileReader)
        {
            Chip = new Chip(OtpManager.GetBody(binFileReader.BinFileInfo.Chip).Id, binFileReader.BinFileInfo.ChipSeries);
            SetEvBuffer(binFileReader.EvData);
            SetOtpBuffer(binFileReader.EvData);
        }

        public override bool IsSupportOtp
        {
            get { return true; }
        }

        public override bool IsSupportRollingCode
        {
            get { return false; }
        }

        #region --- Get Buffer ---

        public override BinBufferResult GetOtpBuffer(OtpId id, ChipRevision revision, IConfigData config)
        {
            if (id != OtpIdFactory.GetId("NM001") && id != OtpIdFactory.GetId("NM002") &&
                id != OtpIdFactory.GetId("NM003") && id != OtpIdFactory.GetId("NM004"))
                return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_CHIP);

            var otpPn = Chip.OtpPN;
            return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_CHIP);
        }

        public override BinBufferResult GetEvBuffer(EvId id, ChipRevision revision, IConfigData config)
        {
            return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_CHIP);
        }

        #endregion End

        #region --- Set Buffer ---

        /// <summary>
        /// Sealed, so the constructor's call always runs this copy.
        /// </summary>
        protected sealed override void SetEvBuffer(IList<byte> buffer)
        {
            EvBuffer = new ByteBuffer(buffer.Count);
            for (var i = 0; i < buffer.Count; i++)
                EvBuffer[i] = buffer[i];
        }

        public void SetOtpBuffer(IList<byte> buffer)
        {
            // Unlike the NY8 view, this uses a byte buffer and leaves the last 32 bytes unmarked.
            OtpBuffer = new ByteBuffer(buffer.Count);
            for (var i = 0; i < buffer.Count; i++)
                OtpBuffer[i] = buffer[i];
        } 
        #endregion
    }
}
