/*
 * Compiles an inequality test between two registers into one conditional command. Supports
 * requires two register operands and CreateInstance keeps them as written. Codegen resolves both
 * registers by name to emit each one's page and name, followed by the true-path target.
 */
namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.Conditional.Impl
{

	using System;
	using Quaneno.QCode.Compiler.Model;
	using Quaneno.QCode.Compiler.NY9T.Services;
	using Quaneno.QCode.Compiler.CodeGen.Nyasm;
	

	class RegNotEqualRegCondition : AbstractBinaryOperandConditionalCommand
	{
		/// <summary>
		/// Accepts only a BinaryNotEqualExpression with REGISTER on both sides. A register against
		/// a number is matched by RegNotEqualDataCondition.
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
			return conditionArgument.NY9TType == NY9TSymbolType.REGISTER && operatorOp.NY9TType == NY9TSymbolType.REGISTER;
		}
		
		/// <summary>
		/// No reordering is done, so Op1 is the left register and Op2 the right one.
		/// </summary>
		protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
		{
			BinaryNotEqualExpression  binaryOpExpr = expr as BinaryNotEqualExpression ;
			return new RegNotEqualRegCondition()
			{
				Op1 = binaryOpExpr.Op1 as NY9TOperand,
				Op2 = binaryOpExpr.Op2 as NY9TOperand
			};		
		}
		
		/// <summary>
		/// Each register is looked up separately. The arguments go out as Op1's page and name,
		/// Op2's page and name, and then the true path.
		/// </summary>
		public override INyasmCode Codegen(IServiceProvider provider)
		{		
			IOptionService optSvc = provider.GetService<IOptionService>();		
			IRegisterService svc = provider.GetService<IRegisterService>();
			Register op1Reg = svc.GetRegisterByName(this.Op1.RegisterValue);
			Register op2Reg = svc.GetRegisterByName(this.Op2.RegisterValue);
			
			return new NyasmCommand("Ri_NE_Rj_Label", 
				CodegenHelper.AsPageExpression(op1Reg.Page),
				CodegenHelper.AsExpression(this.Op1.RegisterValue),
				CodegenHelper.AsPageExpression(op2Reg.Page),
				CodegenHelper.AsExpression(this.Op2.RegisterValue),
				CodegenHelper.AsExpression(this.TruePath));
		}			
	}	
}
