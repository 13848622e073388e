using Quaneno.Core;
using Quaneno.Core.Utilities.Annotation;
using Quaneno.QCode.Compiler.Misc;

namespace Quaneno.QCode.Compiler
{
    /// <summary>
    /// Mask ROM body suggested for this build.
    /// </summary>
    public interface IRecommendedBodyResult : IExtraResult
    {
        IMaskRom Body { get; }
    }
}
