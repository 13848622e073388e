/*
 * Emits one NY9T command for an 8-bit register less than a number, branching to TruePath. Supports
 * requires the register on the left and the number on the right. CreateInstance keeps that order,
 * and Codegen passes both register halves with their pages, followed by the number.
 */
using System;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.Conditional.Impl
{
	class Reg8LessDataCondition : AbstractBinaryOperandConditionalCommand
	{
		protected override bool Supports (IBinaryCompareExpression expr)
		{
			if (!(expr is BinaryLessExpression))
				return false;
			BinaryLessExpression callTmp = (expr as BinaryLessExpression);
			NY9TOperand op1 = callTmp.Op1 as NY9TOperand;
			NY9TOperand op2 = callTmp.Op2 as NY9TOperand;
			// Unlike the not-equal data case, the reversed form 5 < r is not accepted, because
			// CreateInstance does no operand swap.
			return op1.NY9TType == NY9TSymbolType.REGISTER8 && op2.NY9TType == NY9TSymbolType.NUMBER;
		}
		protected override Quaneno.QCode.Compiler.Model.IOperandCommand CreateInstance (IBinaryCompareExpression expr)
		{
			BinaryLessExpression binExpr = (expr as BinaryLessExpression);
			return new Reg8LessDataCondition {Op1 = binExpr.Op1 as NY9TOperand, Op2 = binExpr.Op2 as NY9TOperand};
		}
		public override INyasmCode Codegen (System.IServiceProvider provider)
		{
			IOptionService serviceOption = provider.GetService<IOptionService>();
			IRegisterService serviceRegister = provider.GetService<IRegisterService>();
			Register hReg = serviceRegister.GetRegisterByName (Op1.RegisterValue + "l");
			Register lReg = serviceRegister.GetRegisterByName (Op1.RegisterValue + "h");
			// The number goes in as a single operand after the two halves: r < 10 yields page(rh),
			// rH, page(rl), rL, 10, TruePath.
			return new NyasmCommand ("Xi_S_Data_Label", CodegenHelper.AsPageExpression (lReg.Page), CodegenHelper.AsExpression (Op1.RegisterValue + "H"), CodegenHelper.AsPageExpression (hReg.Page), CodegenHelper.AsExpression (Op1.RegisterValue + "L"), CodegenHelper.AsExpression (Op2.NumberValue), CodegenHelper.AsExpression (TruePath));
		}
	}
}
