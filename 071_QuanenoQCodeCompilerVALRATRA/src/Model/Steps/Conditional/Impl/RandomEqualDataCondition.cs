/*
 * Matches an equality test between the system variable random, compared without regard to letter
 * case, and a numeric literal, in either operand order. It turns that test into one
 * M_QCI_JmpVarEquDat macro call. Supports screens the expression, and CreateInstance builds a new
 * condition with the system variable in Op1. Codegen depends on that order because it reads the
 * literal from Op2.
 */
#region Using Directives

using System;

using Quaneno.QCode.Compiler.Model;

using Quaneno.QCode.Compiler.CodeGen.Nyasm;

#endregion

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.Conditional.Impl
{
	internal class RandomEqualDataCondition : AbstractBinaryOperandConditionalCommand
	{
		protected override bool Supports(Quaneno.QCode.Compiler.Model.IBinaryCompareExpression expr)
		{
			if (!(expr is BinaryEqualExpression))
			{
				return false;
			}
			BinaryEqualExpression be = expr as BinaryEqualExpression;
			Operand op1 = be.Op1;
			Operand op2 = be.Op2;
			// The left operand is tried first. If it is random but the right operand is not a
			// number, the method returns false at once and never tests the other order. For
			// example, random == random gives false.
			if (op1.Type == SymbolType.SYSVAR)
			{
				if (String.Compare("random", op1.RegisterValue, true) == 0)
				{
					return op2.Type == SymbolType.Number;
				}
			}
			if (op2.Type == SymbolType.SYSVAR)
			{
				if (String.Compare("random", op2.RegisterValue, true) == 0)
				{
					return op1.Type == SymbolType.Number;
				}
			}
			return false;
		}

		public override IOperandCommand CreateInstance(IExpression expr)
		{
			BinaryEqualExpression be = expr as BinaryEqualExpression;
			// Only the operand type is checked here, not its name, so this relies on Supports
			// having accepted the expression. For example, 5 == random yields Op1 = random and Op2
			// = 5.
			if (be.Op1.Type == SymbolType.SYSVAR)
			{
				return new RandomEqualDataCondition()
				{
					Op1 = be.Op1,
					Op2 = be.Op2
				};
			}
			return new RandomEqualDataCondition()
			{
				Op1 = be.Op2,
				Op2 = be.Op1
			};
		}

		public override INyasmCode Codegen(IServiceProvider provider)
		{
			// Passes FirmwareApi.Var8Bit, FBG, SYS_PAGE, R_SYS_Random and the literal, then the
			// TruePath parameter, then a trailing 1.
			return new NyasmCommand("M_QCI_JmpVarEquDat",
				new NyasmExpressionCollection()
				.Add(
					FirmwareApi.Var8Bit, FBG, CodegenHelper.AsExpression("SYS_PAGE"),
					 CodegenHelper.AsExpression("R_SYS_Random"),
					 CodegenHelper.AsExpression(Op2.NumberValue)
				)
				.Add(PathUtils.ConvertToPathParameter(provider, TruePath))
				.Add(
					 CodegenHelper.AsExpression(1)
					)
			);
		}
	}
}
