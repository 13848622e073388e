namespace Quaneno.Windows
{
    /// <summary>
    /// Locations of the registry.
    /// </summary>
    public enum RegistryLocation
    {
        /// <summary>
        /// The local computer.
        /// </summary>
        LocalMachine,
        /// <summary>
        /// The current user.
        /// </summary>
        CurrentUser,
        /// <summary>
        /// All users.
        /// </summary>
        Users,
        /// <summary>
        /// The root of class.
        /// </summary>
        ClassRoot,
        /// <summary>
        /// The 32-bit view of the local computer.
        /// </summary>
        MachineX86,
        // Other names the callers use for the same locations.
        HKCU = CurrentUser,
        User = CurrentUser,
        HKEY_LOCAL_MACHINE = LocalMachine,
        LOCAL_MACHINE = LocalMachine,
        Local = LocalMachine,
        ClassesRoot = ClassRoot
    }
}
