using Quaneno.Core;

namespace Quaneno.QCode.Compiler
{
    /// <summary>
    /// The body the build recommends for the program.
    /// </summary>
    public class RecommendedBodyExtraResult : IRecommendedBodyResult
    {
        public IMaskRom Body { get; set; }

        public string Text
        {
            get { return this.Body == null ? string.Empty : string.Format("Recommended body: {0}", this.Body.Id); }
        }
    }
}
