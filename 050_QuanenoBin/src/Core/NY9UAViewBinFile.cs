/*
 * View file that resolves its chip from the mask ROM body named in the file info and reports no
 * OTP support. OTP and EV buffer requests both return NO_OTP_DATA without inspecting any data.
 * Config block conversion defers to the base class and turns any exception into false.
 */
using Quaneno.Core;
using MaskRom = Quaneno.Core.MaskRomManager;
using Otp = Quaneno.Core.OtpManager;
using Ev = Quaneno.Core.EvManager;
using OtpId = Quaneno.Core.OtpId;
using EvId = Quaneno.Core.EvId;
using Quaneno.Configure.Core;
using Quaneno.Tools;
using Quaneno.Util;

namespace Quaneno.Bin.Core
{
    internal class NY9UAViewBinFile : MicronsViewBinFile
    {
        internal NY9UAViewBinFile(MicronsPastBinFileReader binFileReader) : base(binFileReader)
        {
            this.Chip = new Chip(MaskRom.GetBody(binFileReader.BinFileInfo.Chip).Id, binFileReader.BinFileInfo.Chip);
        }
        internal NY9UAViewBinFile(BinFileReader binFileReader) : base(binFileReader)
        {
            this.Chip = new Chip(MaskRom.GetBody(binFileReader.BinFileInfo.Chip).Id, binFileReader.BinFileInfo.Chip);
        }
        public override bool IsSupportOtp
        {
            get
            {
                return false;
            }
        }
        public override bool IsSupportRollingCode { get { return false; } }
        /// <summary>
        /// Returns NO_OTP_DATA regardless of id, revision or config; GetEvBuffer below does the
        /// same.
        /// </summary>
        public override BinBufferResult GetOtpBuffer(OtpId id, ChipRevision revision, IConfigData config)
        {
            return new BinBufferResult(BinBufferErrorCode.NO_OTP_DATA, null);
        }

        public override BinBufferResult GetEvBuffer(EvId id, ChipRevision revision, IConfigData config)
        {
            return new BinBufferResult(BinBufferErrorCode.NO_OTP_DATA, null);
        }

        /// <summary>
        /// EV data is kept as a word buffer when the base class supplies it.
        /// </summary>
        protected override void SetEvBuffer(ByteBuffer buffer)
        {
            this.EvBuffer = new WordBuffer(buffer);
        }
        internal bool Convert(QuanenoRiffNY9UAConfigBlockInfo configBlockInfo)
        {
            try
            {
                // An exception from the base conversion is reported as false, like the other
                // Convert overloads.
                return base.Convert(configBlockInfo);
            }
            catch { return false; }
        }
    }
}
