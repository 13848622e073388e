/*
 * Looks up output states by name and increases their reference counts.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Services.impls
{
    using System.Collections.Generic;
    using System.Linq;
    using Quaneno.QCode.Compiler.VALRATRA.Model;
    using Quaneno.QCode.Compiler.Service;

    class OutputStateService : IOutputStateService
    {
        private readonly QCodeProgram prog;

        public OutputStateService(QCodeProgram prog)
        {
            this.prog = prog;
        }

        /// <summary>
        /// Goes through GetOutputState, so an unknown name behaves as the OutputStates indexer
        /// does. The null check covers only an indexer that returns null. The cast to
        /// IReferenceable throws InvalidCastException if a state does not implement it.
        /// </summary>
        public void AddRefCount(string name)
        {
            IQCodeOutputState state = GetOutputState(name);

            if (state != null)
                ((IReferenceable)state).AddRefCount();
        }

        public bool Contains(string name)
        {
            return prog.OutputStates.ContainsKey(name);
        }

        public IQCodeOutputState GetOutputState(string name)
        {
            // Unguarded indexer access; use Contains first when the name may be missing.
            return prog.OutputStates[name];
        }

        public IEnumerable<IQCodeOutputState> States
        {
            // A lazy projection that reflects the current dictionary each time it is enumerated.
            get { return prog.OutputStates.Select(o => o.Value); }
        }
    }
}
