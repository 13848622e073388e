/*
 * Gives name lookup and enumeration over the program's assembly blocks. Both enumerators project
 * the same dictionary's values.
 */
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.Services.impls
{
	using Model;
	using Compiler.Model;
	using Service;

	class AsmService : IAsmService, IEnumerable<QCodeAsm>
	{
		readonly NY45.Model.QCodeProgramOld prog;
		public AsmService(NY45.Model.QCodeProgramOld prog)
		{
			this.prog = prog;
		}

		public bool Contains(string name)
		{
			return this.prog.Asms.ContainsKey(name);
		}

		public QCodeAsm GetAsm(string name)
		{
			// There is no fallback for unknown names, so call Contains first.
			return this.prog.Asms[name];
		}

		#region IEnumerable<QCodeAsm> ¦̃¦̃¦̃

		public IEnumerator<QCodeAsm> GetEnumerator()
		{
			// The enumeration is lazy and follows the dictionary's order.
			return (from o in this.prog.Asms
					select o.Value).GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return (from o in this.prog.Asms
					select o.Value).GetEnumerator();
		}

		#endregion
	}
}
