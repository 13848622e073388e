/*
 * Lets every output state in the program gather its own information. Each dictionary value is cast
 * to NY45OutputState, and its collectInformation is called with the program context's service
 * provider.
 */
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.States;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Processors.InfoCollectors
{
    internal class OutputStateInfoCollector : IProgramInfoCollector
    {
        public void CollectInfo(QCodeProgramOld prog)
        {
            foreach (var state in prog.OutputStates)
            {
                ProcessState(prog, state.Value as NY45OutputState);
            }
        }

        public void ProcessState(QCodeProgramOld prog, NY45OutputState state)
        {
            state.collectInformation(prog.Context.ServiceProvider);
        }
    }
}
