
namespace Quaneno.QCode.Compiler.MIVONOR.InfoCollector.impls
{
    /// <summary>
    /// Runs information collection on every output state of the program.
    /// </summary>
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
                // A state that is not a MIVONOROutputState is passed on as null.
                ProcessState(prog, sKvp.Value as Model.States.MIVONOROutputState);
            }
        }

        public void ProcessState(Model.QCodeProgram prog, Model.States.MIVONOROutputState state)
        {
            // The service fetched here is not used further in this method.
            var vdxService = prog.Context.ServiceProvider.GetService<IVdxService>();

            state.collectInformation(prog.Context.ServiceProvider);
        }
    }
}
