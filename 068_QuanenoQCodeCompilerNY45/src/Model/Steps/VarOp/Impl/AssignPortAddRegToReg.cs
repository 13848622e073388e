/*
 * Emits Ri_Px_Plus_Rj for a register target from a port and a register, accepted in either written
 * order.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;
using System;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
	class AssignPortAddRegToReg : AbstractCommutativeBinaryOperandAssignCommand
	{
		public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Port;
		public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Reg;
		public override SymbolType RequiredTargetType { get; } = SymbolType.Reg;
		public override INyasmCode Codegen(IServiceProvider provider)
		{
			IRegisterService regSvc = provider.GetService<IRegisterService>( );
			var optionSvc = provider.GetService<IOptionService>( );
			// Each register is emitted as a page expression followed by its name, so two lookups
			// are needed: the target first, then the source register. The source port sits between
			// them in the parameter list.
			Register target = regSvc.GetRegisterByName(this.TargetOp.RegisterValue);
			Register source2 = regSvc.GetRegisterByName(this.SourceOp2.RegisterValue);
			NyasmExpressionCollection parameters = new NyasmExpressionCollection();
			parameters.Add(
				CodegenHelper.AsPageExpression(target.Page),
				CodegenHelper.AsExpression(this.TargetOp.RegisterValue),
				CodegenHelper.AsExpression(this.SourceOp1.PortValue),
				CodegenHelper.AsPageExpression(source2.Page),
				CodegenHelper.AsExpression(this.SourceOp2.RegisterValue)
			);
			// Like the other port commands, this one passes its parameters through
			// AppendPrecharge; the register-only commands do not.
			return new NyasmCommand(
				"Ri_Px_Plus_Rj",
				AppendPrecharge(parameters, provider)
			);
		}
	}
}
