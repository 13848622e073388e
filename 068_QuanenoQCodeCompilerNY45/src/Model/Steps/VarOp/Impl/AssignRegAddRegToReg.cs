/*
 * Emits Ri_Rj_Plus_Rk for three plain registers, each as a page expression followed by its name,
 * in the order target, source 1, source 2. No precharge argument is added.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;
using System;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
	class AssignRegAddRegToReg : AbstractCommutativeBinaryOperandAssignCommand
	{
		public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Reg;
		public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Reg;
		public override SymbolType RequiredTargetType { get; } = SymbolType.Reg;
		public override INyasmCode Codegen(IServiceProvider provider)
		{
			IRegisterService regSvc = provider.GetService<IRegisterService>( );
			var optionSvc = provider.GetService<IOptionService>( );
			// Pages for all three names come from the register service. Because every required
			// type is Reg, CreateInstance keeps the written operand order.
			Register target = regSvc.GetRegisterByName(this.TargetOp.RegisterValue);
			Register source1 = regSvc.GetRegisterByName(this.SourceOp1.RegisterValue);
			Register source2 = regSvc.GetRegisterByName(this.SourceOp2.RegisterValue);
			return new NyasmCommand(
				"Ri_Rj_Plus_Rk",
				CodegenHelper.AsPageExpression(target.Page),
				CodegenHelper.AsExpression(this.TargetOp.RegisterValue),
				CodegenHelper.AsPageExpression(source1.Page),
				CodegenHelper.AsExpression(this.SourceOp1.RegisterValue),
				CodegenHelper.AsPageExpression(source2.Page),
				CodegenHelper.AsExpression(this.SourceOp2.RegisterValue)
			);
		}
	}
}
