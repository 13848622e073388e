using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
	/// <summary>
	/// Looks up infrared receive paths by numeric Id rather than by dictionary key.
	/// </summary>
	class IrReceivePathService : IIrReceivePathService
	{
		public IrReceivePathService(QCodeProgram prog)
		{
			this.prog = prog;
		}

		private QCodeProgram prog;

		public IEnumerable<IQCodeIrReceivePath> Paths
		{
			get
			{
                return prog.IrReceivePaths.Select(o => o.Value);
			}
		}


		public bool Exists(int code)
		{
            // Linear scan over all paths; the first path with a matching Id wins if Ids repeat.
            return prog.IrReceivePaths.Any(o => o.Value.Id == code);
		}

        public IQCodeIrReceivePath Get(int code)
		{
			// Unknown Id returns null instead of throwing.
			if (!Exists(code))
				return null;
			var path =
                prog.IrReceivePaths
				.First(o => o.Value.Id == code);
			return path.Value;
		}
	}
}
