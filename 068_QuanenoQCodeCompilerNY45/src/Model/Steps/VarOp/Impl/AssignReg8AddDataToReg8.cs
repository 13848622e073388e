/*
 * Emits Xi_Xj_PLUS_Data for a Reg8 target, a Reg8 source and a data operand. Each Reg8 operand is
 * handled as a high and low register pair: each half's page is looked up and emitted before that
 * half's name, and the number comes last. No precharge argument is added for any chip family.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;
using System;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
	class AssignReg8AddDataToReg8 : AbstractCommutativeBinaryOperandAssignCommand
	{
		public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Reg8;
		public override SymbolType RequiredSourceOp2Type { get; }
		public override SymbolType RequiredTargetType { get; } = SymbolType.Reg8;
		public override INyasmCode Codegen(IServiceProvider provider)
		{
			IRegisterService regSvc = provider.GetService<IRegisterService>( );
			var optionSvc = provider.GetService<IOptionService>( );
			// Lookups use lowercase suffixes while the emitted names use uppercase. For
			// RegisterValue "a", the pages come from "ah" and "al", and the names written are "aH"
			// and "aL".
			Register targetH = regSvc.GetRegisterByName(this.TargetOp.RegisterValue + "h");
			Register targetL = regSvc.GetRegisterByName(this.TargetOp.RegisterValue + "l");
			Register source1H = regSvc.GetRegisterByName(this.SourceOp1.RegisterValue + "h");
			Register source1L = regSvc.GetRegisterByName(this.SourceOp1.RegisterValue + "l");
			return new NyasmCommand(
				"Xi_Xj_PLUS_Data",
				CodegenHelper.AsPageExpression(targetH.Page),
				CodegenHelper.AsExpression(this.TargetOp.RegisterValue + "H"),
				CodegenHelper.AsPageExpression(targetL.Page),
				CodegenHelper.AsExpression(this.TargetOp.RegisterValue + "L"),
				CodegenHelper.AsPageExpression(source1H.Page),
				CodegenHelper.AsExpression(this.SourceOp1.RegisterValue + "H"),
				CodegenHelper.AsPageExpression(source1L.Page),
				CodegenHelper.AsExpression(this.SourceOp1.RegisterValue + "L"),
				CodegenHelper.AsExpression(this.SourceOp2.NumberValue)
			);
		}
	}
}
