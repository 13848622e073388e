/*
 * Storage places. UNKNOWN has no text and is 0, so it is the default, while SPI0 through UDR each
 * carry their text.
 */
namespace Quaneno.QCode.Compiler
{
    using Quaneno.QCode.Compiler.Util;

    /// <summary>
    /// Storage location
    /// </summary>
    internal enum Storage
    {
        UNKNOWN,
        [QcText("SPI0")] SPI0,
        [QcText("SPI1")] SPI1,
        [QcText("EF")] EF,
        [QcText("ROM")] ROM,
        [QcText("UDR")] UDR,
    }
}
