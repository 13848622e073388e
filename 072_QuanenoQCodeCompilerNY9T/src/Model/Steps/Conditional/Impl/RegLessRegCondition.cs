/*
 * Compiles a strict less-than test between two registers into one conditional command. Supports
 * checks that both operands are registers and CreateInstance keeps them in written order. Codegen
 * resolves both registers by name to emit each page and name, followed by the true-path target.
 */
namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.Conditional.Impl
{
	using System;
	using Quaneno.QCode.Compiler.Model;
	using Quaneno.QCode.Compiler.NY9T.Services;
	using Quaneno.QCode.Compiler.CodeGen.Nyasm;

	class RegLessRegCondition : AbstractBinaryOperandConditionalCommand
	{
		protected override bool Supports(IBinaryCompareExpression expr)
		{
			// Accepts only a BinaryLessExpression whose two operands are REGISTER.
			// Register-and-number forms are matched by RegLessDataCondition.
			if (!(expr is BinaryLessExpression) )
			{
				return false;
			}
			BinaryLessExpression   binaryOpExpr = expr as BinaryLessExpression;
			NY9TOperand conditionArgument = binaryOpExpr.Op1 as NY9TOperand;
			NY9TOperand operatorOp = binaryOpExpr.Op2 as NY9TOperand;
			return conditionArgument.NY9TType == NY9TSymbolType.REGISTER && operatorOp.NY9TType == NY9TSymbolType.REGISTER;
		}
		
		/// <summary>
		/// The left register stays in Op1. Swapping it with Op2 would reverse the comparison into
		/// R2 &lt; R1.
		/// </summary>
		protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
		{
			BinaryLessExpression  binaryOpExpr = expr as BinaryLessExpression ;
			return new RegLessRegCondition()
			{
				Op1 = binaryOpExpr.Op1 as NY9TOperand,
				Op2 = binaryOpExpr.Op2 as NY9TOperand
			};		
		}
		
		/// <summary>
		/// Both registers are resolved so that each page can be emitted ahead of its register name,
		/// keeping Op1 before Op2.
		/// </summary>
		public override INyasmCode Codegen(IServiceProvider provider)
		{		
			IOptionService optSvc = provider.GetService<IOptionService>();		
			IRegisterService svc = provider.GetService<IRegisterService>();
			Register op1Reg = svc.GetRegisterByName(this.Op1.RegisterValue);
			Register op2Reg = svc.GetRegisterByName(this.Op2.RegisterValue);
			
			return new NyasmCommand("Ri_S_Rj_Label", 
				CodegenHelper.AsPageExpression(op1Reg.Page),
				CodegenHelper.AsExpression(this.Op1.RegisterValue),
				CodegenHelper.AsPageExpression(op2Reg.Page),
				CodegenHelper.AsExpression(this.Op2.RegisterValue),
				CodegenHelper.AsExpression(this.TruePath));
		}			
	}
	
}
