/*
 * Emits Ri_Rj_Plus_Data for a register target, a register source and a data operand, without
 * AppendPrecharge.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;
using System;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
	class AssignRegAddDataToReg : AbstractCommutativeBinaryOperandAssignCommand
	{
		public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Reg;
		/// <summary>
		/// This property has no initializer, so the data operand is matched against
		/// default(SymbolType) and read through NumberValue.
		/// </summary>
		public override SymbolType RequiredSourceOp2Type { get; }
		public override SymbolType RequiredTargetType { get; } = SymbolType.Reg;
		public override INyasmCode Codegen(IServiceProvider provider)
		{
			IRegisterService regSvc = provider.GetService<IRegisterService>( );
			var optionSvc = provider.GetService<IOptionService>( );
			// The target and source register pages are looked up, and each is emitted just before
			// its register name. The number from SourceOp2 comes last, so CreateInstance swaps a
			// data-then-register expression into this layout.
			Register target = regSvc.GetRegisterByName(this.TargetOp.RegisterValue);
			Register source1 = regSvc.GetRegisterByName(this.SourceOp1.RegisterValue);
			return new NyasmCommand(
				"Ri_Rj_Plus_Data",
				CodegenHelper.AsPageExpression(target.Page),
				CodegenHelper.AsExpression(this.TargetOp.RegisterValue),
				CodegenHelper.AsPageExpression(source1.Page),
				CodegenHelper.AsExpression(this.SourceOp1.RegisterValue),
				CodegenHelper.AsExpression(this.SourceOp2.NumberValue)
			);
		}
	}
}
