/*
 * Lists the program's input states. On the first reference to a state, it forwards references for
 * each of its up and down paths to the path service.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY45.Services.impls
{
	using NY45.Model;
	using Service;

	class InputStateService : IInputStateService
	{
		private readonly QCodeProgramOld prog;
		public InputStateService(QCodeProgramOld prog)
		{
			this.prog = prog;
		}

		public IEnumerable<IQCodeInputState> Items
		{
			get { return this.prog.InputStates.Values; }
		}

		/// <summary>
		/// This set is per instance, so each state's paths are forwarded once per service object. A
		/// new instance from GetService starts empty.
		/// </summary>
		HashSet<IQCodeInputState> referenced = new HashSet<IQCodeInputState>();
		public void AddRefCount(string name, IServiceProvider provider)
		{
			var state = this.prog.InputStates[name];
			// The indexer's result is guarded against null before it is used.
			if (state == null)
				return;
			if (referenced.Contains(state))
				return;
			else
				referenced.Add(state);
			var engine = provider.GetService<IPathService>();
			// Entries marked IsNoPath are skipped. So are path names that are empty or "x" in any
			// case: "X" is skipped, while "p1" is forwarded.
			for (var i = 0; i < state.Paths.Count; i++)
			{
				if (!state.Paths[i].IsNoPath)
				{
					var upPath = state.Paths[i].UpPath;
					if (!string.IsNullOrEmpty(upPath) &&
						!"x".Equals(upPath.ToLower()))
					{
						engine.AddRefCount(upPath, provider);
					}
					var downPath = state.Paths[i].DownPath;
					if (!string.IsNullOrEmpty(downPath) && !"x".Equals(downPath.ToLower()))
					{
						engine.AddRefCount(downPath, provider);
					}
				}
			}
		}

		public bool Contains(string name)
		{
			return this.prog.InputStates.ContainsKey(name);
		}
	}
}
