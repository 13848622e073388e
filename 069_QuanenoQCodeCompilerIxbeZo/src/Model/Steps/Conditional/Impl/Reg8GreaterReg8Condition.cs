/*
 * Matches R1 > R2 between two 8-bit registers. Codegen emits M_QCI_JmpVarGtVar with
 * FirmwareApi.Var8Bit, FBG, both register values in written order, and the converted TruePath.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.Conditional.Impl
{
	internal class Reg8GreaterReg8Condition : AbstractBinaryOperandCondition
	{
		public override bool SupportsNY4plus => true;
		protected override bool Supports(IBinaryCompareExpression expr)
		{
			return expr is BinaryGreaterExpression comparison
				&& (comparison.Op1.Type == SymbolType.Reg8 && comparison.Op2.Type == SymbolType.Reg8);
		}
		protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
		{
			var comparison = expr as BinaryGreaterExpression;
			// No swap happens, since exchanging the operands of > would test the opposite
			// relation.
			return new Reg8GreaterReg8Condition { Op1 = comparison.Op1, Op2 = comparison.Op2 };
		}
		public override INyasmCode Codegen(IServiceProvider provider)
		{
			// Both register values come from RegisterValue, left operand first, then the converted
			// TruePath as a second group.
			return new NyasmCommand("M_QCI_JmpVarGtVar", new NyasmExpressionCollection()
				.Add(FirmwareApi.Var8Bit, FBG, CodegenHelper.AsExpression(Op1.RegisterValue), CodegenHelper.AsExpression(Op2.RegisterValue))
				.Add(PathUtils.ConvertToPathParameter(provider, TruePath)));
		}
	}
}
