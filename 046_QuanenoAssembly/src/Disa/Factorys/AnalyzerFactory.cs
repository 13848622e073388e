using Quaneno.Core;

namespace Quaneno.Assembly.Disa.Factorys
{
    /// <summary>
    /// Gives the analyzer of a chip, which may add pseudo codes to the listing.
    /// </summary>
    internal static class AnalyzerFactory
    {
        /// <summary>
        /// No chip of this disassembler has an analysis of its own, so every chip gets the
        /// analyzer that adds nothing.
        /// </summary>
        public static IAnalyzer Get(MaskRomId icBody)
        {
            return new PlainAnalyzer();
        }

        /// <summary>
        /// Adds no pseudo code: the listing shows the instructions only.
        /// </summary>
        private sealed class PlainAnalyzer : IAnalyzer
        {
            public bool AddInst(IInst inst, byte[] data, int offset, out IPseudoCode pseudo)
            {
                pseudo = null;
                return false;
            }

            public void Init()
            {
            }

            public void Reset()
            {
            }
        }
    }
}
