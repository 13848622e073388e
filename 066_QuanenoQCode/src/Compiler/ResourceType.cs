namespace Quaneno.QCode.Compiler
{
    /// <summary>
    /// Resource type
    /// </summary>
    internal enum ResourceType
    {
        /// <summary>
        /// Resource kinds; each ALL_ value stands for every resource of the matching single kind.
        /// </summary>
        UNKNOWN,
        VOICE,
        ACTION_VDX,
        ACTION_VIX,
        ACTION_IO,
        MELODY_IDB,
        MELODY,
        PIO,
        LEDSTR,
        VR,
        ALL_VOICE,
        ALL_ACTION,
        ALL_MELODY,
        ALL_PIO,
        ALL_LEDSTR,
    }
}
