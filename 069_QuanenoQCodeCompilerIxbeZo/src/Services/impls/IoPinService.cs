using Quaneno.QCode.Compiler.IxbeZo.IOPinMappings;
using Quaneno.QCode.Compiler.IxbeZo.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
	/// <summary>
	/// Exposes the program's IO pin mapping.
	/// </summary>
	class IoPinService : IIoPinService
	{
		QCodeProgram prog;

		public IoPinService(QCodeProgram prog)
		{
			this.prog = prog;
		}

		public IIxbeZoIoInfo AsIoInfo()
		{
			return prog.IOPinMapping;
		}
	}
}
