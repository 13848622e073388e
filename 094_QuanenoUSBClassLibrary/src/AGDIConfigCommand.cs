/*
 * Parses raw string settings into one shared download configuration. Each config command converts
 * its value, writes one field of the AGDIDownloadConfig it is handed, and returns that same object
 * so calls can be chained. AGDIResult carries a device command's outcome back to the caller, with
 * an optional message and payload. The condition-breakpoint fields set here are read later when a
 * conditional breakpoint is added, so those commands must run first.
 */
using Quaneno.Core;
using System.Globalization;
using System.Windows;

namespace Quaneno.USBClassLibrary
{
    /// <summary>
    /// Settings built up by the config commands. Any int field that no command sets stays 0, and
    /// ChipId keeps its default until SetBodyCommand runs.
    /// </summary>
    internal class AGDIDownloadConfig
    {
        public OtpId ChipId { get; set; }
        public string FilePath { get; set; }
        public int Address { get; set; }
        public int Data { get; set; }
        public int ConditionBreakPointAddress { get; set; }
        public int ConditionBreakPointLength { get; set; }
        public int ConditionBreakPointCompareData { get; set; }
        public int ConditionBreakPointDataMask { get; set; }
        public int ConditionBreakPointMode { get; set; }
    }

    public class AGDIResult
    {
        /// <summary>
        /// Only code in this assembly can create results. Message and ShowMessage start as null and
        /// false.
        /// </summary>
        internal AGDIResult(bool success) { Success = success; }
        public bool Success { get; internal set; }
        public bool ShowMessage { get; internal set; }
        public string Message { get; internal set; }
        public byte[] Data { get; internal set; }
    }

    internal class SetConditionAddress : IAGDIConfigCommand
    {
        public AGDIDownloadConfig Execute(string value, AGDIDownloadConfig downloadConfig) {
            // Decimal text only: int.Parse throws FormatException for a prefixed value such as
            // "0x10".
            var data = int.Parse(value);
            downloadConfig.ConditionBreakPointAddress = data;
            return downloadConfig;
        }
    }

    internal class SetAddressCommand : IAGDIConfigCommand
    {
        public AGDIDownloadConfig Execute(string value, AGDIDownloadConfig downloadConfig) {
            var address = int.Parse(value);
            downloadConfig.Address = address;
            return downloadConfig;
        }
    }

    internal class SetBodyCommand : IAGDIConfigCommand
    {
        public AGDIDownloadConfig Execute(string value, AGDIDownloadConfig downloadConfig) {
            // An unknown body shows a blocking message box, but the unknown id is still stored, so
            // later commands see U_Unknown rather than an exception.
            var otp = OtpManager.GetBody(value);
            if (otp.Id == OtpId.U_Unknown) {
                MessageBox.Show(MessageFactory.GetMessage(MessageCode.BIN_NOT_MATCH_DEVICE, otp.Id));
            }
            downloadConfig.ChipId = otp.Id;
            return downloadConfig;
        }
    }

    internal class SetConditionCompareData : IAGDIConfigCommand
    {
        public AGDIDownloadConfig Execute(string value, AGDIDownloadConfig downloadConfig) {
            // A lowercase "0x" prefix selects hex parsing, so "0x1F" and "31" both store 31.
            // "0X1F" does not match the prefix and goes to plain int.Parse.
            downloadConfig.ConditionBreakPointCompareData = value.StartsWith("0x") ? int.Parse(value.Substring(2), NumberStyles.HexNumber) : int.Parse(value);
            return downloadConfig;
        }
    }

    internal class SetConditionLength : IAGDIConfigCommand
    {
        public AGDIDownloadConfig Execute(string value, AGDIDownloadConfig downloadConfig) {
            var data = int.Parse(value);
            downloadConfig.ConditionBreakPointLength = data;
            return downloadConfig;
        }
    }

    internal class SetConditionMask : IAGDIConfigCommand
    {
        public AGDIDownloadConfig Execute(string value, AGDIDownloadConfig downloadConfig) {
            var data = int.Parse(value);
            downloadConfig.ConditionBreakPointDataMask = data;
            return downloadConfig;
        }
    }

    internal class SetConditionMode : IAGDIConfigCommand
    {
        public AGDIDownloadConfig Execute(string value, AGDIDownloadConfig downloadConfig) {
            var data = int.Parse(value);
            downloadConfig.ConditionBreakPointMode = data;
            return downloadConfig;
        }
    }

    internal class SetFilePathCommand : IAGDIConfigCommand
    {
        public AGDIDownloadConfig Execute(string value, AGDIDownloadConfig downloadConfig) {
            // Stored as given, with no existence check here.
            downloadConfig.FilePath = value;
            return downloadConfig;
        }
    }

    internal class SetDataCommand : IAGDIConfigCommand
    {
        public AGDIDownloadConfig Execute(string value, AGDIDownloadConfig downloadConfig) {
            var data = int.Parse(value);
            downloadConfig.Data = data;
            return downloadConfig;
        }
    }
}
