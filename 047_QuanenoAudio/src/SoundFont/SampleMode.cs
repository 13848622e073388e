namespace Quaneno.Audio.SoundFont
{
    /// <summary>
    /// Sample modes
    /// </summary>
    internal enum SampleMode : int
    {
        /// <summary>
        /// No loop
        /// </summary>
        NoLoop = 0,

        /// <summary>
        /// Loop continuously until the end
        /// </summary>
        LoopContinuously = 1,

        /// <summary>
        /// Reserved
        /// </summary>
        ReservedNoLoop = 2,

        /// <summary>
        /// Loop and continue on key release
        /// </summary>
        LoopAndContinue = 3,
    }
}
