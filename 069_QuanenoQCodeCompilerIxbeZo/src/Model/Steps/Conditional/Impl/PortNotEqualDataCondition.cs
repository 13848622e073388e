using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.Conditional.Impl
{
	/// <summary>
	/// Emits a jump when a port differs from a constant, with the constant on either side.
	/// </summary>
	internal class PortNotEqualDataCondition : AbstractBinaryOperandCondition
	{
		public override bool SupportsNY4plus => true;
		protected override bool Supports(IBinaryCompareExpression expr)
		{
			return expr is BinaryNotEqualExpression b
				&& (b.Op1.Type == SymbolType.Port && b.Op2.Type == SymbolType.Num
					|| b.Op1.Type == SymbolType.Num && b.Op2.Type == SymbolType.Port);
		}
		protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
		{
			var b = expr as BinaryNotEqualExpression;
			// Normalising the order lets Codegen read the port from Op1 unconditionally.
			if (b.Op1.Type == SymbolType.Port)
				return new PortNotEqualDataCondition { Op1 = b.Op1, Op2 = b.Op2 };
			else
				return new PortNotEqualDataCondition { Op1 = b.Op2, Op2 = b.Op1 };
		}
		public override INyasmCode Codegen(IServiceProvider provider)
		{
			// Only the port and the constant are passed here, with no extra argument between them
			// as the equality form has. Keep the two layouts separate when editing either one.
			return new NyasmCommand("M_QCI_JmpPxNeqDat", new NyasmExpressionCollection()
				.Add(FBG, CodegenHelper.AsExpression(Op1.PortValue), CodegenHelper.AsExpression(Op2.NumberValue))
				.Add(PathUtils.ConvertToPathParameter(provider, TruePath)));
		}
	}
}
