/*
 * Compiles an equality test between two registers into one conditional command. Supports accepts
 * the pair and CreateInstance keeps the operands in written order. Codegen resolves both registers
 * by name so it can emit each one's page and name, followed by the true-path target.
 */
namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.Conditional.Impl
{
	using System;
	using Quaneno.QCode.Compiler.NY9T.Services;
	using Quaneno.QCode.Compiler.Model;
	using Quaneno.QCode.Compiler.CodeGen.Nyasm;
	
	class RegEqualRegCondition : AbstractBinaryOperandConditionalCommand
	{
		/// <summary>
		/// Accepts only a BinaryEqualExpression whose two operands are both REGISTER. Mixed
		/// register and number pairs are matched by RegEqualDataCondition instead.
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
			return conditionArgument.NY9TType == NY9TSymbolType.REGISTER && operatorOp.NY9TType == NY9TSymbolType.REGISTER;
		}
		
		/// <summary>
		/// No reordering is done here, since both sides have the same type.
		/// </summary>
		protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
		{
			BinaryEqualExpression binaryOpExpr = expr as BinaryEqualExpression;
			return new RegEqualRegCondition()
			{
				Op1 = binaryOpExpr.Op1 as NY9TOperand,
				Op2 = binaryOpExpr.Op2 as NY9TOperand
			};		
		}
		
		/// <summary>
		/// Each register is looked up separately. The arguments go out as Op1's page and name, then
		/// Op2's page and name, then the true path.
		/// </summary>
		public override INyasmCode Codegen(IServiceProvider provider)
		{		
			IOptionService optSvc = provider.GetService<IOptionService>();		
			IRegisterService svc = provider.GetService<IRegisterService>();	
			Register op1Reg = svc.GetRegisterByName(this.Op1.RegisterValue);
			Register op2Reg = svc.GetRegisterByName(this.Op2.RegisterValue);
			
			return new NyasmCommand("Ri_E_Rj_Label", 
				CodegenHelper.AsPageExpression(op1Reg.Page),
				CodegenHelper.AsExpression(this.Op1.RegisterValue),
				CodegenHelper.AsPageExpression(op2Reg.Page),
				CodegenHelper.AsExpression(this.Op2.RegisterValue),
				CodegenHelper.AsExpression(this.TruePath));
		}
	}
}
