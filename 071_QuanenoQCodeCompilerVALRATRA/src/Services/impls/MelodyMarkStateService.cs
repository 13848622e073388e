/*
 * Tracks which melody mark states are referenced and passes each one's paths to IPathService. On
 * the first reference to a known state, every entry not flagged IsNoPath has its Name counted.
 * Later references to the same state, and names that do not exist, do nothing.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Services.impls
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Quaneno.QCode.Compiler.VALRATRA.Model;
    using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
    using Quaneno.QCode.Compiler.Service;

    class MelodyMarkStateService : IMelodyMarkStateService
    {
        private readonly QCodeProgram prog;
        /// <summary>
        /// States already processed, so a state's paths are counted at most once per service
        /// instance.
        /// </summary>
        private HashSet<IQCodeMarkState> referenced = new HashSet<IQCodeMarkState>();

        public MelodyMarkStateService(QCodeProgram prog)
        {
            this.prog = prog;
        }

        public IEnumerable<IQCodeMarkState> States
        {
            get { return prog.MelodyMarkStates.Values; }
        }

        public void AddRefCount(string name, IServiceProvider provider)
        {
            IQCodeMarkState state;

            // An unknown name is ignored quietly rather than raising an exception.
            if (prog.MelodyMarkStates.TryGetValue(name, out state) == false)
                return;

            if (referenced.Contains(state))
                return;

            referenced.Add(state);

            // Fetched once before the loop, even when the state has no real paths.
            IPathService pathService = Quaneno.QCode.Compiler.ServiceProviderExtension.GetService<IPathService>(provider);
            for (int i = 0; i < state.Paths.Count; ++i)
            {
                // Only the Name of each entry is counted here, unlike input states, which count
                // separate up and down paths.
                if (state.Paths[i].IsNoPath == false)
                    pathService.AddRefCount(state.Paths[i].Name, provider);
            }
        }
    }
}
