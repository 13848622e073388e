/*
 * Compiles an inequality test between a register and a number, written in either order, into one
 * conditional command. Supports accepts the expression, and CreateInstance normalises it so the
 * register is Op1 and the number is Op2. Codegen then resolves the register and emits its page,
 * its name, the number and the true-path target.
 */
namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.Conditional.Impl
{

	using System;
	using Quaneno.QCode.Compiler.Model;
	using Quaneno.QCode.Compiler.NY9T.Services;
	using Quaneno.QCode.Compiler.CodeGen.Nyasm;
	

	class RegNotEqualDataCondition : AbstractBinaryOperandConditionalCommand
	{
		/// <summary>
		/// Accepts only a BinaryNotEqualExpression with exactly one REGISTER and one NUMBER
		/// operand, on either side. Because != is symmetric, both orders can share one command.
		/// </summary>
		protected override bool Supports(IBinaryCompareExpression expr)
		{
			if (!(expr is BinaryNotEqualExpression) )
			{
				return false;
			}
			BinaryNotEqualExpression  binaryOpExpr = expr as BinaryNotEqualExpression ;
			NY9TOperand conditionArgument = binaryOpExpr.Op1 as NY9TOperand;
			NY9TOperand operatorOp = binaryOpExpr.Op2 as NY9TOperand;
			return (conditionArgument.NY9TType == NY9TSymbolType.REGISTER && operatorOp.NY9TType == NY9TSymbolType.NUMBER) ||
				(conditionArgument.NY9TType == NY9TSymbolType.NUMBER && operatorOp.NY9TType == NY9TSymbolType.REGISTER);
		}
		
		/// <summary>
		/// When the number is written first, as in 3 != R2, the operands are swapped to give Op1 =
		/// R2 and Op2 = 3. Without the swap, Codegen would read a register name from the number
		/// operand.
		/// </summary>
		protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
		{
			BinaryNotEqualExpression  binaryOpExpr = expr as BinaryNotEqualExpression ;
			if ((binaryOpExpr.Op1 as NY9TOperand).NY9TType == NY9TSymbolType.REGISTER)
			{
				return new RegNotEqualDataCondition()
				{
					Op1 = binaryOpExpr.Op1 as NY9TOperand,
					Op2 = binaryOpExpr.Op2 as NY9TOperand
				};	
			}
			else
			{
				return new RegNotEqualDataCondition()
				{
					Op1 = binaryOpExpr.Op2 as NY9TOperand,
					Op2 = binaryOpExpr.Op1 as NY9TOperand
				};	
			}
		}
		
		
		
		/// <summary>
		/// The register is looked up by name through IRegisterService because the command needs its
		/// page. The page is emitted before the register name, the number and the true path.
		/// </summary>
		public override INyasmCode Codegen(IServiceProvider provider)
		{
			IOptionService optSvc = provider.GetService<IOptionService>();
			
			IRegisterService svc = provider.GetService<IRegisterService>();	
			Register register = svc.GetRegisterByName(this.Op1.RegisterValue);
			
			return new NyasmCommand("Ri_NE_Data_Label", 
				CodegenHelper.AsPageExpression(register.Page),
				CodegenHelper.AsExpression(this.Op1.RegisterValue),
				CodegenHelper.AsExpression(this.Op2.NumberValue),
				CodegenHelper.AsExpression(this.TruePath));
		}
	}	
	
}
