/*
 * Reads an NY8F9 bin file and produces programming buffers from it. The constructor decides
 * whether the chip is OTP or mask ROM. GetOtpBuffer checks the chip, the data and the size before
 * it runs the OTP modify pass over the stored buffer. GetEvBuffer does no EV-specific work: it
 * converts the EV id to an OTP id through its description and reuses GetOtpBuffer.
 */
using System;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Bin.Core {
#pragma warning disable 1591
    internal class NY8F9ViewBinFile : OTPMicronsViewBinFile {

        internal NY8F9ViewBinFile( BinFileReader binFileReader ) : base( binFileReader ) {
            // When OtpManager's id for the chip name equals (OtpId)(-1), the chip is built from
            // MaskRomManager's id. Otherwise it is built from the OTP id plus the chip series.
            this.Chip = ( OtpManager.GetBody( binFileReader.BinFileInfo.Chip ).Id == ( OtpId ) ( -1 ) ) ? new Chip( MaskRomManager.GetBody( binFileReader.BinFileInfo.Chip ).Id , binFileReader.BinFileInfo.Chip ) : new Chip( OtpManager.GetBody( binFileReader.BinFileInfo.Chip ).Id , binFileReader.BinFileInfo.ChipSeries , binFileReader.BinFileInfo.Chip );
        }

        public override long GetOtpBufferSize {
            get {
                // The size is the length of the raw EV data, or 0 when that read does not succeed.
                var response = this.GetRawData( RawDataType.Ev );
                return response.Ok ? response.Buffer.Length : 0;
            }
        }

        public override bool IsSupportOtp => !( this.Chip as Chip ).IsMaskChip;

        public override bool IsSupportRollingCode => false;

        public override BinBufferResult GetEvBuffer( EvId id , ChipRevision revision , IConfigData config ) => this.GetOtpBuffer( OtpManager.GetBody( id.GetDescription() ).Id , revision , config );

        public override BinBufferResult GetOtpBuffer( OtpId id , ChipRevision revision , IConfigData config ) {
            if ( this.Chip.OtpPN != id ) return new BinBufferResult( BinBufferErrorCode.OTP_NOT_SUPPORT , new Dictionary<string , string>() { { "OTP_ID" , id.GetDescription() ?? "" } } );
            if ( this.OtpBuffer == null ) return new BinBufferResult( BinBufferErrorCode.NO_OTP_DATA );
            var _otp = OtpManager.GetBody( id , revision );
            // NVR bytes are excluded before comparing. For example, with RomSizeInByte 1024 and
            // NvrSizeInByte 32, a 1060-byte buffer leaves 1028, which exceeds 1024 and is
            // rejected.
            if ( _otp.RomSizeInByte < this.OtpBuffer.Length - _otp.NvrSizeInByte ) return new BinBufferResult( BinBufferErrorCode.BUFFER_OVER_ROMSIZE );

            // The modify step runs only after every check above has passed, and its result is what
            // gets returned.
            var otpmodify = this.GetOtpModify( id , revision , config );
            otpmodify.Execute();

            return new BinBufferResult( otpmodify.OtpBuffer );
        }

        public override void SetOtpBuffer( ByteBuffer buffer ) => this.OtpBuffer = new NY8F9OtpBuffer( buffer );

        protected override void SetEvBuffer( ByteBuffer buffer ) => this.EvBuffer = new WordBuffer( buffer );
    }
#pragma warning restore 1591
}
