/*
 * Conditional step for the RANDOM system variable compared as not equal to a number, in either
 * operand order. Supports accepts a not-equal expression pairing a SYSVAR named random, ignoring
 * case, with a NUMBER. CreateInstance normalises the pair so that Op1 is the variable. Validate
 * finds the variable and the number by type rather than by position, then checks the RANDOM option
 * and whether the number exceeds the Random setting. Codegen emits Random_NE_Data_Label with the
 * number and the true path.
 */
using System;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.Conditional.Impl
{
	/// <summary>
	/// Random <> label
	/// </summary>
	internal class RandomNotEqualDataCondition : AbstractBinaryOperandConditionalCommand
	{
		protected override bool Supports(QCode.Compiler.Model.IBinaryCompareExpression expr)
		{
			if (!(expr is QCode.Compiler.Model.BinaryNotEqualExpression))
				return false;
			var e = expr as QCode.Compiler.Model.BinaryNotEqualExpression;

			var op1 = e.Op1 as NY9TOperand;
			var op2 = e.Op2 as NY9TOperand;
			// The name must equal random exactly apart from case, so randomh and randoml do not
			// match here.
			bool result = (op1.NY9TType == NY9TSymbolType.SYSVAR && string.Compare("random", op1.RegisterValue, true) == 0
				&& op2.NY9TType == NY9TSymbolType.NUMBER)
				|| (op1.NY9TType == NY9TSymbolType.NUMBER
				&& op2.NY9TType == NY9TSymbolType.SYSVAR && string.Compare("random", op2.RegisterValue, true) == 0);
			return result;
		}

		protected override QCode.Compiler.Model.IOperandCommand CreateInstance(QCode.Compiler.Model.IBinaryCompareExpression expr)
		{
			var e = expr as Quaneno.QCode.Compiler.Model.BinaryNotEqualExpression;
			if ((e.Op1 as NY9TOperand).NY9TType == NY9TSymbolType.SYSVAR)
			{
				return new RandomNotEqualDataCondition()
				{
					Op1 = e.Op1 as NY9TOperand,
					Op2 = e.Op2 as NY9TOperand,
				};
			}
			return new RandomNotEqualDataCondition()
			{
				Op1 = e.Op2 as NY9TOperand,
				Op2 = e.Op1 as NY9TOperand,
			};
		}

		public override void Validate(IErrorCollect ec, IServiceProvider provider)
		{
			base.Validate(ec, provider);
			// The location and value are chosen by which operand is the SYSVAR, so the checks work
			// whichever order the operands are in.
			var loc = Op1.NY9TType == NY9TSymbolType.SYSVAR
				? Op1.Location
				: Op2.Location;
			var value = Op1.NY9TType == NY9TSymbolType.SYSVAR
				? Op2.NumberValue
				: Op1.NumberValue;

			var opts = provider.GetService<IOptionService>();
			// No return follows, so a missing option and an oversized value can both be reported
			// for one step.
			if (false == opts.IsOptionSet(OptionId.RANDOM))
			{
				ec.Add(loc, QCodeErrorId.T2_RANDOM_HW_NEED);
			}

			// Example: with Random at 0x20, a value of 0x21 reports an error, while 0x20 passes.
			if (value > opts.Random)
			{
				ec.Add(loc, QCodeErrorId.T2_RAMDOM_MAX_BIT_TOO_MANY);
			}
		}

		public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode Codegen(IServiceProvider provider)
		{
			// Emits Op2's number, which CreateInstance has made the constant.
			return new NyasmCommand("Random_NE_Data_Label",
				CodegenHelper.AsExpression(Op2.NumberValue), CodegenHelper.AsExpression(TruePath));
		}
	}
}
