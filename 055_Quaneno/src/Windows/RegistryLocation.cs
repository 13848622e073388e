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
        ClassRoot
    }
}
