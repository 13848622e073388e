/*
 * Recording algorithms, each tied by QcText to a lower-case name such as "sbc-2"; SBC1 is 0 and so
 * the default.
 */
namespace Quaneno.QCode.Compiler
{
    using Quaneno.QCode.Compiler.Util;

    /// <summary>
    /// Recording algorithm
    /// </summary>
    internal enum RecordAlgorithm
    {
        [QcText("sbc-1")] SBC1,
        [QcText("sbc-2")] SBC2,
        [QcText("adpcm")] ADPCM,
        [QcText("pcm")] PCM,
        [QcText("krecord")] KRECORD,
    }
}
