/*
 * Conditional step for RANDOMH compared as not equal to a number, in either operand order.
 * Supports accepts a not-equal expression whose one side is the SYSVAR named randomh, ignoring
 * case, and whose other side is a NUMBER. CreateInstance normalises the pair so that Op1 is the
 * variable and Op2 is the number. Validate reports an error when the RANDOM option is missing, and
 * otherwise when Random is below 0x10. Codegen emits RandomH_NE_DATA_Label with the number and the
 * true-path label.
 */
using System;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.Conditional.Impl
{
	/// <summary>
	/// RANDOMH, Data <> label
	/// </summary>
	internal class RandomHNotEqualDataCondition : AbstractBinaryOperandConditionalCommand
	{
		protected override bool Supports(QCode.Compiler.Model.IBinaryCompareExpression expr)
		{
			if (!(expr is QCode.Compiler.Model.BinaryNotEqualExpression))
				return false;
			var e = expr as QCode.Compiler.Model.BinaryNotEqualExpression;
			
			var op1 = e.Op1 as NY9TOperand;
			var op2 = e.Op2 as NY9TOperand;
			// Example: "randomh <> 3" and "3 <> RANDOMH" both match; an equality expression is
			// rejected earlier by the type test.
			bool result = (op1.NY9TType == NY9TSymbolType.SYSVAR && string.Compare("randomh", op1.RegisterValue, true) == 0
				&& op2.NY9TType == NY9TSymbolType.NUMBER)
				|| (op1.NY9TType == NY9TSymbolType.NUMBER
				&& op2.NY9TType == NY9TSymbolType.SYSVAR && string.Compare("randomh", op2.RegisterValue, true) == 0);
			return result;
		}

		protected override QCode.Compiler.Model.IOperandCommand CreateInstance(QCode.Compiler.Model.IBinaryCompareExpression expr)
		{
			var e = expr as Quaneno.QCode.Compiler.Model.BinaryNotEqualExpression;
			// Supports already guaranteed one SYSVAR and one NUMBER, so checking Op1 alone decides
			// whether to swap.
			if ((e.Op1 as NY9TOperand).NY9TType == NY9TSymbolType.SYSVAR)
			{
				return new RandomHNotEqualDataCondition()
				{
					Op1 = e.Op1 as NY9TOperand,
					Op2 = e.Op2 as NY9TOperand,
				};
			}
			return new RandomHNotEqualDataCondition()
			{
				Op1 = e.Op2 as NY9TOperand,
				Op2 = e.Op1 as NY9TOperand,
			};
		}

		public override void Validate(IErrorCollect ec, IServiceProvider provider)
		{
			base.Validate(ec, provider);

			var opts = provider.GetService<IOptionService>();
			// The early return keeps the Random threshold check from running when the option is
			// absent.
			if (false == opts.IsOptionSet(OptionId.RANDOM))
			{
				ec.Add(Op1.Location, QCodeErrorId.T2_RANDOM_TOO_SHORT, OptionId.RANDOM.QcText());
				return;
			}

			// Example: Random set to 0x08 reports the error, while 0x10 passes.
			if (opts.Random < 0x10)
			{
				ec.Add(Op1.Location, QCodeErrorId.T2_RAMDOM_MAX_BIT_TOO_MANY);
			}
		}

		public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode Codegen(IServiceProvider provider)
		{
			// Op2 holds the number because CreateInstance reordered the operands.
			return new NyasmCommand("RandomH_NE_DATA_Label",
				CodegenHelper.AsExpression(Op2.NumberValue), CodegenHelper.AsExpression(TruePath));
		}
	}
}
