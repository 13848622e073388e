/*
 * Conditional step for RANDOML compared as not equal to a number, in either operand order.
 * Supports accepts a not-equal expression with a SYSVAR named randoml, matched case-insensitively,
 * on one side and a NUMBER on the other, both judged by NY9TType. CreateInstance moves the
 * variable into Op1 and the number into Op2. Validate only checks that the RANDOM option is set.
 * Codegen emits RandomL_NE_Data_Label with the number and the true path.
 */
using System;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.Conditional.Impl
{
	/// <summary>
	/// RANDOML, Data <> label
	/// </summary>
	internal class RandomLNotEqualDataCondition : AbstractBinaryOperandConditionalCommand
	{
		protected override bool Supports(QCode.Compiler.Model.IBinaryCompareExpression expr)
		{
			if (!(expr is QCode.Compiler.Model.BinaryNotEqualExpression))
				return false;
			var e = expr as QCode.Compiler.Model.BinaryNotEqualExpression;
			
			var op1 = e.Op1 as NY9TOperand;
			var op2 = e.Op2 as NY9TOperand;
			// Example: "randoml <> 2" and "2 <> RANDOML" match, while "random <> 2" does not,
			// because the whole name must be randoml.
			bool result = (op1.NY9TType == NY9TSymbolType.SYSVAR && string.Compare("randoml", op1.RegisterValue, true) == 0
				&& op2.NY9TType == NY9TSymbolType.NUMBER)
				|| (op1.NY9TType == NY9TSymbolType.NUMBER
				&& op2.NY9TType == NY9TSymbolType.SYSVAR && string.Compare("randoml", op2.RegisterValue, true) == 0);
			return result;
		}

		protected override QCode.Compiler.Model.IOperandCommand CreateInstance(QCode.Compiler.Model.IBinaryCompareExpression expr)
		{
			var e = expr as Quaneno.QCode.Compiler.Model.BinaryNotEqualExpression;
			// A SYSVAR first operand keeps the order; any other first operand means the number
			// came first, so the operands are swapped.
			if ((e.Op1 as NY9TOperand).NY9TType == NY9TSymbolType.SYSVAR)
			{
				return new RandomLNotEqualDataCondition()
				{
					Op1 = e.Op1 as NY9TOperand,
					Op2 = e.Op2 as NY9TOperand,
				};
			}
			return new RandomLNotEqualDataCondition()
			{
				Op1 = e.Op2 as NY9TOperand,
				Op2 = e.Op1 as NY9TOperand,
			};
		}

		public override void Validate(IErrorCollect ec, IServiceProvider provider)
		{
			base.Validate(ec, provider);

			var opts = provider.GetService<IOptionService>();
			// The only check here is that the option is present; the Random value itself is not
			// compared.
			if (false == opts.IsOptionSet(OptionId.RANDOM))
			{
				ec.Add(Op1.Location, QCodeErrorId.T2_RANDOM_TOO_SHORT, OptionId.RANDOM.QcText());
				return;
			}
		}

		public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode Codegen(IServiceProvider provider)
		{
			// Takes the number from Op2, as set by CreateInstance.
			return new NyasmCommand("RandomL_NE_Data_Label",
				CodegenHelper.AsExpression(Op2.NumberValue), CodegenHelper.AsExpression(TruePath));
		}
	}
}
