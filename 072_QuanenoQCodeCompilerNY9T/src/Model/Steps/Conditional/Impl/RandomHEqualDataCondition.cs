/*
 * Conditional step that tests the RANDOMH system variable for equality with a number, written in
 * either operand order. Supports accepts an equality expression with a SYSVAR named randomh,
 * matched case-insensitively, on one side and a NUMBER on the other. CreateInstance then puts the
 * variable in Op1 and the number in Op2. Validate requires the RANDOM option and a Random setting
 * of at least 0x10. Codegen emits RandomH_E_Data_Label with the number and the true-path target.
 */
using System;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.Conditional.Impl
{
	/// <summary>
	/// RANDOMH, Data = label
	/// </summary>
	internal class RandomHEqualDataCondition : AbstractBinaryOperandConditionalCommand
	{
		protected override bool Supports(QCode.Compiler.Model.IBinaryCompareExpression expr)
		{
			if (!(expr is QCode.Compiler.Model.BinaryEqualExpression))
				return false;
			var e = expr as QCode.Compiler.Model.BinaryEqualExpression;
			
			var op1 = e.Op1 as NY9TOperand;
			var op2 = e.Op2 as NY9TOperand;
			// Example: both "RANDOMH = 5" and "5 = randomh" pass, while "RANDOML = 5" fails on the
			// name.
			bool result = (op1.NY9TType == NY9TSymbolType.SYSVAR && string.Compare("randomh", op1.RegisterValue, true) == 0
				&& op2.NY9TType == NY9TSymbolType.NUMBER)
				|| (op1.NY9TType == NY9TSymbolType.NUMBER
				&& op2.NY9TType == NY9TSymbolType.SYSVAR && string.Compare("randomh", op2.RegisterValue, true) == 0);
			return result;
		}

		protected override QCode.Compiler.Model.IOperandCommand CreateInstance(QCode.Compiler.Model.IBinaryCompareExpression expr)
		{
			var e = expr as Quaneno.QCode.Compiler.Model.BinaryEqualExpression;
			// Only Op1 is inspected: once Supports has accepted the expression, a SYSVAR Op1 means
			// the order is already right, and otherwise the operands are swapped.
			if ((e.Op1 as NY9TOperand).NY9TType == NY9TSymbolType.SYSVAR)
			{
				return new RandomHEqualDataCondition()
				{
					Op1 = e.Op1 as NY9TOperand,
					Op2 = e.Op2 as NY9TOperand,
				};
			}
			return new RandomHEqualDataCondition()
			{
				Op1 = e.Op2 as NY9TOperand,
				Op2 = e.Op1 as NY9TOperand,
			};
		}

		public override void Validate(IErrorCollect ec, IServiceProvider provider)
		{
			base.Validate(ec, provider);

			var opts = provider.GetService<IOptionService>();
			// Without the RANDOM option the error is reported and the size check below is skipped.
			if (false == opts.IsOptionSet(OptionId.RANDOM))
			{
				ec.Add(Op1.Location, QCodeErrorId.T2_RANDOM_TOO_SHORT, OptionId.RANDOM.QcText());
				return;
			}

			// A value below 0x10, such as 0x0F, adds an error; 0x10 and above pass.
			if (opts.Random < 0x10)
			{
				ec.Add(Op1.Location, QCodeErrorId.T2_RAMDOM_MAX_BIT_TOO_MANY);
			}
		}

		public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode Codegen(IServiceProvider provider)
		{
			// Relies on CreateInstance having placed the number in Op2.
			return new NyasmCommand("RandomH_E_Data_Label",
              CodegenHelper.AsExpression(Op2.NumberValue), CodegenHelper.AsExpression(TruePath));
		}
	}
}
