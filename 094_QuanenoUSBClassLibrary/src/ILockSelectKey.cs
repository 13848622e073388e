/*
 * Locks or unlocks a select key with one flag, reporting IDeviceResult.
 */
namespace Quaneno.USBClassLibrary
{
    public interface ILockSelectKey
    {
        IDeviceResult LockSelectKey(bool isLock);
    }
}
