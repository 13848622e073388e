/*
 * Compiles a less-or-equal test of a register against a number into one conditional command.
 * Supports filters the expression and CreateInstance keeps the operands in written order. Codegen
 * looks up the register so it can emit its page, its name, the number and the true-path target.
 */
namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.Conditional.Impl
{

	using System;
	using Quaneno.QCode.Compiler.Model;
	using Quaneno.QCode.Compiler.NY9T.Services;
	using Quaneno.QCode.Compiler.CodeGen.Nyasm;

	class RegLessEqualDataCondition : AbstractBinaryOperandConditionalCommand
	{
		/// <summary>
		/// Accepts only a BinaryLessOrEqualExpression with a REGISTER on the left and a NUMBER on
		/// the right. A number on the left is not matched, since swapping would turn &lt;= into
		/// &gt;=.
		/// </summary>
		protected override bool Supports(IBinaryCompareExpression expr)
		{
			if (!(expr is BinaryLessOrEqualExpression) )
			{
				return false;
			}
			BinaryLessOrEqualExpression binaryOpExpr = expr as BinaryLessOrEqualExpression;
			NY9TOperand conditionArgument = binaryOpExpr.Op1 as NY9TOperand;
			NY9TOperand operatorOp = binaryOpExpr.Op2 as NY9TOperand;
			return conditionArgument.NY9TType == NY9TSymbolType.REGISTER && operatorOp.NY9TType == NY9TSymbolType.NUMBER;
		}
		
		/// <summary>
		/// No reordering is needed: Supports already guarantees the register is in Op1 and the
		/// number in Op2.
		/// </summary>
		protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
		{
			BinaryLessOrEqualExpression binaryOpExpr = expr as BinaryLessOrEqualExpression;
			return new RegLessEqualDataCondition()
			{
				Op1 = binaryOpExpr.Op1 as NY9TOperand,
				Op2 = binaryOpExpr.Op2 as NY9TOperand
			};		
		}
		
		/// <summary>
		/// Reads the register name from Op1 and the number from Op2, relying on that order.
		/// </summary>
		public override INyasmCode Codegen(IServiceProvider provider)
		{		
			IOptionService optSvc = provider.GetService<IOptionService>();		
			IRegisterService svc = provider.GetService<IRegisterService>();	
			Register register = svc.GetRegisterByName(this.Op1.RegisterValue);
			
			return new NyasmCommand("Ri_SE_Data_Label", 
				CodegenHelper.AsPageExpression(register.Page),
				CodegenHelper.AsExpression(this.Op1.RegisterValue),
				CodegenHelper.AsExpression(this.Op2.NumberValue),
				CodegenHelper.AsExpression(this.TruePath));
		}	
		
	}
	
}
