/*
 * Device commands that each run one emulator operation and wrap its outcome in an AGDIResult, so
 * the caller gets a message instead of a device failure. All share one signature, and each ignores
 * the config, value, data or length it does not need. The breakpoint commands take their command
 * byte from data[0]. The conditional one also reads fields that the config commands stored earlier
 * in AGDIDownloadConfig. ShowMessage is set for disconnect, hex download, failed chip lookup and
 * failed device init, telling the caller to show the text.
 */
using Quaneno.Core;
using System;
using System.IO;

namespace Quaneno.USBClassLibrary
{
    internal class AddBreakpointCommand : IAGDIDeiveCommand
    {
        public AGDIResult Execute(IEmulator_Keil device, AGDIDownloadConfig config, string value, byte[] data, int length) {
            // A null or empty data array leaves no command byte to send, so the command fails
            // before touching the device.
            if (data == null || data.Length == 0) {
                var error = new AGDIResult(false) { Message = MessageFactory.GetMessage(MessageCode.ADD_BREAKPOINT_FAIL) };
                return error;
            }
            try {
                // value holds the breakpoint address in decimal. A parse error or any exception
                // from the device call ends in the same failure message.
                var address = int.Parse(value);
                byte command = data[0];
                var result = device.AddBreakPoint(address, command);
                return new AGDIResult(result.Success) { Message = result.Messages };
            }
            catch (Exception) {
                var error = new AGDIResult(false) { Message = MessageFactory.GetMessage(MessageCode.ADD_BREAKPOINT_FAIL) };
                return error;
            }
        }
    }

    internal class AddConditionBreakpointCommand : IAGDIDeiveCommand
    {
        public AGDIResult Execute(IEmulator_Keil device, AGDIDownloadConfig config, string value, byte[] data, int length)
        {
            if (data == null || data.Length == 0) {
                var error = new AGDIResult(false) { Message = MessageFactory.GetMessage(MessageCode.ADD_BREAKPOINT_FAIL) };
                return error;
            }
            try {
                var address = config.ConditionBreakPointAddress;
                // In the default unchecked context the byte casts keep only the low 8 bits, so a
                // stored length of 300 is sent as 44. The address stays a full int.
                var addressLength = (byte)config.ConditionBreakPointLength;
                var compareData = (byte)config.ConditionBreakPointCompareData;
                var breakPointMode = (byte)config.ConditionBreakPointMode;
                byte command = data[0];
                var mask = (byte)config.ConditionBreakPointDataMask;
                var result = device.AddConditionBreakPoint(
                   address,
                   addressLength,
                   compareData,
                   breakPointMode,
                   command,
                   mask);
                return new AGDIResult(result.Success) { Message = result.Messages };
            }
            catch (Exception) {
                var error = new AGDIResult(false) { Message = MessageFactory.GetMessage(MessageCode.ADD_BREAKPOINT_FAIL) };
                return error;
            }
        }
    }

    internal class DisconnectCommand : IAGDIDeiveCommand
    {
        public AGDIResult Execute(IEmulator_Keil device, AGDIDownloadConfig config, string value, byte[] data, int length) {
            var result = device.Disconnect();
            return new AGDIResult(result.Success) { Message = result.Messages, ShowMessage = true };
        }
    }

    internal class DownloadHexCommand : IAGDIDeiveCommand
    {
        public AGDIResult Execute(IEmulator_Keil device, AGDIDownloadConfig config, string value, byte[] data, int length) { 
            // The chip must answer first, because the chip it reports is passed to Download
            // together with the file bytes.
            var device_result = device.GetChip(out Otp chipId);
            if (!device_result.Success) {
                var error = new AGDIResult(false) { Message = MessageFactory.GetMessage(MessageCode.COB_NOT_FOUND_QLink), ShowMessage = true };
                return error;
            }
            // Here value is the file path; config.FilePath is not read.
            if (!File.Exists(value)) {
                return new AGDIResult(false) { Message = "fpga file is not exist.", ShowMessage = true };
            }
            var fileBytes = File.ReadAllBytes(value);
            device_result = device.Download(chipId, fileBytes);
            return new AGDIResult(device_result.Success) { Message = device_result.Messages, ShowMessage = true };
        }
    }

    internal class EnterICEModeCommand : IAGDIDeiveCommand
    {
        public AGDIResult Execute(IEmulator_Keil device, AGDIDownloadConfig config, string value, byte[] data, int length)
        {
            var result = device.SetICEMode();
            if (!result) {
                return new AGDIResult(false) { Message = "Set ICE Mode fail." };
            }
            return new AGDIResult(result);
        }
    }

    internal class FreeRunCommand : IAGDIDeiveCommand
    {
        public AGDIResult Execute(IEmulator_Keil device, AGDIDownloadConfig config, string value, byte[] data, int length) {
            // Message is set on both outcomes; Success tells whether it applies.
            return new AGDIResult(device.FreeRun().Success) { Message = "Free Run Fail." };
        }
    }

    internal class GetChipCommand : IAGDIDeiveCommand
    {
        public AGDIResult Execute(IEmulator_Keil device, AGDIDownloadConfig config, string value, byte[] data, int length) {
            // The chip id returned by the device is discarded; only success and the device's
            // messages are reported.
            var result = device.GetChip(out Otp chipId);
            if (!result.Success) {
                var error = new AGDIResult(false) { Message = MessageFactory.GetMessage(MessageCode.COB_NOT_FOUND_QLink), ShowMessage = true };
                return error;
            }
            return new AGDIResult(result.Success) { Message = result.Messages };
        }
    }

    internal class InitDeviceCommand : IAGDIDeiveCommand
    {
        public AGDIResult Execute(IEmulator_Keil device, AGDIDownloadConfig config, string value, byte[] data, int length) {
            // QLink OCD hardware gets the body flag and a firmware update before ICE mode is
            // entered. Other devices go straight to SetICEMode.
            if (device is QLinkOCDDevice qLinkOCD) {
                qLinkOCD.IsNY8F9Body = true;
                qLinkOCD.UpdateFirmware(true);
            }
            var result = device.SetICEMode();
            if (!result) {
                var error = new AGDIResult(false) { Message = "Set ICE Mode fail.", ShowMessage = true };
                return error;
            }
            return new AGDIResult(result);
        }
    }
}
