/*
 * WaveID modes. Disable is 0 and has no QcText, unlike RX, TX and RX_TX ("RX+TX").
 */
namespace Quaneno.QCode.Compiler
{
    using Quaneno.QCode.Compiler.Util;

    /// <summary>
    /// WaveID mode
    /// </summary>
    internal enum WaveIdMode
    {
        Disable,
        [QcText("RX")] RX,
        [QcText("TX")] TX,
        [QcText("RX+TX")] RX_TX,
    }
}
