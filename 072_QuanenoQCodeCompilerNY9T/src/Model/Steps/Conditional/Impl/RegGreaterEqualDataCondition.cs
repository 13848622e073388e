/*
 * Compiles a greater-or-equal test of a register against a number into one conditional command.
 * Supports filters the expression and CreateInstance keeps the operands as written. Codegen looks
 * up the register so it can emit its page, its name, the number and the true-path target.
 */
namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.Conditional.Impl
{

	using System;
	using Quaneno.QCode.Compiler.Model;
	using Quaneno.QCode.Compiler.NY9T.Services;
	using Quaneno.QCode.Compiler.CodeGen.Nyasm;
	

	class RegGreaterEqualDataCondition : AbstractBinaryOperandConditionalCommand
	{
		/// <summary>
		/// Matches only a BinaryGreaterOrEqualExpression written as register &gt;= number. A number
		/// on the left is not handled here, since reversing the operands of &gt;= would turn it
		/// into &lt;=.
		/// </summary>
		protected override bool Supports(IBinaryCompareExpression expr)
		{
			if (!(expr is BinaryGreaterOrEqualExpression))
			{
				return false;
			}
			BinaryGreaterOrEqualExpression  binaryOpExpr = expr as BinaryGreaterOrEqualExpression ;
			NY9TOperand conditionArgument = binaryOpExpr.Op1 as NY9TOperand;
			NY9TOperand operatorOp = binaryOpExpr.Op2 as NY9TOperand;
			return conditionArgument.NY9TType == NY9TSymbolType.REGISTER
				&& operatorOp.NY9TType == NY9TSymbolType.NUMBER;
		}
		
		/// <summary>
		/// The operands are copied without swapping, so Op1 is the register and Op2 the number.
		/// </summary>
		protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
		{
			BinaryGreaterOrEqualExpression  binaryOpExpr = expr as BinaryGreaterOrEqualExpression ;
			return new RegGreaterEqualDataCondition()
			{
				Op1 = binaryOpExpr.Op1 as NY9TOperand,
				Op2 = binaryOpExpr.Op2 as NY9TOperand
			};		
		}
		
		/// <summary>
		/// The register is found by name because the command needs its page, which is emitted ahead
		/// of the register name and the compared number.
		/// </summary>
		public override INyasmCode Codegen(IServiceProvider provider)
		{		
			IOptionService optSvc = provider.GetService<IOptionService>();		
			IRegisterService svc = provider.GetService<IRegisterService>();
			Register register = svc.GetRegisterByName(this.Op1.RegisterValue);
			
			return new NyasmCommand("Ri_GE_Data_Label", 
				CodegenHelper.AsPageExpression(register.Page),
				CodegenHelper.AsExpression(this.Op1.RegisterValue),
				CodegenHelper.AsExpression(this.Op2.NumberValue),
				CodegenHelper.AsExpression(this.TruePath));
		}	
	}
}
