using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.IxbeZo.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
	/// <summary>
	/// Looks up the wave mark states declared in the program; names are matched lowercased and
	/// trimmed.
	/// </summary>
	class WavMarkService : IWavMarkService
	{
		public WavMarkService(QCodeProgram prog)
		{
			this.prog = prog;
		}

		private QCodeProgram prog;

		public bool Contains(string name)
		{
			return prog.WaveMarkStates.ContainsKey(name.ToLower().Trim());
		}

		/// <summary>
		/// Null for an unknown name.
		/// </summary>
		public IQCodeMarkState GetWavMark(string name)
		{
			IQCodeMarkState state;
			prog.WaveMarkStates.TryGetValue(name.ToLower().Trim(), out state);
			return state;
		}

		public IEnumerable<IQCodeMarkState> Items
		{
			get { return prog.WaveMarkStates.Select(o => o.Value).ToList(); }
		}
	}
}
