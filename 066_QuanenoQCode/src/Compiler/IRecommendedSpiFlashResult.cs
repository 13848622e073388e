/*
 * Build result that names a recommended SPIFlash as a plain string.
 */
using System;

namespace Quaneno.QCode.Compiler
{
    public interface IRecommendedSpiFlashResult : IExtraResult
    {
        String SPIFlash { get; }
    }
}
