/*
 * Goes through the program's output states one by one and lets each collect its information using
 * the service provider from the program's context.
 */
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.InfoCollector.impls
{
    internal class OutputStateInfoCollector : IProgramInfoCollector
    {
        private readonly IProgramConfig config;

        public OutputStateInfoCollector(IProgramConfig config)
        {
            this.config = config;
        }

        public void CollectInfo(Model.QCodeProgram prog)
        {
            foreach (var sKvp in prog.OutputStates)
            {
                // A state that is not a NY9TOutputState is passed on as null.
                ProcessState(prog, sKvp.Value as Model.States.NY9TOutputState);
            }
        }

        public void ProcessState(Model.QCodeProgram prog, Model.States.NY9TOutputState state)
        {
            var vdxService = prog.Context.ServiceProvider.GetService<IVdxService>();

            // Information is collected by the state itself; this collector only supplies the
            // program's service provider.
            state.collectInformation(prog.Context.ServiceProvider);
        }
    }
}
