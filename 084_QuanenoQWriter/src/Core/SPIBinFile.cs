/*
 * Wraps a loaded binary for SPI flash targets. The recommended OTP comes from
 * BinFileManager.RecommendedOtp, and each property falls back to its own default when that lookup
 * returns Unknown. Both GetOtpBuffer overloads let the base class build the buffer first, then
 * reject it if it is longer than the ROM size in the selected body's SPI flash data. Trim settings
 * are reported as unsupported, and OTP config files are never used.
 */
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.QWriter.Core;
using Quaneno.Util;

namespace Quaneno.QWriter.Core
{
    class SPIBinFile : absBinFile
    {
        public SPIBinFile(IBinFile binFile, string filePath) : base(binFile, filePath)
        {
            
        }

        public override string RecommendedFDB => this.BaseRecommendedFDB;

        /// <summary>
        /// When no known chip is detected, the display text falls back to RecommendedSpiFlashText,
        /// while BaseRecommendedOTP below falls back to TELTENIX.
        /// </summary>
        public override string RecommendedOTP => BinFileManager.RecommendedOtp(this.BinFile) is OtpId possibleOtpId 
            && possibleOtpId != OtpId.Unknown ? possibleOtpId.GetDescription() : RecommendedSpiFlashText;

        /// <summary>
        /// Same lookup as RecommendedOTP, but an Unknown result falls back to the TELTENIX
        /// description, which matches UnknownDefaultOtpId.
        /// </summary>
        public override string BaseRecommendedOTP => BinFileManager.RecommendedOtp(this.BinFile) is OtpId possibleOtpId 
            && possibleOtpId != OtpId.Unknown ? possibleOtpId.GetDescription() : OtpId.TELTENIX.GetDescription();

        /// <summary>
        /// Returns the enum member name rather than its description, and an empty string when no
        /// chip is recognised.
        /// </summary>
        public override string ChmUseBody => BinFileManager.RecommendedOtp(this.BinFile) is OtpId possibleOtpId && possibleOtpId != OtpId.Unknown ? possibleOtpId.ToString() : string.Empty;

        public override bool HasRecommendedIC => true;

        public override bool SupportTrimSetting =>  false;

        public override OtpId UnknownDefaultOtpId => OtpId.TELTENIX;

        public override string IcBodyText
        {
            get
            {
                // Series without a case here fall through to the N/A text.
                switch (Chip.ChipSeries)
                {
                    case ChipSeries.NX1:
                        return "NX1 Series";

                    case ChipSeries.NY6:
                        return "NY6 Series";

                    case ChipSeries.VALRATRA:
                        return "VALRATRA Series";

                    case ChipSeries.TELTENIX:
                        return "TELTENIX Series";
                }

                return "N/A";
            }
        }

        /// <summary>
        /// Built from RecommendedOTP, so an unrecognised binary passes RecommendedSpiFlashText
        /// through the helper instead of a chip description.
        /// </summary>
        public override string RecommendIcText => Helper.ChangeDisplayBodyName(RecommendedOTP);

        public override BinBufferResult GetOtpBuffer(OtpId id, ChipRevision revision, IConfigData config)
        {
            // Base errors are returned unchanged; the size check runs only on a successful buffer
            // whose body has SPI flash data.
            var result = base.GetOtpBuffer(id, revision, config);
            if (result.Ok)
            {
                var body = OtpManager.GetBody(id);
                if (body.SPIFlash != null)
                {
                    // A buffer exactly equal to ROM still passes; for example, a buffer of length
                    // 5000 against a ROM of 4096 yields SpiFileLengthTooLong.
                    if (result.Buffer.Length <= body.SPIFlash.ROM)
                    {
                        return result;
                    }
                    else
                    {
                        return new BinBufferResult(BinBufferErrorCode.SpiFileLengthTooLong);
                    }
                }
            }

            return result;
        }

        public override BinBufferResult GetOtpBuffer(OtpId id, IConfigData config)
        {
            // Applies the same ROM limit as the revision-aware overload, to a buffer built without
            // a chip revision.
            var result = base.GetOtpBuffer(id, config);
            if (result.Ok)
            {
                 var body = OtpManager.GetBody(id);
                if (body.SPIFlash != null)
                {
                    if (result.Buffer.Length <= body.SPIFlash.ROM)
                    {
                        return result;
                    }
                    else
                    {
                        return new BinBufferResult(BinBufferErrorCode.SpiFileLengthTooLong);
                    }
                }
            }

            return result;
        }

        public override bool UseOtpConfigFile(Otp otp) => false;
    }
}
