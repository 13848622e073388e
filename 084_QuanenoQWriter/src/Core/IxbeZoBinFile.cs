/*
 * Describes bin files whose OTP choices come from a fixed list of NY5Q ids. RecommendedFDB picks
 * the smallest FDB flash size that holds the file's EV FDB buffer. RecommendedOTP goes through
 * RecommandIcText to BaseRecommendedOTP. That property prefers the bin file manager's
 * recommendation when it is in SupportOtpList and otherwise falls back to the chip's own OTP part
 * number. ShowOtpWarningMessage flags a target OTP whose pin count differs from the chip body's.
 */
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Bin.Utils;
using Quaneno.Core;
using Quaneno.USBClassLibrary;
using Quaneno.Util;
using System;
using System.Linq;
using static Quaneno.QWriter.Core.NX1BinFile;

namespace Quaneno.QWriter.Core
{
    internal class IxbeZoBinFile : absBinFile
    {
        public IxbeZoBinFile( IBinFile binFile, string filePath )
            : base( binFile, filePath )
        {
        }

        public override string RecommendedFDB
        {
            get
            {
                // The config is built from the bin file with a default second argument. If the EV
                // FDB buffer can't be read, no size is recommended.
                var evBuffer = BinFile.GetEvBuffer( EvId.EvFdb, new WriterConfigData(BinFile, default) );
                if( !evBuffer.Ok )
                {
                    return "N/A";
                }
                long FileDataLength = evBuffer.Buffer.Length;


                // Sizes are in megabits and are turned into bytes by dividing by 8, so 4 gives
                // 524288 bytes. The loop returns on its first match, so the smallest size wins.
                // For example, a 600000-byte buffer skips 4 and returns at 8, giving
                // BaseRecommendedFDB followed by "-08".
                foreach( var flashSize in new[] { 4, 8, 16, 32, 64 }
                                          .Select( flashSizeM => new
                                          {
                                              flashSizeM,
                                              flashSizeByte = flashSizeM * 1024 * 1024 / 8
                                          } )
                                          .Where( e => FileDataLength <= e.flashSizeByte )
                                          .Select( e => e.flashSizeM ) )
                {
                    return $"{BaseRecommendedFDB}-{flashSize:00}";
                }

                // Reached only when the buffer is larger than 64 megabits, which is 8388608 bytes.
                return "N/A";
            }
        }


        public override string RecommendedOTP => RecommandIcText();

        /// <summary>
        /// Earlier, library only had NY5QFBA(input Voltage is 3.3V), NY5QFBB(input Voltage is 5V).
        /// Now library has NY5QFBA,NY5QFBB,NY5QF3A,NY5QF3B. Base Recommended by OTP PN
        /// </summary>
        public override string BaseRecommendedOTP
        {
            get
            {
                var fileRecommendedOtp = BinFileManager.RecommendedOtp( BinFile );
                // When the recommended id is outside the supported list, a chip whose OtpPN equals
                // the null id yields "N/A" instead of a description.
                return !SupportOtpList.Contains( fileRecommendedOtp ) ? BinFile.Chip.OtpPN == OtpIdNull ? "N/A" : BinFile.Chip.OtpPN.GetDescription() : fileRecommendedOtp.GetDescription();
            }
        }

        public override bool HasRecommendedIC => true;

        public override bool SupportTrimSetting => true;

        /// <summary>
        /// A new array is built on every access, so callers can't change the list seen by later
        /// calls.
        /// </summary>
        public override OtpId[] SupportOtpList => new[]
        {
            OtpId.NY5QF,
            OtpId.NY5QFBA,
            OtpId.NY5QF3A,
            OtpId.NY5QF3A_1,
            OtpId.NY5QFBB,
            OtpId.NY5QF3B,
            OtpId.NY5QF9A,
            OtpId.NY5QF9A_1,
            OtpId.NY5QF9B,
            OtpId.NY5QFA9B,
            OtpId.NY5QFA9B_1,
            OtpId.NY5QF9F,
            OtpId.NY5QBA,
            OtpId.NY5QF9F_1,
        };

        public override OtpId UnknownDefaultOtpId => OtpId.NY5QBA;

        public override bool IsSelectMultiOtp => true;

        public override bool SupportFTRamTestSetting => true;


        public override bool UseOtpConfigFile( Otp otp ) => true;

        public override Tuple<string, bool> ShowOtpWarningMessage( Otp targetOtp )
        {
            var bodyOtp = OtpManager.GetBody( Chip.ChipName );
            // Item2 of the result tells the caller whether a warning applies. The message names
            // the target OTP first and the body OTP second.
            bool pinCountDiffers = bodyOtp.PinCount != targetOtp.PinCount;
            if( pinCountDiffers )
            {
                return new Tuple<string, bool>( string.Format( MessageTable.NY5QBodyDifferent, targetOtp.Id.GetDescription(), bodyOtp.Id.GetDescription() ), true );
            }
            return new Tuple<string, bool>( string.Empty, false );
        }


        protected override string RecommandIcText()
        {
            return BaseRecommendedOTP; ;

        }
    }
}
