/*
 * Compiles a strict greater-than test between two registers into one conditional command. Supports
 * requires two register operands and CreateInstance keeps them as written. Codegen resolves both
 * registers by name and emits each page and name, followed by the true-path target.
 */
namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.Conditional.Impl
{

	using System;
	using Quaneno.QCode.Compiler.Model;
	using Quaneno.QCode.Compiler.NY9T.Services;
	using Quaneno.QCode.Compiler.CodeGen.Nyasm;

	class RegGreaterRegCondition : AbstractBinaryOperandConditionalCommand
	{
		/// <summary>
		/// Accepts only a BinaryGreaterExpression whose two operands are REGISTER. A register
		/// against a number is matched by RegGreaterDataCondition.
		/// </summary>
		protected override bool Supports(IBinaryCompareExpression expr)
		{
			if (!(expr is BinaryGreaterExpression) )
			{
				return false;
			}
			BinaryGreaterExpression  binaryOpExpr = expr as BinaryGreaterExpression;
			NY9TOperand conditionArgument = binaryOpExpr.Op1 as NY9TOperand;
			NY9TOperand operatorOp = binaryOpExpr.Op2 as NY9TOperand;
			return conditionArgument.NY9TType == NY9TSymbolType.REGISTER && operatorOp.NY9TType == NY9TSymbolType.REGISTER;
		}
		
		/// <summary>
		/// No swap takes place, so the left register stays in Op1. Exchanging them would test R2
		/// &gt; R1 instead of R1 &gt; R2.
		/// </summary>
		protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
		{
			BinaryGreaterExpression  binaryOpExpr = expr as BinaryGreaterExpression;
			return new RegGreaterRegCondition ()
			{
				Op1 = binaryOpExpr.Op1 as NY9TOperand,
				Op2 = binaryOpExpr.Op2 as NY9TOperand
			};		
		}
		
		/// <summary>
		/// Op1's page and name come before Op2's page and name in the command, which keeps the
		/// source order of the comparison.
		/// </summary>
		public override INyasmCode Codegen(IServiceProvider provider)
		{		
			IOptionService optSvc = provider.GetService<IOptionService>();		
			IRegisterService svc = provider.GetService<IRegisterService>();
			Register op1Reg = svc.GetRegisterByName(this.Op1.RegisterValue);
			Register op2Reg = svc.GetRegisterByName(this.Op2.RegisterValue);
			
			return new NyasmCommand("Ri_G_Rj_Label", 
				CodegenHelper.AsPageExpression(op1Reg.Page),
				CodegenHelper.AsExpression(this.Op1.RegisterValue),
				CodegenHelper.AsPageExpression(op2Reg.Page),
				CodegenHelper.AsExpression(this.Op2.RegisterValue),
				CodegenHelper.AsExpression(this.TruePath));
		}				
	}
}
