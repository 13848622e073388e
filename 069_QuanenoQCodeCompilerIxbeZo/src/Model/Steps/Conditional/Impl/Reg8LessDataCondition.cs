/*
 * Matches R < n where R is an 8-bit register and n a number. Codegen emits M_QCI_JmpVarLtDat with
 * FirmwareApi.Var8Bit, FBG, the register, the number and the converted TruePath.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.Conditional.Impl
{
	internal class Reg8LessDataCondition : AbstractBinaryOperandCondition
	{
		public override bool SupportsNY4plus => true;
		protected override bool Supports(IBinaryCompareExpression expr)
		{
			// Only the register-first form is accepted. The form n < R does not match this class.
			return expr is BinaryLessExpression comparison
				&& (comparison.Op1.Type == SymbolType.Reg8 && comparison.Op2.Type == SymbolType.Num);
				
		}
		protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
		{
			var comparison = expr as BinaryLessExpression;
			// Operands are stored as written, so Op1 is always the register.
			return new Reg8LessDataCondition { Op1 = comparison.Op1, Op2 = comparison.Op2 };
		}
		public override INyasmCode Codegen(IServiceProvider provider)
		{
			return new NyasmCommand("M_QCI_JmpVarLtDat", new NyasmExpressionCollection()
				.Add(FirmwareApi.Var8Bit, FBG, CodegenHelper.AsExpression(Op1.RegisterValue), CodegenHelper.AsExpression(Op2.NumberValue))
				.Add(PathUtils.ConvertToPathParameter(provider, TruePath)));
		}
	}
}
