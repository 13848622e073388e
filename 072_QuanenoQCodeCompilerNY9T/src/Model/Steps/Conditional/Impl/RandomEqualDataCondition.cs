/*
 * Recognises an equality test between the random system variable and a number, written in either
 * order, and turns it into a conditional command. Supports picks out the expression.
 * CreateInstance stores the operands so that, for any expression Supports accepted, the system
 * variable ends up in Op1 and the number in Op2. Validate checks the option service, and Codegen
 * emits a single command carrying the number and the true-path target.
 */
namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.Conditional.Impl
{
	using System;
	using Quaneno.QCode.Compiler.CodeGen.Nyasm;
	using Quaneno.QCode.Compiler.Model;
	using Quaneno.QCode.Compiler.NY9T.Services;
	using Quaneno.Core;

	class RandomEqualDataCondition : AbstractBinaryOperandConditionalCommand
	{
		/// <summary>
		/// Matches only a BinaryEqualExpression in which one side is a SYSVAR whose register name
		/// equals "random" ignoring case, so "RANDOM" also matches, and the other side is a NUMBER.
		/// A SYSVAR with another name, or two numbers, is rejected.
		/// </summary>
		protected override bool Supports(IBinaryCompareExpression expr)
		{
			if (!(expr is BinaryEqualExpression) )
			{
				return false;
			}
			BinaryEqualExpression binaryOpExpr = expr as BinaryEqualExpression;
			NY9TOperand conditionArgument = binaryOpExpr.Op1 as NY9TOperand;
			NY9TOperand operatorOp = binaryOpExpr.Op2 as NY9TOperand;
			return (conditionArgument.NY9TType == NY9TSymbolType.SYSVAR &&
				string.Compare("random", conditionArgument.RegisterValue , true) == 0 && operatorOp.NY9TType == NY9TSymbolType.NUMBER) ||
				( conditionArgument.NY9TType == NY9TSymbolType.NUMBER && 
				 	operatorOp.NY9TType == NY9TSymbolType.SYSVAR && string.Compare("random", operatorOp.RegisterValue , true) == 0); 
		}
		
		/// <summary>
		/// Swaps the operands when the number comes first, so 5 == random yields Op1 = random and
		/// Op2 = 5. Codegen depends on this, because it reads the number from Op2.
		/// </summary>
		protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
		{
			BinaryEqualExpression binaryOpExpr = expr as BinaryEqualExpression;
			if ((binaryOpExpr.Op1 as NY9TOperand).NY9TType == NY9TSymbolType.SYSVAR)
			{
				return new RandomEqualDataCondition()
				{
					Op1 = binaryOpExpr.Op1 as NY9TOperand,
					Op2 = binaryOpExpr.Op2 as NY9TOperand
				};
			}
			else
			{
				return new RandomEqualDataCondition()
				{
					Op1 = binaryOpExpr.Op2 as NY9TOperand,
					Op2 = binaryOpExpr.Op1 as NY9TOperand
				};
			}
		}
		
		/// <summary>
		/// Runs the base checks first, then adds errors at the system variable's location instead
		/// of throwing, so both errors below can be reported for the same condition.
		/// </summary>
		public override void Validate(IErrorCollect ec, IServiceProvider provider)
		{
			base.Validate(ec,provider);
			IOptionService svc = provider.GetService<IOptionService>();
			
			ITextLocation loc = Op1.NY9TType == NY9TSymbolType.SYSVAR ? Op1.Location :Op2.Location;
			// Takes the number from whichever side is not the SYSVAR.
			int number = Op1.NY9TType == NY9TSymbolType.SYSVAR ? Op2.NumberValue : Op1.NumberValue ;


			
			if (!svc.IsOptionSet(OptionId.random))
			{
				ec.Add(loc,QCodeErrorId.OptdistRandomNumberNotEnabled);
			}
			
			// The number may equal the configured limit: with Random set to 10, a comparison with
			// 10 passes and one with 11 is reported out of range.
			if (number > svc.Random)
			{
				ec.Add(loc,QCodeErrorId.OptdistRandomNumberOutOfRange);
			}
		}
		
		
		public override INyasmCode Codegen(IServiceProvider provider)
		{		
			return 	new NyasmCommand("Random_E_Data_LABEL",
				CodegenHelper.AsExpression(this.Op2.NumberValue),
				CodegenHelper.AsExpression(this.TruePath));
		}
	}	
}
