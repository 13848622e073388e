/*
 * Describes virtual bin files displayed as 5Q parts. The body text and recommended OTP are built
 * from the chip's mask part number on mask chips and from its OTP part number otherwise, with "4Q"
 * rewritten as "5Q". RecommendedFDB picks the smallest FDB flash size that holds the EV FDB
 * buffer. RecommendedOTP reaches BaseRecommendedOTP through RecommandIcText, and
 * ShowOtpWarningMessage compares pin counts between the chip body and a target OTP.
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
    internal class IxbeZoVirtualBinFile : absBinFile
    {
        public IxbeZoVirtualBinFile( IBinFile binFile, string filePath )
            : base( binFile, filePath )
        {
        }

        public override string IcBodyText
        {
            get
            {
                // Mask chips are named by MaskPN and all other chips by OtpPN; the "(5Q)" suffix
                // is added to the display name.
                var pnName = Chip.IsMaskChip ? Chip.MaskPN.GetDescription() : Chip.OtpPN.GetDescription();
                return Helper.GetBodyDisplayName( pnName ) + "(5Q)";
            }
        }
        public override string RecommendedFDB
        {
            get
            {
                var evBuffer = BinFile.GetEvBuffer( EvId.EvFdb, new WriterConfigData( BinFile, default ) );
                if( !evBuffer.Ok )
                {
                    return "N/A";
                }
                long FileDataLength = evBuffer.Buffer.Length;


                // The first size whose byte capacity (megabits divided by 8) holds the buffer is
                // returned. For example, 1000000 bytes is over 4 (524288) but within 8 (1048576),
                // so the result ends in "-08"; anything over 64 megabits falls through to "N/A".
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
                return "N/A";
            }
        }

        public override string RecommendedOTP => RecommandIcText();

        /// <summary>
        /// Earlier, library only had NY5QFBA(input Voltage is 3.3V), NY5QFBB(input Voltage is 5V).
        /// Now library has NY5QFBA,NY5QFBB,NY5QF3A,NY5QF3B. Base Recommended by OTP PN
        /// original OTP is NY5Q (4Q) , get OTP name "NY5QF", 需要更換成 NY5Q(5Q)
        /// </summary>
        public override string BaseRecommendedOTP
        {
            get
            {
                var fileRecommendedOtp = BinFileManager.RecommendedOtp( BinFile );
                var rawOtpPN = Chip.IsMaskChip ? Chip.MaskPN.GetDescription() : Chip.OtpPN.GetDescription();
                // The null check uses the same id that was chosen above, so a mask chip with a
                // null MaskPN shows "N/A" even if its OtpPN is set.
                rawOtpPN = ( Chip.IsMaskChip ? !( Chip.MaskPN == MaskIdNull ) : !( Chip.OtpPN == OtpIdNull ) ) ? rawOtpPN : "N/A";

                // The replacement runs on every result, including "N/A", where it changes nothing.
                rawOtpPN = rawOtpPN.Replace( "4Q", "5Q" );
                // A file recommendation in the supported list overrides the chip-derived name, and
                // that recommendation is not passed through the "4Q" replacement.
                return !SupportOtpList.Contains( fileRecommendedOtp ) ? rawOtpPN : fileRecommendedOtp.GetDescription();
            }
        }

        public override bool HasRecommendedIC => true;

        public override bool SupportTrimSetting => true;

        /// <summary>
        /// The list is rebuilt on each access. BaseRecommendedOTP checks membership here, so an id
        /// missing from this list always falls back to the chip's part number.
        /// </summary>
        public override OtpId[] SupportOtpList => new[]
        {
            OtpId.NY5QFBA,
            OtpId.NY5QF3A,
            OtpId.NY5QFBB,OtpId.NY5QF3B,
            OtpId.NY5QF9A,OtpId.NY5QF9B,
            OtpId.NY5QFA9B,
            OtpId.NY5QF9F,
            OtpId.NY5QBA,
            OtpId.NY5QF9F_1,
        };

        public override OtpId UnknownDefaultOtpId => OtpId.NY5QBA;

        public override bool IsSelectMultiOtp => true;


        public override bool UseOtpConfigFile( Otp otp ) => true;

        public override Tuple<string, bool> ShowOtpWarningMessage( Otp targetOtp )
        {
            var bodyOtp = OtpManager.GetBody( Chip.ChipName );
            bool pinCountDiffers = bodyOtp.PinCount != targetOtp.PinCount;
            if( pinCountDiffers )
            {
                // The message names the target OTP and then the body OTP, and Item2 is true only
                // when their pin counts differ.
                return new Tuple<string, bool>( string.Format( MessageTable.NY5QBodyDifferent, targetOtp.Id.GetDescription(), bodyOtp.Id.GetDescription() ), true );
            }
            return new Tuple<string, bool>( string.Empty, false );
        }


        protected override string RecommandIcText()
        {
            return BaseRecommendedOTP;

        }
    }
}
