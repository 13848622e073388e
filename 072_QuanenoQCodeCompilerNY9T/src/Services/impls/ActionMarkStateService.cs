/*
 * Gives name-based access to the program's action mark states and passes reference counts on to
 * the paths each state uses. AddRefCount counts a state at most once per service instance, because
 * the referenced set remembers states already handled; further calls for the same name do not
 * raise the path counts again.
 */
using System.Collections.Generic;
using System.Linq;

using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Paths;
using System;

namespace Quaneno.QCode.Compiler.NY9T.Services.impls
{
	using Model;

	internal class ActionMarkStateService : IActionMarkStateService
	{
		private NY9T.Model.QCodeProgram prog;
		/// <summary>
		/// Mark states this instance has already counted.
		/// </summary>
		private HashSet<IQCodeMarkState> referenced = new HashSet<IQCodeMarkState>();

		public ActionMarkStateService(NY9T.Model.QCodeProgram prog)
		{
			this.prog = prog;
		}

		public void AddRefCount(IServiceProvider provider, string name)
		{
			// Get uses the dictionary indexer, so an unknown name throws; the null check only
			// catches a stored state that is not a QCodeMarkState.
			var mark_state = Get(name) as QCodeMarkState;
			if(mark_state == null) return;

			// Without this guard, every reference to the same state would increase its paths'
			// counts again.
			if(referenced.Contains(mark_state))
				return;

			referenced.Add(mark_state);

			// 为 mark state 的每个非空路径添加引用计数
			var path_svc = provider.GetService<IPathService>();

			for(int i=0; i<mark_state.Paths.Count; ++i)
			{
				// Entries marked IsNoPath name no path and get no count.
				if(!mark_state.Paths[i].IsNoPath)
				{
					string path_name = mark_state.Paths[i].Name;
					path_svc.AddRefCount(path_name, provider);
				}
			}
		}

		/// \brief true if QCodeProgram contains this mark state
		public bool Exists(string name)
		{
			return prog.ActionMarkStates.ContainsKey(name);
		}

		public IQCodeMarkState Get(string name)
		{
			// Throws KeyNotFoundException for an unknown name; call Exists first when the name may
			// be absent.
			return prog.ActionMarkStates[name];
		}

		public IEnumerable<IQCodeMarkState> States
		{
			get
			{
				return (from kvp in prog.ActionMarkStates select kvp.Value).AsEnumerable();
			}
		}
	}
}
