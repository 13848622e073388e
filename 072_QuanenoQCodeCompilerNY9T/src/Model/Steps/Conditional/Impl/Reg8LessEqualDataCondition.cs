/*
 * Emits one NY9T command for an 8-bit register less than or equal to a number, branching to
 * TruePath. Supports accepts only the register on the left and the number on the right.
 * CreateInstance copies the operands unchanged, and Codegen emits both register halves with their
 * pages and then the number.
 */
using System;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.Conditional.Impl
{
	class Reg8LessEqualDataCondition : AbstractBinaryOperandConditionalCommand
	{
		protected override bool Supports (IBinaryCompareExpression expr)
		{
			if (!(expr is BinaryLessOrEqualExpression))
				return false;
			BinaryLessOrEqualExpression callTmp = (expr as BinaryLessOrEqualExpression);
			NY9TOperand op1 = callTmp.Op1 as NY9TOperand;
			NY9TOperand op2 = callTmp.Op2 as NY9TOperand;
			return op1.NY9TType == NY9TSymbolType.REGISTER8 && op2.NY9TType == NY9TSymbolType.NUMBER;
		}
		protected override Quaneno.QCode.Compiler.Model.IOperandCommand CreateInstance (IBinaryCompareExpression expr)
		{
			BinaryLessOrEqualExpression binExpr = (expr as BinaryLessOrEqualExpression);
			// No swap is done here, so Codegen can read Op1.RegisterValue and Op2.NumberValue
			// directly.
			return new Reg8LessEqualDataCondition {Op1 = binExpr.Op1 as NY9TOperand, Op2 = binExpr.Op2 as NY9TOperand};
		}
		public override INyasmCode Codegen (System.IServiceProvider provider)
		{
			IOptionService serviceOption = provider.GetService<IOptionService>();
			IRegisterService serviceRegister = provider.GetService<IRegisterService>();
			// The variable filled by the "l" lookup supplies the page for the "L" operand, and the
			// one filled by "h" supplies the page for "H".
			Register hReg = serviceRegister.GetRegisterByName (Op1.RegisterValue + "l");
			Register lReg = serviceRegister.GetRegisterByName (Op1.RegisterValue + "h");
			return new NyasmCommand ("Xi_SE_Data_Label", CodegenHelper.AsPageExpression (lReg.Page), CodegenHelper.AsExpression (Op1.RegisterValue + "H"), CodegenHelper.AsPageExpression (hReg.Page), CodegenHelper.AsExpression (Op1.RegisterValue + "L"), CodegenHelper.AsExpression (Op2.NumberValue), CodegenHelper.AsExpression (TruePath));
		}
	}
}
