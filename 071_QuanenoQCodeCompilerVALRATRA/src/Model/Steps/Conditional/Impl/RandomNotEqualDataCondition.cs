/*
 * Matches a not-equal test between the system variable random (case-insensitive) and a numeric
 * literal, in either order, and emits one M_QCI_JmpVarNeqDat macro call. Supports accepts the
 * expression, and CreateInstance swaps the operands when needed so the system variable sits in
 * Op1. Codegen then reads the literal from Op2. No Validate override is present, so only the base
 * rules apply.
 */
#region Using Directives

using System;

using Quaneno.QCode.Compiler.Model;

using Quaneno.QCode.Compiler.CodeGen.Nyasm;

#endregion

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.Conditional.Impl
{
	internal class RandomNotEqualDataCondition : AbstractBinaryOperandConditionalCommand
	{
		protected override bool Supports(Quaneno.QCode.Compiler.Model.IBinaryCompareExpression expr)
		{
			if (!(expr is BinaryNotEqualExpression))
			{
				return false;
			}
			BinaryNotEqualExpression be = expr as BinaryNotEqualExpression;
			Operand op1 = be.Op1;
			Operand op2 = be.Op2;
			// When random is on the left, the right operand must be a number. Otherwise the result
			// is false without trying the other order.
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
			BinaryNotEqualExpression be = expr as BinaryNotEqualExpression;
			// For example, 9 != random becomes Op1 = random and Op2 = 9. This is correct only
			// because Supports already checked the name.
			if (be.Op1.Type == SymbolType.SYSVAR)
			{
				return new RandomNotEqualDataCondition()
				{
					Op1 = be.Op1,
					Op2 = be.Op2
				};
			}
			return new RandomNotEqualDataCondition()
			{
				Op1 = be.Op2,
				Op2 = be.Op1
			};
		}

		public override INyasmCode Codegen(IServiceProvider provider)
		{
			// Passes FirmwareApi.Var8Bit, FBG, SYS_PAGE, R_SYS_Random and the literal, then the
			// TruePath parameter and a trailing 1.
			return new NyasmCommand("M_QCI_JmpVarNeqDat",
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
