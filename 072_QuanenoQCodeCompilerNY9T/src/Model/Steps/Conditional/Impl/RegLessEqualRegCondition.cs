/*
 * Compiles a less-or-equal test between two registers into one conditional command. Supports
 * requires both operands to be registers and CreateInstance keeps them in source order. Codegen
 * resolves each register by name to emit both pages and names, followed by the true-path target.
 */
namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.Conditional.Impl
{

	using System;
	using Quaneno.QCode.Compiler.Model;
	using Quaneno.QCode.Compiler.NY9T.Services;
	using Quaneno.QCode.Compiler.CodeGen.Nyasm;
	

	class RegLessEqualRegCondition : AbstractBinaryOperandConditionalCommand
	{
		/// <summary>
		/// Accepts only a BinaryLessOrEqualExpression with REGISTER on both sides. A register
		/// against a number is matched by RegLessEqualDataCondition.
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
			return conditionArgument.NY9TType == NY9TSymbolType.REGISTER && operatorOp.NY9TType == NY9TSymbolType.REGISTER;
		}
		
		/// <summary>
		/// The operands stay in written order because R1 &lt;= R2 and R2 &lt;= R1 are different
		/// conditions.
		/// </summary>
		protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
		{
			BinaryLessOrEqualExpression  binaryOpExpr = expr as BinaryLessOrEqualExpression ;
			return new RegLessEqualRegCondition()
			{
				Op1 = binaryOpExpr.Op1 as NY9TOperand,
				Op2 = binaryOpExpr.Op2 as NY9TOperand
			};		
		}
		
		/// <summary>
		/// Each register is looked up on its own. The command receives Op1's page and name, then
		/// Op2's page and name, then the true path.
		/// </summary>
		public override INyasmCode Codegen(IServiceProvider provider)
		{		
			IOptionService optSvc = provider.GetService<IOptionService>();		
			IRegisterService svc = provider.GetService<IRegisterService>();
			Register op1Reg = svc.GetRegisterByName(this.Op1.RegisterValue);
			Register op2Reg = svc.GetRegisterByName(this.Op2.RegisterValue);
			
			return new NyasmCommand("Ri_SE_Rj_Label", 
				CodegenHelper.AsPageExpression(op1Reg.Page),
				CodegenHelper.AsExpression(this.Op1.RegisterValue),
				CodegenHelper.AsPageExpression(op2Reg.Page),
				CodegenHelper.AsExpression(this.Op2.RegisterValue),
				CodegenHelper.AsExpression(this.TruePath));
		}	
	}
	
}
