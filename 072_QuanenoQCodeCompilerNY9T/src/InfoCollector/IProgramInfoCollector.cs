/*
 * Reads information out of a whole QCodeProgram and returns nothing.
 */
using Quaneno.QCode.Compiler.NY9T.Model;

namespace Quaneno.QCode.Compiler.NY9T.InfoCollector
{
    interface IProgramInfoCollector
    {
        void CollectInfo(QCodeProgram prog);
    }
}
