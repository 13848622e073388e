using Quaneno.Core;

namespace Quaneno.QCode.Compiler
{
    /// <summary>
    /// The body the build recommends for the program.
    /// </summary>
    public class RecommendedBodyExtraResult : IRecommendedBodyResult
    {
        public IMaskRom Body { get; set; }
    }
}
