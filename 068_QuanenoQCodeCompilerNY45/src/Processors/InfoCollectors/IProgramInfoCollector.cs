/*
 * Gathers information from a QCodeProgramOld in a single CollectInfo call.
 */
using Quaneno.QCode.Compiler.NY45.Model;

namespace Quaneno.QCode.Compiler.NY45.Processors.InfoCollectors
{
    interface IProgramInfoCollector
    {
        void CollectInfo(QCodeProgramOld prog);
    }
}
