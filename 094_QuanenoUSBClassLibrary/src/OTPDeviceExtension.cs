namespace Quaneno.USBClassLibrary
{
    public static class OTPDeviceExtension
    {
        /// <summary>
        /// Runs the actions on a bin file for the chip the writer finds.
        /// </summary>
        public static IDeviceResult Execute(this IOTPDevice device, ActionType action, string path)
        {
            return device.Execute(action, Quaneno.Core.OtpId.Auto, path);
        }
    }
}
