/*
 * Stores the program passed to its constructor; analyze takes no arguments and returns nothing.
 */
using Quaneno.QCode.Compiler.NY9T.Model;

namespace Quaneno.QCode.Compiler.NY9T.CodeGen
{
    class ToneAnalyzer
    {
        QCodeProgram prog;
        public ToneAnalyzer(QCodeProgram prog)
        {
            this.prog = prog;
        }

        public void analyze()
        {
        }
    }
}
