/*
 * Resolves output states of the program by name and counts references to them. The count is kept
 * on the state objects themselves, not in this service.
 */
namespace Quaneno.QCode.Compiler.NY9T.Services.impls
{
    using Quaneno.QCode.Compiler.Model;
    using Quaneno.QCode.Compiler.NY9T.Model;

    internal class OutputStateService : IOutputStateService
    {
        #region Fields

        private readonly QCodeProgram prog;

        #endregion Fields

        #region Constructors

        public OutputStateService(QCodeProgram prog)
        {
            this.prog = prog;
        }

        #endregion Constructors

        #region Methods

        public void AddRefCount(string name)
        {
            // GetOutputState is used for the lookup, so AddRefCount and direct lookups agree on
            // what a name resolves to.
            IQCodeOutputState state = GetOutputState(name);
            if (state != null)
            {
                ((IReferenceable)state).AddRefCount();
            }
        }

        public bool Contains(string name)
        {
            return prog.OutputStates.ContainsKey(name);
        }

        public IQCodeOutputState GetOutputState(string name)
        {
            // The dictionary indexer is used directly, with no presence check.
            return prog.OutputStates[name];
        }

        #endregion Methods
    }
}
