/*
 * Reads a TELTENIX bin file and produces OTP and EV buffers from it. The constructor picks an OTP
 * or mask ROM chip, and that choice drives later checks. GetOtpBuffer checks the target id's group
 * membership first, then per-family option limits, then used-ROM and buffer sizes, and finally
 * runs the OTP modify pass. GetEvBuffer loads the EV buffer lazily on its first call through
 * SetEvBuffer. For known OTP families, SetEvBuffer lays the raw data out in a larger, fixed-size
 * image.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Quaneno.Bin.Core.Options;
using Quaneno.Configure.Core;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Bin.Core {
#pragma warning disable 1591
    internal class TELTENIXViewBinFile : OTPMicronsViewBinFile {

        internal TELTENIXViewBinFile( BinFileReader binFileReader ) : base( binFileReader ) {
            // When OtpManager's id for the chip name equals (OtpId)(-1), the chip comes from
            // MaskRomManager. Otherwise it is built from the OTP id and chip series.
            this.Chip = ( OtpManager.GetBody( binFileReader.BinFileInfo.Chip ).Id == ( OtpId ) ( -1 ) ) ? new Chip( MaskRomManager.GetBody( binFileReader.BinFileInfo.Chip ).Id , binFileReader.BinFileInfo.Chip ) : new Chip( OtpManager.GetBody( binFileReader.BinFileInfo.Chip ).Id , binFileReader.BinFileInfo.ChipSeries , binFileReader.BinFileInfo.Chip );
        }

        public override bool IsSupportOtp => !( this.Chip as Chip ).IsMaskChip;

        public override bool IsSupportRollingCode => false;

        public override BinBufferResult GetOtpBuffer( OtpId id , ChipRevision revision , IConfigData config ) {
            // Debug mode defaults to true when config is null or not a ConfigData, and it changes
            // which group GetGroupEx returns.
            var _debugmode = ( config as ConfigData )?.DebugMode ?? true;
            var _otp = OtpManager.GetBody( id , revision );

            // Mask chips are always rejected here. An OTP chip passes only if its part number is
            // in the target id's group for the current debug mode.
            if ( (
                (this.Chip as Chip).IsMaskChip ||
                !OtpManager.GetGroupEx( id , _debugmode ).Contains(this.Chip.OtpPN )
            ) ) return new BinBufferResult( BinBufferErrorCode.OTP_NOT_SUPPORT , new Dictionary<string , string>() { { "OTP_ID" , id.GetDescription() ?? "" } } );

            // For targets in the NY8B062L_0 group, a disabled LED option fails. So does any pin
            // set to EL, IrTx, Spi or KeyStrobe mode, while pins without a PinIOMode option are
            // skipped.
            if ( (OtpManager.GetRealSameGroup( OtpId.NY8B062L_0 ).Contains(id ) ) ) {
                if (this.TryGetOption<SwitchType>(OptionItem.Led , out var _SwitchOption ) && _SwitchOption.Value == SwitchType.Disable ) {
                    return new BinBufferResult( BinBufferErrorCode.OTP_NOT_SUPPORT , new Dictionary<string , string>() { { "OTP_ID" , id.GetDescription() ?? "" } } );
                }
                foreach ( var _pin in this.GetPins<KeyValuePair<PinType , IOption> >() ) {
                    if ( !( _pin.Value as Pin).TryGetOption<PinIoModeType>(OptionItem.PinIOMode , out var _ModeOption ) ) continue;
                    if ( new PinIoModeType[] { PinIoModeType.EL , PinIoModeType.IrTx , PinIoModeType.Spi , PinIoModeType.KeyStrobe }.Any( item => item == _ModeOption.Value ) ) {
                        return new BinBufferResult( BinBufferErrorCode.OTP_NOT_SUPPORT , new Dictionary<string , string>() { { "OTP_ID" , id.GetDescription() ?? "" } } );
                    }
                }
            }
                        
            // For ids whose group includes NY8A054D_2 at revision A or earlier, 1.5 V is
            // unsupported. A ConfigData's TrimVDD decides this on its own, and the bin file's
            // Voltage option is consulted only when no ConfigData is given.
            if (OtpManager.GetRealSameGroup(id)
                        .Contains(OtpId.NY8A054D_2) &&
                                 revision <= ChipRevision.A)
            {
                bool support = true;
                if (config is ConfigData _configdata)
                {
                    if (_configdata.TrimVDD == VoltageType.V15)
                    {
                        support = false;
                    }
                }
                else if (this.TryGetOption<VoltageType>(OptionItem.Voltage, out var _voltageoption) &&
                         _voltageoption.Value == VoltageType.V15)
                {
                    support = false;
                }

                if (!support)
                {
                    return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_NEW_FUNCTION,
                             new Dictionary<string, string>()
                             {{ "OTP_ID", id.GetDescription() }, {"OPTION_NAME", OptionItem.Voltage.GetDescription()}, {"SELECT_OPTION", VoltageType.V15.GetDescription()} });
                }
            }

            {
                // usedRom keeps the first option found among ExpandUsedRom and UsedRom, because Any
                // stops at the first match.
                Option<long> usedRom = null;
                if (OtpManager.GetRealSameGroup(OtpId.NY8A062F_1).Contains(this.Chip.OtpPN) &&
                    revision == ChipRevision.Z && new OptionItem[] { OptionItem.ExpandUsedRom, OptionItem.UsedRom}.Any(item => this.TryGetOption(item, out usedRom)))
                {
                    // The used ROM byte count, when present, may equal the ROM size but must not
                    // exceed it.
                    if (usedRom?.Value > _otp.RomSizeInByte)
                    {
                        return new BinBufferResult(BinBufferErrorCode.BUFFER_OVER_ROMSIZE);
                    }
                }
            }

            if ( this.OtpBuffer == null ) return new BinBufferResult( BinBufferErrorCode.NO_OTP_DATA );

            // Here the whole buffer is compared with no NVR or header offset, so a buffer exactly
            // equal to the ROM size is accepted.
            if ( _otp.RomSizeInByte < this.OtpBuffer.Length ) return new BinBufferResult( BinBufferErrorCode.BUFFER_OVER_ROMSIZE );

            var otpmodify = this.GetOtpModify( id , revision , config );
            otpmodify.Execute();

            return new BinBufferResult( otpmodify.OtpBuffer );
        }

        public override BinBufferResult GetEvBuffer( EvId id , ChipRevision revision , IConfigData config ) {
            // NY8BOP1 is always accepted. NY8B062L_0 is accepted unless the chip is a mask chip
            // other than NY8A062F_1, and every other EV id is rejected.
            if ( id != EvId.NY8BOP1 && ( id != EvId.NY8B062L_0 || ( this.Chip as Chip ).IsMaskChip && this.Chip.MaskPN != MaskRomId.NY8A062F_1 ) ) return new BinBufferResult( BinBufferErrorCode.NOT_MATCH_CHIP_EV_BOARD_OR_FDB );
            // The EV buffer is filled from raw EV data on the first call and reused afterwards.
            if ( this.EvBuffer == null ) this.SetEvBuffer( ( ByteBuffer ) this.GetRawData( RawDataType.Ev ).Buffer );
            var evmodify = this.GetEvModify( id , revision , config );
            evmodify.Execute();
            return new BinBufferResult( evmodify.EvBuffer );
        }

        protected override void SetEvBuffer( ByteBuffer buffer ) {
            if (!(this.Chip as Chip).IsMaskChip)
            {
                // Each tuple gives a source offset, a destination offset and a length for a second
                // copy of the raw data.
                var _item = new Dictionary<OtpId, Tuple<int, int, int>>()
                {
                    {OtpId.NY8A051I_1, Tuple.Create(0, 0x1000, 0x760)},
                    {OtpId.NY8A051I_0, Tuple.Create(0, 0x1000, 0x760)},
                    {OtpId.NY8A054D_2, Tuple.Create(0, 0x2000, 0x760)},
                    {OtpId.NY8A062F_1, Tuple.Create(0, 0x4000, 0x760)},
                    {OtpId.NY8B062L_0, Tuple.Create(0, 0x4000, 0x760)}
                };
                // When no family matches, FirstOrDefault returns a default pair whose Value is
                // null, so control falls through to the plain buffer below.
                var _data = _item.FirstOrDefault(item => OtpManager.GetRealSameGroup(this.Chip.OtpPN).Contains(item.Key));
                if (_data.Value != null)
                {
                    var buf = buffer.ToArray();
                    // The image is sized to the destination offset plus the length. For NY8A054D_2
                    // that is 0x2000 + 0x760 = 0x2760 bytes.
                    var _buffer = new byte[_data.Value.Item2 + _data.Value.Item3];
                    var _items = new List<Tuple<int, int, int>>()
                    {
                        Tuple.Create( 0, 0, buf.Length), Tuple.Create(_data.Value.Item1, _data.Value.Item2, _data.Value.Item3)
                    };

                    // The raw data is copied to offset 0, then its first Item3 bytes are copied
                    // again at offset Item2. BlockCopy throws if the raw data is longer than the
                    // image or shorter than Item3 bytes.
                    foreach (var item in _items)
                    {
                        Buffer.BlockCopy(buf, item.Item1, _buffer, item.Item2, item.Item3);
                    }

                    this.EvBuffer = new ByteBuffer(_buffer);
                    return;
                }
            }
            this.EvBuffer = new ByteBuffer( buffer , 1 );
        }

        public override void SetOtpBuffer( ByteBuffer buffer ) => this.OtpBuffer = new TELTENIXOtpBuffer( buffer );

        public override long GetOtpBufferSize {
            get {
                // Reports 0 before any OTP buffer has been set.
                return this.OtpBuffer?.Length ?? 0;
            }
        }

        internal bool Convert( QuanenoRiffTELTENIXConfigBlockInfo configBlockInfo ) {
            try {
                // Any exception during base conversion is turned into a false result.
                return base.Convert( configBlockInfo );
            } catch {
                return false;
            }
        }
    }
#pragma warning restore 1591
}
