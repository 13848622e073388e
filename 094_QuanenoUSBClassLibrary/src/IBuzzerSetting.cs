/*
 * Switches a buzzer on or off, reporting the outcome as IDeviceResult.
 */
namespace Quaneno.USBClassLibrary
{
    public interface IBuzzerSetting
    {
        IDeviceResult BuzzerSwitch(bool enable);
    }
}
