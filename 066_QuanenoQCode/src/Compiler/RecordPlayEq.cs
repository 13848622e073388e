namespace Quaneno.QCode.Compiler
{
    using Quaneno.QCode.Compiler.Util;

    /// <summary>
    /// Equalizer type for record playback
    /// </summary>
    internal enum RecordPlayEq
    {
        /// <summary>
        /// The QcText strings are the source-side names of each equalizer choice.
        /// </summary>
        [QcText("Type0")] TYPE0,
        [QcText("Type1")] TYPE1,
        [QcText("Custom")] CUSTOM,
    }
}
