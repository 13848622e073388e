using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.IxbeZo.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
	/// <summary>
	/// Looks up the output states declared for the four IO expanders.
	/// </summary>
	class IoExpanderOutputStateService : IIoExpanderOutputStateService
	{
		public IoExpanderOutputStateService(QCodeProgram prog)
		{
			this.prog = prog;
		}

		private QCodeProgram prog;

		/// <summary>
		/// The states of one expander, 0 to 3; any other id has none.
		/// </summary>
		private QCodeElementCollection<IQCodeOutputState> statesOf(int expId)
		{
			switch (expId)
			{
				case 0: return prog.Exp0OutputStates;
				case 1: return prog.Exp1OutputStates;
				case 2: return prog.Exp2OutputStates;
				case 3: return prog.Exp3OutputStates;
				default: return null;
			}
		}

		public IEnumerable<IQCodeOutputState> GetItems(int expId)
		{
			var states = statesOf(expId);
			if (states == null)
				return new IQCodeOutputState[0];
			return states.Select(o => o.Value).ToList();
		}

		public bool Exists(string name)
		{
			return FetchExpanderId(name) >= 0;
		}

		/// <summary>
		/// The expander that declares the state, searched from 0 to 3; -1 when none does. Names
		/// are matched lowercased and trimmed.
		/// </summary>
		public int FetchExpanderId(string name)
		{
			var key = name.ToLower().Trim();
			for (int i = 0; i < 4; i++)
			{
				if (statesOf(i).ContainsKey(key))
					return i;
			}
			return -1;
		}

		public IQCodeOutputState Get(string name)
		{
			var id = FetchExpanderId(name);
			if (id < 0)
				return null;
			return statesOf(id)[name.ToLower().Trim()];
		}
	}
}
