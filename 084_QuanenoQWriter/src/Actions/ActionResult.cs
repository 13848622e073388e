/*
 * Carries the outcome of one writer action back to the caller. A result is built either from a
 * plain message, which is always a failure, or from a device result, whose error code
 * ConvetMessage turns into display text while the device's own text is kept in DeviceMessage. A
 * canceled operation sets Cancel. The settable flags and counters are filled in after construction
 * by the action that creates the result; for example, OtpBlankCheckAction sets
 * ShowCheckOtpConfigCard.
 */
using Quaneno.QWriter.Core;
using Quaneno.QWriter.Core.Factory;
using Quaneno.USBClassLibrary;
using Quaneno.Util;

namespace Quaneno.QWriter.Actions
{
    public class ActionResult
    {
        public CpWritingTimesInfo CpWritingTimesInfo { get; set; } = new CpWritingTimesInfo();

        /// <summary>
        /// Used for failures found before or outside the device call, such as a missing writer or a
        /// caught exception; DeviceResult and DeviceMessage stay null here.
        /// </summary>
        internal ActionResult(string message)
        {
            this.Success = false;
            this.Message = message;
        }

        /// <summary>
        /// Message and DeviceMessage can differ: Message is the converted text, which is empty for
        /// the step-failure codes, while DeviceMessage is always the device's raw text.
        /// </summary>
        internal ActionResult(IDeviceResult result)
        {
            this.DeviceResult = result;
            this.Success = result.Success;
            this.Message = ActionResult.ConvetMessage(result);
            this.DeviceMessage = result.Messages;
            if (result.ErrorCode == MessageCode.OperationCanceled)
                this.Cancel = true;
        }

        public bool Cancel { get; }
        public bool Success { get; }
        public string Message { get; }
        public string DeviceMessage { get; } //message from device.
        public bool OtpDeviceDownloadOk { get; set; }

        public bool IsFreeSample { get; set; }

        public int RemainProgramTimes { get; set; }

        public bool ShowCheckOtpConfigCard { get; set; }
        public bool ShowWriteAction { get; set; }

        public IDeviceResult DeviceResult { get; }

        /// <summary>
        /// Turns an error code into display text. For ChipNotMatch and BinNotMatch, an
        /// OTPDeviceResult yields a formatted message naming the chip, and for ChipNotMatch also
        /// the writer's OTP type; any other result type falls back to its own Messages. Unlisted
        /// codes pass the device text through unchanged.
        /// </summary>
        public static string ConvetMessage(IDeviceResult result)
        {
            switch (result.ErrorCode)
            {
                case MessageCode.OperationCanceled:
                    return MessageTable.SESSION_CANCEL;
                case MessageCode.ChipNotMatch:
                    OTPDeviceResult otpResult = result as OTPDeviceResult;
                    if (otpResult == null)
                        return result.Messages;
                    else
                        return Helper.ChangeDisplayBodyName(string.Format(MessageTable.OTP_CONFIG_CHIP_NOT_MATCH, otpResult.WriterOtp.GetDescription(), otpResult.Chip.Id.GetDescription()));

                case MessageCode.BinNotMatch:
                    OTPDeviceResult otpResultA = result as OTPDeviceResult;
                    if (otpResultA == null)
                        return result.Messages;
                    else
                        return Helper.ChangeDisplayBodyName(string.Format(MessageTable.BIN_NOT_MATCH_CHIP, otpResultA.Chip.Id.GetDescription()));

                case MessageCode.EXCEED: return MessageTable.ROM_EXCEED;

                // Each of these step-level failure codes yields an empty message rather than the
                // device text.
                case MessageCode.AtBinBlankCheckFailed:
                case MessageCode.AtEepromDownloadFailed:
                case MessageCode.AtChipEraseFailed:
                case MessageCode.AtOtpBinDownloadFailed:
                case MessageCode.ProgramIdFailed:
                case MessageCode.EepromDownloadFailed:
                case MessageCode.AtEepromVerifyFailed:
                case MessageCode.AtOtpBinVerifyFailed:
                case MessageCode.ProgramIdVerifyFailed:
                case MessageCode.EepromVerifyFailed:
                    return string.Empty;

                // Fail gives empty text for an OTPDeviceResult but the generic fail message for
                // any other result type.
                case MessageCode.Fail :
                    OTPDeviceResult otpDeviceResult = result as OTPDeviceResult;
                    if (otpDeviceResult == null)
                        return MessageTable.FAIL;
                    else
                        return string.Empty;

                case MessageCode.NO_BIN_FILE: return MessageTable.NO_BIN_FILE;
                default: return result.Messages;
            }
        }
    }
}
