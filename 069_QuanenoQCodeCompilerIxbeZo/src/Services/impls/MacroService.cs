using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
	/// <summary>
	/// Looks up macros declared in the program.
	/// </summary>
	class MacroService : IMacroService
	{
		public MacroService(QCodeProgram prog)
		{
			this.prog = prog;
		}

		private QCodeProgram prog;

		public IEnumerable<QCodeMacro> Macros
		{
			get
			{
				return prog.Macros.Select(o => o.Value);
			}
		}

		public bool Exists(string name)
		{
			// Names are matched lowercased and trimmed; a null name throws.
			return prog.Macros.ContainsKey(name.ToLower().Trim());
		}

		public QCodeMacro Get(string name)
		{
			if (Exists(name))
				return prog.Macros[name.ToLower().Trim()];
			return null;
		}
	}
}
