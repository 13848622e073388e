/*
 * Build result that carries a recommended mask ROM body as an IMaskRom.
 */
using Quaneno.Core;

namespace Quaneno.QCode.Compiler
{
    public interface IRecommendedBodyResult : IExtraResult
    {
        IMaskRom Body { get; }
    }
}
