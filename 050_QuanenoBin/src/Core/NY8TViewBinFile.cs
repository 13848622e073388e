/*
 * Reads an NY8T bin file and builds an OTP buffer only after a fixed chain of checks. The checks
 * are the target id, the chip match, data presence, exact size, and a check-bit option.
 * Revision-specific checks on pins and options follow. The first failing check returns its error
 * code, and only a fully passing request reaches the OTP modify pass. Convert extends the base
 * option conversion with the oscillator clock and NewFunction options.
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
    internal class NY8TViewBinFile : AbstractNY8ViewBinFile {

        public NY8TViewBinFile( BinFileReader binFileReader ) : base( binFileReader ) {

        }

        public override BinBufferResult GetOtpBuffer( OtpId id , ChipRevision revision , IConfigData config ) {
            // Only these four NY8A051H ids are accepted at all. This whitelist is checked before
            // the chip's own OTP part number.
            if ( new OtpId[] { OtpId.NY8A051H_1 , OtpId.NY8A051H_2 , OtpId.NY8A051H_3 , OtpId.NY8A051H_5 }.All( otpid => otpid != id ) ) {
                return new BinBufferResult( BinBufferErrorCode.OTP_NOT_SUPPORT , new Dictionary<string , string>() { { "OTP_ID" , id.GetDescription() ?? "" } } );
            }

            if ( this.Chip.OtpPN != id ) {
                return new BinBufferResult( BinBufferErrorCode.OTP_NOT_SUPPORT , new Dictionary<string , string>() { { "OTP_ID" , id.GetDescription() ?? "" } } );
            }

            if ( this.OtpBuffer == null ) return new BinBufferResult( BinBufferErrorCode.NO_OTP_DATA );


            // The size must match exactly, not merely fit. A ROM of 2048 bytes requires an OTP
            // buffer of exactly 2080 bytes, since 32 bytes are taken off the buffer length.
            if ( OtpManager.GetBody( id , revision ).RomSizeInByte != this.OtpBuffer.Length - 32 ) {
                return new BinBufferResult( BinBufferErrorCode.BUFFER_OVER_ROMSIZE );
            }

            // A missing CheckBit option and a CheckBit other than 0x49 are both reported as an
            // old, mismatched bin file.
            if (!this.TryGetOption<byte>(OptionItem.CheckBit, out var _optioncheckbit)) {
                return new BinBufferResult( BinBufferErrorCode.NOT_MATCH_OTP_OLD_BIN_FILE );
            }
            if ( _optioncheckbit.Value != 0x49 ) {
                return new BinBufferResult( BinBufferErrorCode.NOT_MATCH_OTP_OLD_BIN_FILE );
            }

            #region 检查option，用于提示新的功能只有某版本OTP支持
            // For NY8A051H_2 revision A, pins PB6, PB7 and PC0 may not have SmallSink or
            // SmallDrive set to Disable. Because && binds tighter than ||, either setting alone
            // fails, and the first offending pin returns the error.
            if ( id == OtpId.NY8A051H_2 && revision == ChipRevision.A ) {
                //NY8A051H 2A pin002
                foreach ( var pin in this.GetPins<KeyValuePair<PinType , IOption>>() ) {
                    if ( new PinType[] { PinType.PB6 , PinType.PB7 , PinType.PC0 }.Any(type => pin.Key == type ) ) {
                        if ( pin.Value.TryGetOption<SwitchType>(OptionItem.SmallSink, out var _sinkoption) &&
                             _sinkoption.Value == SwitchType.Disable ||
                             pin.Value.TryGetOption<SwitchType>(OptionItem.SmallDrive, out var _driveoption) &&
                             _driveoption.Value == SwitchType.Disable ) {
                            return new BinBufferResult( BinBufferErrorCode.NOT_MATCH_NEW_FUNCTION_PIN , new Dictionary<string , string>() { { "OTP_ID" , $"{id.GetDescription()}({revision})" } , { "PIN_NAME" , pin.Key.GetDescription() } , { "SELECT_OPTION" , "Small Drive / Sink" } } );
                        }
                    }
                }

            }

            //NY8A051H 2A Low Oscillator Frequency
            if ( id == OtpId.NY8A051H_2 && revision == ChipRevision.A && this.TryGetOption<OscillatorType>(OptionItem.LowOscillatorFrequency, out var _oscoption) && _oscoption.Value == OscillatorType.E_LXT ) {
                // On NY8A051H_2 revision A, selecting E_LXT as the low oscillator reuses the pin
                // error code. The option's description is reported in PIN_NAME.
                return new BinBufferResult( BinBufferErrorCode.NOT_MATCH_NEW_FUNCTION_PIN , new Dictionary<string , string>() { { "OTP_ID" , $"{id.GetDescription()}({revision})" } , { "PIN_NAME" , OptionItem.LowOscillatorFrequency.GetDescription() } , { "SELECT_OPTION" , _oscoption.Value.GetDescription() } } );
            }

            //NY8A051H 4A pin002
            if ( id == OtpId.NY8A051H_2 && revision == ChipRevision.B ) {
                foreach ( var pin in this.GetPins<KeyValuePair<PinType , IOption>>() ) {
                    if ( new PinType[] { PinType.PA4 }.Any(type => pin.Key == type ) ) {
                        if ( pin.Value.TryGetOption<SwitchType>(OptionItem.SmallSink, out var _sinkoption) &&
                             _sinkoption.Value == SwitchType.Disable ||
                             pin.Value.TryGetOption<SwitchType>(OptionItem.SmallDrive, out var _driveoption) &&
                             _driveoption.Value == SwitchType.Disable ) {
                            return new BinBufferResult( BinBufferErrorCode.NOT_MATCH_NEW_FUNCTION_PIN , new Dictionary<string , string>() { { "OTP_ID" , $"{id.GetDescription()}({revision})" } , { "PIN_NAME" , pin.Key.GetDescription() } , { "SELECT_OPTION" , "Small Drive / Sink" } } );
                        }
                    }
                }
            }
            #endregion

            #region 检查option，用于提示默认功能不支持

            #region 检查new function

            // NY8A051H:NewFunction is false
            if ( OtpManager.GetRealSameGroup(OtpId.NY8A051H_2 ).Contains(
                    id ) && this.TryGetOption<SwitchType>(OptionItem.NewFunction, out var _newfunctionoption) && _newfunctionoption.Value == SwitchType.Disable && revision<=ChipRevision.C) {
                // Any id in the same real group as NY8A051H_2 is rejected when NewFunction is
                // Disabled at revision C or earlier. The <= comparison depends on the ordering of
                // the ChipRevision enum values.
                return new BinBufferResult( BinBufferErrorCode.OTP_NOT_SUPPORT , new Dictionary<string , string>() { { "OTP_ID" , id.GetDescription() ?? "" } } );
            }

            #endregion

            #endregion

            // Reached only when no check above returned an error.
            var otpmodify = this.GetOtpModify( id , revision , config );
            otpmodify.Execute();

            return new BinBufferResult( otpmodify.OtpBuffer );
        }

        /// <summary>
        /// Returns false when the base conversion fails or when any exception is thrown while
        /// adding the two options.
        /// </summary>
        internal bool Convert( QuanenoRiffNY8TConfigBlockInfo configBlockInfo ) {
            try {
                if ( !base.Convert( configBlockInfo ) ) return false;
                #region Convert Option
                this.Option.Add(OptionItem.OscillatorClock , configBlockInfo.ExternalOscillatorClock , QuanenoRiffNY8ConfigBlockInfo.OscillatorClockConverter.ConvertSerialize( configBlockInfo.ExternalOscillatorClock ) );
                // The stored SwitchType is cast from 0 when NewFunction is true and from 1 when
                // false. The serialized value runs the other way: 1 for true, 0 for false.
                this.Option.Add(OptionItem.NewFunction , (SwitchType)((!configBlockInfo.NewFunction)?1:0) , configBlockInfo.NewFunction ? 1 : 0);

                #endregion

                return true;
            } catch {
                return false;
            }
        }
    }
#pragma warning restore 1591
}
