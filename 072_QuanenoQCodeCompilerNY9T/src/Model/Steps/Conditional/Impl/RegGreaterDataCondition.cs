/*
 * Compiles a greater-than test of a register against a number into one conditional command.
 * Supports accepts the expression and CreateInstance copies the operands as written. Codegen
 * resolves the register to emit its page, its name, the number and the true-path target.
 */
namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.Conditional.Impl
{
	using System;
	using Quaneno.QCode.Compiler.Model;
	using Quaneno.QCode.Compiler.NY9T.Services;
	using Quaneno.QCode.Compiler.CodeGen.Nyasm;
	
	class RegGreaterDataCondition : AbstractBinaryOperandConditionalCommand
	{
		/// <summary>
		/// Accepts a BinaryGreaterExpression only when the register is on the left and the number
		/// on the right. 5 &gt; R1 is not matched, because swapping the sides of &gt; would invert
		/// the test.
		/// </summary>
		protected override bool Supports(IBinaryCompareExpression expr)
		{
			if (!(expr is BinaryGreaterExpression))
			{
				return false;
			}
			BinaryGreaterExpression  binaryOpExpr = expr as BinaryGreaterExpression;
			NY9TOperand conditionArgument = binaryOpExpr.Op1 as NY9TOperand;
			NY9TOperand operatorOp = binaryOpExpr.Op2 as NY9TOperand;
			return conditionArgument.NY9TType == NY9TSymbolType.REGISTER
				&& operatorOp.NY9TType == NY9TSymbolType.NUMBER;
		}
		
		/// <summary>
		/// Op1 stays the register and Op2 the number, an order Supports has already guaranteed.
		/// </summary>
		protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
		{
			BinaryGreaterExpression  binaryOpExpr = expr as BinaryGreaterExpression ;
			return new RegGreaterDataCondition()
			{
				Op1 = binaryOpExpr.Op1 as NY9TOperand,
				Op2 = binaryOpExpr.Op2 as NY9TOperand
			};		
		}
		
		/// <summary>
		/// Reads RegisterValue from Op1 and NumberValue from Op2, relying on the order
		/// CreateInstance kept.
		/// </summary>
		public override INyasmCode Codegen(IServiceProvider provider)
		{		
			IOptionService optSvc = provider.GetService<IOptionService>();		
			IRegisterService svc = provider.GetService<IRegisterService>();	
			Register register = svc.GetRegisterByName(this.Op1.RegisterValue);
			
			return new NyasmCommand("Ri_G_Data_Label", 
				CodegenHelper.AsPageExpression(register.Page),
				CodegenHelper.AsExpression(this.Op1.RegisterValue),
				CodegenHelper.AsExpression(this.Op2.NumberValue),
				CodegenHelper.AsExpression(this.TruePath));
		}	
	}
}
