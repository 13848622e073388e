/*
 * Matches an equality test between a port and a number of any width, written in either order.
 * Codegen emits M_QCI_JmpPxEquDat with FBG, the port, a constant 15, the number, and the converted
 * TruePath.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.Conditional.Impl
{
	internal class PortEqualDataCondition : AbstractBinaryOperandCondition
	{
		public override bool SupportsNY4plus => true;
		protected override bool Supports(IBinaryCompareExpression expr)
		{
			// Unlike the pin conditions, this check puts no BitWidth limit on the number.
			return expr is BinaryEqualExpression comparison
				&& (comparison.Op1.Type == SymbolType.Port && comparison.Op2.Type == SymbolType.Num
					|| comparison.Op1.Type == SymbolType.Num && comparison.Op2.Type == SymbolType.Port);
		}
		protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
		{
			var comparison = expr as BinaryEqualExpression;
			// Normalises the order so Op1 is the port. For 3 == PortA, Op1 becomes PortA and Op2
			// becomes 3.
			if (comparison.Op1.Type == SymbolType.Port)
				return new PortEqualDataCondition { Op1 = comparison.Op1, Op2 = comparison.Op2 };
			else
				return new PortEqualDataCondition { Op1 = comparison.Op2, Op2 = comparison.Op1 };
		}
		public override INyasmCode Codegen(IServiceProvider provider)
		{
			// The literal 15 is passed as a fixed argument between the port and the number.
			return new NyasmCommand("M_QCI_JmpPxEquDat", new NyasmExpressionCollection()
				.Add(FBG, CodegenHelper.AsExpression(Op1.PortValue), CodegenHelper.AsExpression(15), CodegenHelper.AsExpression(Op2.NumberValue))
				.Add(PathUtils.ConvertToPathParameter(provider, TruePath)));
		}
	}
}
