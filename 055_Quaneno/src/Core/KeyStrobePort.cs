namespace Quaneno.Core
{
    /// <summary>
    /// Represents the key code port of 8-bits mega syntax.
    /// </summary>
    public enum KeyStrobePort
    {
        /// <summary>
        /// Unknown is -1, while Disable is 0, so the default value means disabled.
        /// </summary>
        Unknown = -1,
        /// <summary>
        /// The port members PA to PD are numbered from 1.
        /// </summary>
        Disable = 0,
        PA = 1,
        PB = 2,
        PC = 3,
        PD = 4
    }    
}
