/*
 * Matches an equality test between two 8-bit registers. Codegen emits M_QCI_JmpVarEquVar with
 * FirmwareApi.Var8Bit, FBG, both register values and the converted TruePath.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.Conditional.Impl
{
	internal class Reg8EqualReg8Condition : AbstractBinaryOperandCondition
	{
		public override bool SupportsNY4plus => true;
		protected override bool Supports(IBinaryCompareExpression expr)
		{
			// Both operands must be Reg8, so a mix with a number is left to the data conditions.
			return expr is BinaryEqualExpression comparison && (comparison.Op1.Type == SymbolType.Reg8 && comparison.Op2.Type == SymbolType.Reg8);
		}
		protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
		{
			var comparison = expr as BinaryEqualExpression;
			// No swap is needed because both sides have the same type, and the written order is
			// kept.
			return new Reg8EqualReg8Condition { Op1 = comparison.Op1, Op2 = comparison.Op2 };
		}
		public override INyasmCode Codegen(IServiceProvider provider)
		{
			return new NyasmCommand("M_QCI_JmpVarEquVar", new NyasmExpressionCollection()
				.Add(FirmwareApi.Var8Bit, FBG, CodegenHelper.AsExpression(Op1.RegisterValue), CodegenHelper.AsExpression(Op2.RegisterValue))
				.Add(PathUtils.ConvertToPathParameter(provider, TruePath)));
		}
	}
}
