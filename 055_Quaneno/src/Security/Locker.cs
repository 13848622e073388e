namespace Quaneno.Security
{
    /// <summary>
    /// Stand-in for the office unlock service (dongle, key and unlock server), which is not
    /// available here: every check and every manual code is refused, so the lock stays in force.
    /// </summary>
    public class Locker
    {
        /// <summary>
        /// Raised when an office unlocks the tool; the stand-in never raises it.
        /// </summary>
        public event LockerUnlockEventHandler Unlock;

        /// <summary>
        /// Raised for each supported office whose check is refused.
        /// </summary>
        public event LockerUnlockEventHandler UnlockFail;

        /// <summary>
        /// Raised when a code given to ManualUnlock is refused.
        /// </summary>
        public event LockerUnlockEventHandler ManualUnlockFail;

        /// <summary>
        /// The offices whose unlock is asked for.
        /// </summary>
        public OfficeType SupportOffices { get; set; } = OfficeType.Taiwan | OfficeType.Shenzhen | OfficeType.Taiwan_ResearchDevelopment;

        /// <summary>
        /// The code that a manual unlock is compared with by the unlock service.
        /// </summary>
        public string UnlockKey { get; set; }

        public bool IsSupportUnlockKey { get; set; } = true;

        public bool Unlocked { get; private set; }

        /// <summary>
        /// Asks the unlock service for every supported office. No service answers here, so each
        /// office is reported refused.
        /// </summary>
        public void Check()
        {
            Unlocked = false;
            foreach (OfficeType office in System.Enum.GetValues(typeof(OfficeType)))
            {
                if (office != OfficeType.None && (SupportOffices & office) == office)
                {
                    UnlockFail?.Invoke(office);
                }
            }
        }

        /// <summary>
        /// Asks the unlock service to accept a code typed by the user; the stand-in refuses it.
        /// </summary>
        public void ManualUnlock(string code)
        {
            Unlocked = false;
            ManualUnlockFail?.Invoke(SupportOffices);
            UnlockFail?.Invoke(SupportOffices);
        }
    }
}
