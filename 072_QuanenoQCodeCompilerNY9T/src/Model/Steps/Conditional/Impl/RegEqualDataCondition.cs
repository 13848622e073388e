/*
 * Compiles an equality test between a register and a number, written in either order, into one
 * conditional command. Supports accepts the expression, and CreateInstance normalises it so the
 * register sits in Op1 and the number in Op2. Codegen then looks up the register and emits its
 * page, its name, the number and the true-path target.
 */
namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.Conditional.Impl
{
	using System;
	using Quaneno.QCode.Compiler.NY9T.Services;
	using Quaneno.QCode.Compiler.CodeGen.Nyasm;
	using Quaneno.QCode.Compiler.Model;
	
	class RegEqualDataCondition : AbstractBinaryOperandConditionalCommand
	{
		/// <summary>
		/// Accepts only a BinaryEqualExpression with exactly one REGISTER and one NUMBER operand,
		/// in either order. Two registers are left to the check in RegEqualRegCondition.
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
			return (conditionArgument.NY9TType == NY9TSymbolType.REGISTER && operatorOp.NY9TType == NY9TSymbolType.NUMBER) ||
				( conditionArgument.NY9TType == NY9TSymbolType.NUMBER && operatorOp.NY9TType == NY9TSymbolType.REGISTER);
		}
		
		/// <summary>
		/// When the number is written first, as in 7 == R1, the operands are swapped to give Op1 =
		/// R1 and Op2 = 7, which is the layout Codegen reads.
		/// </summary>
		protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
		{
			BinaryEqualExpression binaryOpExpr = expr as BinaryEqualExpression;
			if ((binaryOpExpr.Op1 as NY9TOperand).NY9TType == NY9TSymbolType.REGISTER)
			{
				return new RegEqualDataCondition()
				{
					Op1 = binaryOpExpr.Op1 as NY9TOperand,
					Op2 = binaryOpExpr.Op2 as NY9TOperand
				};
			}
			else
			{
				return new RegEqualDataCondition()
				{
					Op1 = binaryOpExpr.Op2 as NY9TOperand,
					Op2 = binaryOpExpr.Op1 as NY9TOperand
				};
			}
		}
		
		
		/// <summary>
		/// The register is resolved by name through IRegisterService because the emitted command
		/// needs its page as well as its name.
		/// </summary>
		public override INyasmCode Codegen(IServiceProvider provider)
		{
			IOptionService optSvc = provider.GetService<IOptionService>();		
			IRegisterService svc = provider.GetService<IRegisterService>();	
			Register register = svc.GetRegisterByName(this.Op1.RegisterValue);
			
			return new NyasmCommand("Ri_E_Data_Label", 
				CodegenHelper.AsPageExpression(register.Page),
				CodegenHelper.AsExpression(this.Op1.RegisterValue),
				CodegenHelper.AsExpression(this.Op2.NumberValue),
				CodegenHelper.AsExpression(this.TruePath));
		}
	}
}
