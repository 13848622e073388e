using System;
using Quaneno.QCode.Compiler.IxbeZo.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
	/// <summary>
	/// Forwards operand lookup and validation to the program.
	/// </summary>
	class OperandService : IOperandService
	{
		private QCodeProgram prog;

		public OperandService(QCodeProgram prog)
		{
			this.prog = prog;
		}

		public void FindOperand(Operand op)
		{
			this.prog.findOperand(op);
		}

		public void ValidateOperand(IServiceProvider provider, Operand op)
		{
			// Validation reports against the operand's own location.
			this.prog.validateOperand(provider, op, op.Location);
		}
	}
}
