/*
 * Conditional step for RANDOML compared for equality with a constant, in either operand order.
 * Supports tests the base Type against SymbolType SYSVAR and CONSTANT and matches the name randoml
 * without regard to case. CreateInstance then orders the operands by NY9TType, with the variable
 * in Op1. Validate only requires the RANDOM option, with no threshold on its value. Codegen emits
 * RandomL_E_Data_Label with Op2's number and the true path.
 */
using System;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.Conditional.Impl
{
	/// <summary>
	/// RANDOML, Data = label
	/// </summary>
	internal class RandomLEqualDataCondition : AbstractBinaryOperandConditionalCommand
	{
		protected override bool Supports(QCode.Compiler.Model.IBinaryCompareExpression expr)
		{
			if (!(expr is QCode.Compiler.Model.BinaryEqualExpression))
				return false;
			var e = expr as QCode.Compiler.Model.BinaryEqualExpression;
			
			var op1 = e.Op1 as NY9TOperand;
			var op2 = e.Op2 as NY9TOperand;
			// Example: "RandomL = 7" and "7 = randoml" both pass; the SYSVAR and CONSTANT tests
			// here use Type, not NY9TType.
			bool result = (op1.Type == SymbolType.SYSVAR && string.Compare("randoml", op1.RegisterValue, true) == 0
				&& op2.Type == SymbolType.CONSTANT)
				|| (op1.Type == SymbolType.CONSTANT
				&& op2.Type == SymbolType.SYSVAR && string.Compare("randoml", op2.RegisterValue, true) == 0);
			return result;
		}

		protected override QCode.Compiler.Model.IOperandCommand CreateInstance(QCode.Compiler.Model.IBinaryCompareExpression expr)
		{
			var e = expr as Quaneno.QCode.Compiler.Model.BinaryEqualExpression;
			// Swaps only when Op1 is not a SYSVAR by NY9TType, so that Op2 ends up holding the
			// value.
			if ((e.Op1 as NY9TOperand).NY9TType == NY9TSymbolType.SYSVAR)
			{
				return new RandomLEqualDataCondition()
				{
					Op1 = e.Op1 as NY9TOperand,
					Op2 = e.Op2 as NY9TOperand,
				};
			}
			return new RandomLEqualDataCondition()
			{
				Op1 = e.Op2 as NY9TOperand,
				Op2 = e.Op1 as NY9TOperand,
			};
		}

		public override void Validate(IErrorCollect ec, IServiceProvider provider)
		{
			base.Validate(ec, provider);

			var opts = provider.GetService<IOptionService>();
			// Reports the missing RANDOM option; unlike the RANDOMH conditions, no 0x10 minimum
			// follows.
			if (false == opts.IsOptionSet(OptionId.RANDOM))
			{
				ec.Add(Op1.Location, QCodeErrorId.T2_RANDOM_TOO_SHORT, OptionId.RANDOM.QcText());
				return;
			}
		}

		public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode Codegen(IServiceProvider provider)
		{
			// Uses Op2's NumberValue, which assumes the reordering done in CreateInstance.
			return new NyasmCommand("RandomL_E_Data_Label",
              CodegenHelper.AsExpression(Op2.NumberValue), CodegenHelper.AsExpression(TruePath));
		}
	}
}
