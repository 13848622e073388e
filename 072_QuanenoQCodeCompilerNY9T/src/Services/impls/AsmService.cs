/*
 * Exposes the program's Asms dictionary by name and increments their reference counts.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Paths;

namespace Quaneno.QCode.Compiler.NY9T.Services.impls
{
	internal class AsmService : IAsmService
	{
		private readonly NY9T.Model.QCodeProgram prog;

		public AsmService(NY9T.Model.QCodeProgram prog)
		{
			this.prog = prog;
		}

		public IEnumerable<NY9TQCodeAsm> Items
		{
			get
			{
				return prog.Asms.Values;
			}
		}

		public void AddRefCount(string name)
		{
			// GetAsm throws for an unknown name, so callers should check Contains first; the null
			// check only skips null values.
			var item = GetAsm(name);
			if(item != null)
			{
				item.RefCount++;
			}
		}

		public bool Contains(string name)
		{
			return prog.Asms.ContainsKey(name);
		}

		public NY9TQCodeAsm GetAsm(string name)
		{
			return prog.Asms[name];
		}
	}
}
