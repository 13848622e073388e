/*
 * Exposes the program's I/O pin mapping as an INY6IoInfo.
 */
using Quaneno.QCode.Compiler.NY6.IOPinMappings;
using Quaneno.QCode.Compiler.NY6.Model;

namespace Quaneno.QCode.Compiler.NY6.Services.impls
{
	class IoPinService : IIoPinService
	{
		QCodeProgram prog;

		public IoPinService(QCodeProgram prog)
		{
			this.prog = prog;
		}

		public INY6IoInfo AsIoInfo()
		{
			return prog.IOPinMapping;
		}
	}
}
