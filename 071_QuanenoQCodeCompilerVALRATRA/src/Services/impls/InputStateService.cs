/*
 * Tracks which input states are referenced and passes those references on to the paths the states
 * use. AddRefCount records a state in a per-instance set. The first time a state is seen, it walks
 * every path entry and sends the up and down path names to IPathService.AddRefCount. Later calls
 * for the same state do nothing, so each state raises its paths' counts at most once per service
 * instance.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Services.impls
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Quaneno.QCode.Compiler.VALRATRA.Model;
    using Quaneno.QCode.Compiler.Service;

    class InputStateService : IInputStateService
    {
        private readonly QCodeProgram prog;
        /// <summary>
        /// States already processed, keyed by the state object, so the same state reached under two
        /// names still counts once.
        /// </summary>
        private HashSet<IQCodeInputState> referenced = new HashSet<IQCodeInputState>();

        public InputStateService(QCodeProgram prog)
        {
            this.prog = prog;
        }

        public void AddRefCount(string name, IServiceProvider provider)
        {
            IQCodeInputState state = prog.InputStates[name];

            // A null state returns before it is recorded.
            if (state == null)
                return;

            // Stopping here on a repeat stops the same paths from being counted twice.
            if (referenced.Contains(state))
                return;

            referenced.Add(state);

            for (int i = 0; i < state.Paths.Count; ++i)
            {
                // Entries flagged IsNoPath are skipped completely, so neither their up path nor
                // their down path is counted.
                if (state.Paths[i].IsNoPath == false)
                {
                    IPathService pathService = Quaneno.QCode.Compiler.ServiceProviderExtension.GetService<IPathService>(provider);

                    string path = state.Paths[i].UpPath;
                    // An empty or null name is skipped, and so is "x" in either case, so "X" is
                    // skipped too.
                    if (!string.IsNullOrEmpty(path) && !("x".Equals(path.ToLower())))
                    {
                        pathService.AddRefCount(path, provider);
                    }

                    path = state.Paths[i].DownPath;
                    if (!string.IsNullOrEmpty(path) && !("x".Equals(path.ToLower())))
                    {
                        pathService.AddRefCount(path, provider);
                    }
                }
            }
        }

        public bool Contains(string name)
        {
            return prog.InputStates.ContainsKey(name);
        }

        /// <summary>
        /// A lazy projection of the dictionary values, so each enumeration reflects the current
        /// contents.
        /// </summary>
        public IEnumerable<IQCodeInputState> States
        {
            get { return prog.InputStates.Select(o => o.Value); }
        }
    }
}
