namespace Quaneno.QCode.Compiler
{
    using Quaneno.QCode.Compiler.Util;

    /// <summary>
    /// Output control value enumeration
    /// </summary>
    internal enum QCodeOutputStateValueType
    {
        /// <summary>
        /// Unchanged
        /// </summary>
        [QcText("X")] NO_CHANGE,
        /// <summary>
        /// Output 0
        /// </summary>
        [QcText("0")] LOW,
        /// <summary>
        /// Output 1
        /// </summary>
        [QcText("1")] HIGH,
        /// <summary>
        /// FD output
        /// </summary>
        [QcText("FD")] FD,
        /// <summary>
        /// QIO signal output
        /// </summary>
        [QcText("Q")] QIO,
        /// <summary>
        /// DAC signal output
        /// </summary>
        [QcText("An")] VDX,
        /// <summary>
        /// PIO signal output
        /// </summary>
        [QcText("P")] PIO,
        /// <summary>
        /// PCM output
        /// </summary>
        [QcText("A")] AIO,
    }
}
