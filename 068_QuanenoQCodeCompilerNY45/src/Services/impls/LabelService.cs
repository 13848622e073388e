/*
 * Tells whether a label name is defined in the shared program by checking the keys of its Labels
 * table.
 */
using Quaneno.QCode.Compiler.NY45.Model;

namespace Quaneno.QCode.Compiler.NY45.Services.impls
{
	class LabelService : ILabelService
	{
		readonly QCodeProgramOld prog;

		public LabelService(QCodeProgramOld prog)
		{
			this.prog = prog;
		}

		public bool Contains(string name)
		{
			return prog.Labels.ContainsKey(name);
		}
	}
}
