/*
 * Compiles a greater-or-equal test between two registers into one conditional command. Supports
 * checks that both operands are registers and CreateInstance keeps them in written order. Codegen
 * resolves each register by name to emit both pages and names, followed by the true-path target.
 */
namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.Conditional.Impl
{

	using System;
	using Quaneno.QCode.Compiler.Model;
	using Quaneno.QCode.Compiler.NY9T.Services;
	using Quaneno.QCode.Compiler.CodeGen.Nyasm;
	
	

	class RegGreaterEqualRegCondition : AbstractBinaryOperandConditionalCommand
	{
		/// <summary>
		/// Accepts only a BinaryGreaterOrEqualExpression with REGISTER on both sides. A register
		/// compared with a number is matched by RegGreaterEqualDataCondition.
		/// </summary>
		protected override bool Supports(IBinaryCompareExpression expr)
		{
			if (!(expr is BinaryGreaterOrEqualExpression) )
			{
				return false;
			}
			BinaryGreaterOrEqualExpression  binaryOpExpr = expr as BinaryGreaterOrEqualExpression ;
			NY9TOperand conditionArgument = binaryOpExpr.Op1 as NY9TOperand;
			NY9TOperand operatorOp = binaryOpExpr.Op2 as NY9TOperand;
			return conditionArgument.NY9TType == NY9TSymbolType.REGISTER && operatorOp.NY9TType == NY9TSymbolType.REGISTER;
		}
		
		/// <summary>
		/// The order is preserved because it carries meaning: R1 &gt;= R2 and R2 &gt;= R1 are
		/// different tests.
		/// </summary>
		protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
		{
			BinaryGreaterOrEqualExpression  binaryOpExpr = expr as BinaryGreaterOrEqualExpression ;
			return new RegGreaterEqualRegCondition()
			{
				Op1 = binaryOpExpr.Op1 as NY9TOperand,
				Op2 = binaryOpExpr.Op2 as NY9TOperand
			};		
		}
		
		/// <summary>
		/// Both registers are looked up separately. The emitted arguments are Op1's page and name,
		/// Op2's page and name, and then the true path, in that order.
		/// </summary>
		public override INyasmCode Codegen(IServiceProvider provider)
		{		
			IOptionService optSvc = provider.GetService<IOptionService>();		
			IRegisterService svc = provider.GetService<IRegisterService>();
			Register op1Reg = svc.GetRegisterByName(this.Op1.RegisterValue);
			Register op2Reg = svc.GetRegisterByName(this.Op2.RegisterValue);
			
			return new NyasmCommand("Ri_GE_Rj_Label", 
				CodegenHelper.AsPageExpression(op1Reg.Page),
				CodegenHelper.AsExpression(this.Op1.RegisterValue),
				CodegenHelper.AsPageExpression(op2Reg.Page),
				CodegenHelper.AsExpression(this.Op2.RegisterValue),
				CodegenHelper.AsExpression(this.TruePath));
		}	
	}
}
