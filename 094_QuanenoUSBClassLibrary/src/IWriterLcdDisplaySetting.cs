/*
 * Switches a display on or off, reporting the outcome as IDeviceResult.
 */
namespace Quaneno.USBClassLibrary
{
    public interface IWriterLcdDisplaySetting
    {
        IDeviceResult DisplaySwtich(bool enable);
    }
}
