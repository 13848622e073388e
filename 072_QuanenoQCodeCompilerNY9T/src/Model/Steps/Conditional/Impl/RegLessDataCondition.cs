/*
 * Compiles a strict less-than test of a register against a number into one conditional command.
 * Supports accepts the expression and CreateInstance copies the operands unchanged. Codegen
 * resolves the register to emit its page, its name, the number and the true-path target.
 */
namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.Conditional.Impl
{

	using System;
	using Quaneno.QCode.Compiler.Model;
	using Quaneno.QCode.Compiler.NY9T.Services;
	using Quaneno.QCode.Compiler.CodeGen.Nyasm;

	class RegLessDataCondition : AbstractBinaryOperandConditionalCommand
	{
		/// <summary>
		/// Matches only a BinaryLessExpression written as register &lt; number. The reversed form 5
		/// &lt; R1 is not accepted here, because swapping the sides of &lt; would invert the test.
		/// </summary>
		protected override bool Supports(IBinaryCompareExpression expr)
		{
			if (!(expr is BinaryLessExpression) )
			{
				return false;
			}
			BinaryLessExpression   binaryOpExpr = expr as BinaryLessExpression ;
			NY9TOperand conditionArgument = binaryOpExpr.Op1 as NY9TOperand;
			NY9TOperand operatorOp = binaryOpExpr.Op2 as NY9TOperand;
			return conditionArgument.NY9TType == NY9TSymbolType.REGISTER && operatorOp.NY9TType == NY9TSymbolType.NUMBER;
		}
		
		/// <summary>
		/// Op1 is the register and Op2 the number, exactly as Supports checked them.
		/// </summary>
		protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
		{
			BinaryLessExpression  binaryOpExpr = expr as BinaryLessExpression ;
			return new RegLessDataCondition()
			{
				Op1 = binaryOpExpr.Op1 as NY9TOperand,
				Op2 = binaryOpExpr.Op2 as NY9TOperand
			};		
		}
		
		/// <summary>
		/// The register lookup supplies the page that precedes the register name in the emitted
		/// command.
		/// </summary>
		public override INyasmCode Codegen(IServiceProvider provider)
		{		
			IOptionService optSvc = provider.GetService<IOptionService>();
			IRegisterService svc = provider.GetService<IRegisterService>();	
			Register register = svc.GetRegisterByName(this.Op1.RegisterValue);
			
			return new NyasmCommand("Ri_S_Data_Label", 
				CodegenHelper.AsPageExpression(register.Page),
				CodegenHelper.AsExpression(this.Op1.RegisterValue),
				CodegenHelper.AsExpression(this.Op2.NumberValue),
				CodegenHelper.AsExpression(this.TruePath));
		}	
		
	}
}
