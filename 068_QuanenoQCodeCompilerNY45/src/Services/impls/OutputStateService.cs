/*
 * Gives name-based access to the program's output states: lookup, existence test, listing of all
 * states and reference counting, all read from the program's table at each call.
 */
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY45.Services.impls
{
    using Quaneno.QCode.Compiler.NY45.Model;
    using Quaneno.QCode.Compiler.NY45.Model.Paths;

    class OutputStateService : IOutputStateService
    {
        private readonly QCodeProgramOld prog;
        public OutputStateService(QCodeProgramOld prog) 
        {
            this.prog = prog;
        }

        #region IOutputStateService Members

        /// <summary>
        /// The cast requires the stored state to implement IReferenceable; Contains lets a caller
        /// test the name before this lookup.
        /// </summary>
        public void AddRefCount(string name)
        {
            ((IReferenceable)prog.OutputStates[name]).AddRefCount();
        }

        public bool Contains(string name)
        {
            return prog.OutputStates.ContainsKey(name);
        }

        public IQCodeOutputState GetOutputState(string name)
        {
            return prog.OutputStates[name];
        }

        public IEnumerable<IQCodeOutputState> Items
        {
            get { return prog.OutputStates.Values; }
        }

        #endregion
    }
}
