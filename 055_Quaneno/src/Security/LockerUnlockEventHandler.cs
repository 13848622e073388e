namespace Quaneno.Security
{
    /// <summary>
    /// Delegate for handling locker unlock events.
    /// </summary>
    /// <param name="office">The office that has been unlocked for use.</param>
    public delegate void LockerUnlockEventHandler(OfficeType office);
}
