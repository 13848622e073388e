using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.USBClassLibrary
{
    /// <summary>
    /// A device result that also names the chip it was about. WriterOtp is the chip the writer was
    /// set for, filled in by the caller when it differs from Chip. The text takes the device name
    /// as {0} and the chip name as {1}.
    /// </summary>
    public class OTPDeviceResult : DeviceResult, IOTPDeviceResult
    {
        public OTPDeviceResult(MessageCode errorCode, string deviceName, Otp chip, bool success, params object[] args)
            : base(errorCode, deviceName, success, args)
        {
            this.Chip = chip;
            this.WriterOtp = chip?.Id ?? OtpId.NONE;
            // The base text was made before the chip was known.
            this.ChangeLanguage();
        }

        public OTPDeviceResult(MessageCode errorCode, string deviceName, string message, Otp chip, bool success)
            : base(errorCode, deviceName, message, success)
        {
            this.Chip = chip;
            this.WriterOtp = chip?.Id ?? OtpId.NONE;
        }

        public Otp Chip { get; }

        public OtpId WriterOtp { get; set; }

        protected override object[] MessageArguments(object[] arguments)
        {
            var all = new object[arguments.Length + 2];
            all[0] = this.DeviceName;
            all[1] = this.Chip == null ? string.Empty : EnumEx.GetDescription(this.Chip.Id);
            arguments.CopyTo(all, 2);
            return all;
        }
    }
}
