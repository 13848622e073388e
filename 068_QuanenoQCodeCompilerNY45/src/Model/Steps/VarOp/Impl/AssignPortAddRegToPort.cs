/*
 * Emits Px_Py_Plus_Ri for a port target from a port and a register, written in either order. After
 * CreateInstance the port is SourceOp1 and the register is SourceOp2, so Codegen can read them by
 * fixed position.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;
using System;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
	class AssignPortAddRegToPort : AbstractCommutativeBinaryOperandAssignCommand
	{
		public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Port;
		public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Reg;
		public override SymbolType RequiredTargetType { get; } = SymbolType.Port;
		public override INyasmCode Codegen(IServiceProvider provider)
		{
			IRegisterService regSvc = provider.GetService<IRegisterService>( );
			var optionSvc = provider.GetService<IOptionService>( );
			// Only the source register needs a page lookup, since ports are emitted as plain
			// values. The parameter order is target port, source port, register page, register
			// name, then the precharge argument.
			Register source = regSvc.GetRegisterByName(this.SourceOp2.RegisterValue);
			NyasmExpressionCollection parameters = new NyasmExpressionCollection();
			parameters.Add(
				CodegenHelper.AsExpression(this.TargetOp.PortValue),
				CodegenHelper.AsExpression(this.SourceOp1.PortValue),
				CodegenHelper.AsPageExpression(source.Page),
				CodegenHelper.AsExpression(this.SourceOp2.RegisterValue)
			);
			return new NyasmCommand(
				"Px_Py_Plus_Ri",
				AppendPrecharge(parameters, provider)
			);
		}
	}
}
