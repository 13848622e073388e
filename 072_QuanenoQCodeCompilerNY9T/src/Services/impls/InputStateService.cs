/*
 * Resolves input states of the program by name and marks them as referenced. Marking a state also
 * passes a reference count, through IPathService, to every named up and down path of its non-empty
 * path entries. Each state is handled once per service instance, so later calls for the same state
 * add nothing.
 */
namespace Quaneno.QCode.Compiler.NY9T.Services.impls
{
    using System;
    using System.Collections.Generic;
    using Quaneno.QCode.Compiler.Model;
    using Quaneno.QCode.Compiler.NY9T.Model;

    internal class InputStateService : IInputStateService
    {
        #region Fields

        private readonly QCodeProgram prog;

        /// <summary>
        /// Holds the states whose paths have already been counted. It is shared by all calls on
        /// this instance.
        /// </summary>
        private HashSet<IQCodeInputState> referenced = new HashSet<IQCodeInputState>();

        #endregion Fields

        #region Constructors

        public InputStateService(QCodeProgram prog)
        {
            this.prog = prog;
        }

        #endregion Constructors

        #region Methods

        public void AddRefCount(string name, IServiceProvider provider)
        {
            // If the lookup yields null, the call does nothing.
            QCodeInputState state = prog.InputStates[name];
            if (state == null)
            {
                return;
            }
            if (referenced.Contains(state))
            {
                return;
            }
            // The state is recorded before its paths are walked, so a repeated call made while the
            // paths are being counted stops at the check above.
            referenced.Add(state);
            for (int i = 0; i < state.Paths.Count; i++)
            {
                if (!state.Paths[i].IsNoPath)
                {
                    IPathService pathService = provider.GetService<IPathService>();
                    var path = state.Paths[i].UpPath;
                    // An empty path, or "x" in either case, names no target and is skipped. For
                    // example, "X" gives "x" after ToLower.
                    if (!string.IsNullOrEmpty(path) && !"x".Equals(path.ToLower()))
                    {
                        pathService.AddRefCount(path, provider);
                    }
                    path = state.Paths[i].DownPath;
                    if (!string.IsNullOrEmpty(path) && !"x".Equals(path.ToLower()))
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
        /// Yields 0 when the lookup gives null, rather than failing.
        /// </summary>
        public int GetStateId(string name)
        {
            QCodeInputState state = prog.InputStates[name];
            if (state == null)
                return 0;
            return state.Id;
        }

        #endregion Methods
    }
}
