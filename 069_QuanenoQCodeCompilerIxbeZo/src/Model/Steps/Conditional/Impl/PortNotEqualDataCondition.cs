/*
 * Matches an inequality test between a port and a number, written in either order. Codegen emits
 * M_QCI_JmpPxNeqDat with FBG, the port, the number and the converted TruePath.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.Conditional.Impl
{
	internal class PortNotEqualDataCondition : AbstractBinaryOperandCondition
	{
		public override bool SupportsNY4plus => true;
		protected override bool Supports(IBinaryCompareExpression expr)
		{
			return expr is BinaryNotEqualExpression comparison
				&& (comparison.Op1.Type == SymbolType.Port && comparison.Op2.Type == SymbolType.Num
					|| comparison.Op1.Type == SymbolType.Num && comparison.Op2.Type == SymbolType.Port);
		}
		protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
		{
			var comparison = expr as BinaryNotEqualExpression;
			// Puts the port in Op1 so that Codegen can read Op1.PortValue and Op2.NumberValue
			// whatever the written order.
			if (comparison.Op1.Type == SymbolType.Port)
				return new PortNotEqualDataCondition { Op1 = comparison.Op1, Op2 = comparison.Op2 };
			else
				return new PortNotEqualDataCondition { Op1 = comparison.Op2, Op2 = comparison.Op1 };
		}
		public override INyasmCode Codegen(IServiceProvider provider)
		{
			// Passes only FBG, port and number in the first group, with no constant between port
			// and number as the equality version has.
			return new NyasmCommand("M_QCI_JmpPxNeqDat", new NyasmExpressionCollection()
				.Add(FBG, CodegenHelper.AsExpression(Op1.PortValue), CodegenHelper.AsExpression(Op2.NumberValue))
				.Add(PathUtils.ConvertToPathParameter(provider, TruePath)));
		}
	}
}
