namespace Quaneno.USBClassLibrary
{
    /// <summary>
    /// The lock of the NX_Programmer: one program at a time uses it, whatever tool it is.
    /// </summary>
    public class NX_ProgrammerLock : NYDevice_Lock
    {
        public NX_ProgrammerLock(string owner_name)
            : base(DeviceType.ICE_Man, owner_name)
        {
        }

        /// <summary>
        /// Takes the lock without waiting; occupied tells the other programs what holds it.
        /// </summary>
        public new NX_ProgrammerLockResult TryLock(OCCUPIED occupied = OCCUPIED.OCCUPIED_BY_DEBUG)
        {
            var result = base.TryLock(occupied);
            return new NX_ProgrammerLockResult
            {
                Success = result.Success,
                OwnerName = result.OwnerName,
                Occupied = result.Occupied,
            };
        }
    }

    public class NX_ProgrammerLockResult : NYDeviceLockResult
    {
        public NX_ProgrammerLockResult()
            : base(DeviceType.ICE_Man, true)
        {
        }
    }
}
