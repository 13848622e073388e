namespace Quaneno.QCode.Compiler
{
    using Quaneno.QCode.Compiler.Util;

    /// <summary>
    /// Environment setting controller mode
    /// </summary>
    internal enum XipLevel
    {
        /// <summary>
        /// Disable
        /// </summary>
        [QcText("disable")] DISABLE,
        /// <summary>
        /// Speed optimization
        /// </summary>
        [QcText("Speed_Optimize")]
        [QcText("Enable")] SPEED,
        /// <summary>
        /// Size optimization
        /// </summary>
        [QcText("Size_Optimize")] SIZE,
    }
}
