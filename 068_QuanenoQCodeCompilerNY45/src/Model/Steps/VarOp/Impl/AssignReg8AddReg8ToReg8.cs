/*
 * Emits Xi_Xj_PLUS_Xk for three Reg8 operands, each split into high and low halves, giving twelve
 * parameters. Each half contributes a page and a name, in the order target H and L, then source 1,
 * then source 2. The parameters go straight to NyasmCommand without AppendPrecharge.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;
using System;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
	class AssignReg8AddReg8ToReg8 : AbstractCommutativeBinaryOperandAssignCommand
	{
		public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Reg8;
		public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Reg8;
		public override SymbolType RequiredTargetType { get; } = SymbolType.Reg8;
		public override INyasmCode Codegen(IServiceProvider provider)
		{
			IRegisterService regSvc = provider.GetService<IRegisterService>( );
			var optionSvc = provider.GetService<IOptionService>( );
			// There are six lookups, one per half, using lowercase h/l names, while the emitted
			// names use uppercase H/L. RegisterValue "b" yields lookups "bh" and "bl" and names
			// "bH" and "bL".
			Register targetH = regSvc.GetRegisterByName(this.TargetOp.RegisterValue + "h");
			Register targetL = regSvc.GetRegisterByName(this.TargetOp.RegisterValue + "l");
			Register source1H = regSvc.GetRegisterByName(this.SourceOp1.RegisterValue + "h");
			Register source1L = regSvc.GetRegisterByName(this.SourceOp1.RegisterValue + "l");
			Register source2H = regSvc.GetRegisterByName(this.SourceOp2.RegisterValue + "h");
			Register source2L = regSvc.GetRegisterByName(this.SourceOp2.RegisterValue + "l");
			// Since both sources are Reg8, the commutative match never swaps them, and the order
			// written in the source expression is kept.
			return new NyasmCommand(
				"Xi_Xj_PLUS_Xk",
				CodegenHelper.AsPageExpression(targetH.Page),
				CodegenHelper.AsExpression(this.TargetOp.RegisterValue + "H"),
				CodegenHelper.AsPageExpression(targetL.Page),
				CodegenHelper.AsExpression(this.TargetOp.RegisterValue + "L"),
				CodegenHelper.AsPageExpression(source1H.Page),
				CodegenHelper.AsExpression(this.SourceOp1.RegisterValue + "H"),
				CodegenHelper.AsPageExpression(source1L.Page),
				CodegenHelper.AsExpression(this.SourceOp1.RegisterValue + "L"),
				CodegenHelper.AsPageExpression(source2H.Page),
				CodegenHelper.AsExpression(this.SourceOp2.RegisterValue + "H"),
				CodegenHelper.AsPageExpression(source2L.Page),
				CodegenHelper.AsExpression(this.SourceOp2.RegisterValue + "L")
			);
		}
	}
}
