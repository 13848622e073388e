using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY45.Model
{
    /// <summary>
    /// Holds the program it was built for; no analysis member uses it in this class.
    /// </summary>
    class ToneAnalyzer
    {
        private readonly QCodeProgramOld prog;

        public ToneAnalyzer(QCodeProgramOld prog)
        {
            this.prog = prog;
        }
    }
}
