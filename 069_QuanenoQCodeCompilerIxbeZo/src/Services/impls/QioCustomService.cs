using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
	/// <summary>
	/// The user's own QIO routine, when the program gives one.
	/// </summary>
	class QioCustomService : IQioCustomService
	{
		public QioCustomService(QCodeProgram prog)
		{
			this.prog = prog;
		}

		private QCodeProgram prog;

		public bool Exists
		{
			get { return prog.QioCustom != null; }
		}

		public QCodeAsm Content
		{
			get { return prog.QioCustom; }
		}
	}
}
