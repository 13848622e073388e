/*
 * Outcome of a device call: device name, error code, message text and success flag, plus a
 * parameterless ChangeLanguage method.
 */
namespace Quaneno.USBClassLibrary
{
    public interface IDeviceResult
    {
        string DeviceName
        {
            get;
        }

        MessageCode ErrorCode
        {
            get;
        }

        string Messages
        {
            get;
        }

        bool Success
        {
            get;
        }

        void ChangeLanguage();
    }
}
