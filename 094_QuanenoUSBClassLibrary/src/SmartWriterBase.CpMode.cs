// Stand-in: the Smart_Writer's CP mode and buzzer commands; the device protocol of this writer is not in the sources; every command answers that no device is there.
namespace Quaneno.USBClassLibrary
{
    public abstract partial class SmartWriterBase
    {
        /// <summary>
        /// Switches the writer into or out of CP download mode.
        /// </summary>
        public IDeviceResult SetCpMode(bool enable)
        {
            return CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);
        }

        /// <summary>
        /// Turns the writer's buzzer on or off.
        /// </summary>
        public IDeviceResult BuzzerSwitch(bool enable)
        {
            return CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);
        }
    }
}
