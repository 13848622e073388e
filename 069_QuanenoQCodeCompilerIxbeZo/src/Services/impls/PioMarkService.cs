using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.IxbeZo.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
	/// <summary>
	/// Looks up the PWM IO mark states declared in the program; names are matched lowercased and
	/// trimmed.
	/// </summary>
	class PioMarkService : IPioMarkService
	{
		public PioMarkService(QCodeProgram prog)
		{
			this.prog = prog;
		}

		private QCodeProgram prog;

		public bool Any()
		{
			return prog.PioMarkStates.Any();
		}

		public bool Exists(string name)
		{
			return prog.PioMarkStates.ContainsKey(name.ToLower().Trim());
		}

		public IEnumerable<IQCodeMarkState> Items
		{
			get { return prog.PioMarkStates.Select(o => o.Value).ToList(); }
		}

		public bool TryGet(string name, out IQCodeMarkState state)
		{
			return prog.PioMarkStates.TryGetValue(name.ToLower().Trim(), out state);
		}
	}
}
