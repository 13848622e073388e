namespace Quaneno.QCode.Compiler
{
    using Quaneno.QCode.Compiler.Util;

    /// <summary>
    /// QFID mode
    /// </summary>
    internal enum QfidMode
    {
        /// <summary>
        /// ID only
        /// </summary>
        [QcText("id")] ID = 0,
        /// <summary>
        /// ID and input
        /// </summary>
        [QcText("id+input")] ID_INPUT = 1,
        /// <summary>
        /// Unknown
        /// </summary>
        UNKNOWN = -1,
    }
}
