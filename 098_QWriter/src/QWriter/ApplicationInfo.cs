namespace QWriter
{
    /// <summary>
    /// What the main window's unlocks have opened. The unlock codes themselves are checked by the
    /// unlock service behind the window's lockers; none is held here, so no typed code matches one.
    /// </summary>
    internal static class ApplicationInfo
    {
        public static string LockerPassword => null;

        public static string UserLockerPassword => null;

        /// <summary>
        /// Set when the Quaneno office unlock succeeded (Taiwan or Shenzhen office).
        /// </summary>
        public static bool TWSZOffice { get; private set; }

        public static bool QuanenoInternalEngineerMode { get; private set; }

        public static bool UserEngineerMode { get; private set; }

        public static void Unlock()
        {
            TWSZOffice = true;
        }

        public static void QuanenoInternalEngineerUnlock()
        {
            QuanenoInternalEngineerMode = true;
        }

        public static void UserEngineerUnlock()
        {
            UserEngineerMode = true;
        }
    }
}
