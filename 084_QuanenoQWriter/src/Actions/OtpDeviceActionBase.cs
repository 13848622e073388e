/*
 * Base for the SPI actions. The constructor casts the device to IOTPDevice once, and each action
 * body first confirms that cast gave a present device before executing on it. Two helpers are also
 * shared: one classifies certain failed results, and one chooses CP mode from the device ID.
 */
using Quaneno.Bin.Core;
using Quaneno.USBClassLibrary;
using Quaneno.USBClassLibrary.Core;

namespace Quaneno.QWriter.Actions
{
    public abstract class OtpDeviceActionBase : DeviceExecuteBase
    {
        internal OtpDeviceActionBase(IDevice device) : base(device)
        {
            // Stays null when the device is not an IOTPDevice, and CheckOtpDeviceExist then
            // reports it as absent.
            this.OtpDevice = this.Device as IOTPDevice;
        }

        internal IOTPDevice OtpDevice { get; }

        protected bool CheckOtpDeviceExist()
        {
            return this.OtpDevice != null && this.OtpDevice.DeviceExist;
        }

        /// <summary>
        /// Returns true only for a failed OTPDeviceResult whose code is one of the four listed, on
        /// an OTP_WRITER_VERC, when ChipInformationService accepts the result's chip. OtpDevice is
        /// dereferenced here, so call this only after the device check passes.
        /// </summary>
        protected bool CheckOtpConfigCard(IDeviceResult deviceResult)
        {
            var result = false;

            if (deviceResult.Success == false)
            {
                if (deviceResult.ErrorCode == MessageCode.DataBrushCardNotFoundEvCard ||
                    deviceResult.ErrorCode == MessageCode.DataBrushCardNotFoundCardAConfig ||
                    deviceResult.ErrorCode == MessageCode.DataBrushCardNotSameIc ||
                    deviceResult.ErrorCode == MessageCode.DataBrushCardConfigFlowError)
                {
                    var otpDeviceResult = deviceResult as OTPDeviceResult;
                    if (otpDeviceResult != null && OtpDevice.Type == USBClassLibrary.DeviceType.OTP_WRITER_VERC && ChipInformationService.CheckOtpConfigCard(otpDeviceResult.Chip))
                    {
                        result = true;
                    }
                }
            }

            return result;
        }


        /// <summary>
        /// 判断下载时是否为CP模式
        /// Sz烧录器中需要Otp处于什么状态时才是CP模式
        /// </summary>
        /// <returns></returns>
        protected bool SZDeviceCPMode()
        {
            var castInfo = this.OtpDevice as IDeviceInfo;
            if (castInfo == null)
            {
                return true;
            }

            // The result is false only for IDs 65 through 96 inclusive. For example, 70 gives
            // false, while 64 or 97 gives true.
            var code = castInfo.GetDeviceID();
            return (code < 65 || code > 96);
        }
    }
}
