/*
 * Lists the IR receive paths held in the shared program by yielding the Value of each entry in
 * prog.IrReceivePaths; the query is lazy, so it shows the program's contents at the time it is
 * enumerated.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Paths;

namespace Quaneno.QCode.Compiler.NY45.Services.impls
{
	class IrReceivePathService : IIrReceivePathService
	{
		QCodeProgramOld prog;

		public IrReceivePathService(QCodeProgramOld prog)
		{
			this.prog = prog;
		}

		#region IIrReceivePathService implementation

		public IEnumerable<QCodeIrReceivePath> Paths
		{
			get
			{
				return prog.IrReceivePaths.Select(o => o.Value);
			}
		}

		#endregion
	}
}
