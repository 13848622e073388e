using System;
using Quaneno.QCode.Compiler.IxbeZo.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
	/// <summary>
	/// Operand service for steps that also take IO expander ports and pins: those are valid when
	/// their expander is enabled; every other operand goes to the plain operand service.
	/// </summary>
	class OperandIncludeExpanderService : IOperandIncludeExpanderService
	{
		private readonly IOperandService inner;
		private readonly QCodeProgram prog;

		public OperandIncludeExpanderService(IOperandService inner, QCodeProgram prog)
		{
			this.inner = inner;
			this.prog = prog;
		}

		public void FindOperand(Operand op)
		{
			inner.FindOperand(op);
		}

		public void ValidateOperand(IServiceProvider provider, Operand op)
		{
			if (op.IsExpanderPort() || op.IsExpanderPin())
			{
				var port = op.IsExpanderPort() ? op.PortValue : op.PinValue.Port;
				var expId = IoExpanderHelper.GetExpanderSwId(port);
				if (!prog.IoExpanderSection.IsEnable(expId))
				{
					provider.GetService<IErrorCollect>().Add(op.Location, QCodeErrorId.IO_EXPANDER_IS_NOT_ENABLED, "IO Expander " + expId);
				}
				return;
			}
			inner.ValidateOperand(provider, op);
		}
	}
}
