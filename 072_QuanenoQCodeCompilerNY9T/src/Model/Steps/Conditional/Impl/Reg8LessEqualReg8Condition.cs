/*
 * Emits one NY9T command for a less-than-or-equal comparison between two 8-bit registers,
 * targeting TruePath. Supports checks the expression type and that both operands are REGISTER8.
 * CreateInstance stores them as written, and Codegen resolves the four halves to pages and emits
 * them with the register names.
 */
using System;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.Conditional.Impl
{
	class Reg8LessEqualReg8Condition : AbstractBinaryOperandConditionalCommand
	{
		protected override bool Supports (IBinaryCompareExpression expr)
		{
			if (!(expr is BinaryLessOrEqualExpression))
				return false;
			BinaryLessOrEqualExpression callTmp = (expr as BinaryLessOrEqualExpression);
			NY9TOperand op1 = callTmp.Op1 as NY9TOperand;
			NY9TOperand op2 = callTmp.Op2 as NY9TOperand;
			// Both sides must be REGISTER8; a register compared with a number is matched by
			// Reg8LessEqualDataCondition.
			return op1.NY9TType == NY9TSymbolType.REGISTER8 && op2.NY9TType == NY9TSymbolType.REGISTER8;
		}
		protected override Quaneno.QCode.Compiler.Model.IOperandCommand CreateInstance (IBinaryCompareExpression expr)
		{
			BinaryLessOrEqualExpression binExpr = (expr as BinaryLessOrEqualExpression);
			// Keeping the written order matters because <= is not symmetric: r <= s and s <= r
			// produce different commands.
			return new Reg8LessEqualReg8Condition {Op1 = binExpr.Op1 as NY9TOperand, Op2 = binExpr.Op2 as NY9TOperand};
		}
		public override INyasmCode Codegen (System.IServiceProvider provider)
		{
			IOptionService serviceOption = provider.GetService<IOptionService>();
			IRegisterService serviceRegister = provider.GetService<IRegisterService>();
			Register hLReg = serviceRegister.GetRegisterByName (Op1.RegisterValue + "l");
			Register hHReg = serviceRegister.GetRegisterByName (Op1.RegisterValue + "h");
			Register param2hLReg = serviceRegister.GetRegisterByName (Op2.RegisterValue + "l");
			Register param2hHReg = serviceRegister.GetRegisterByName (Op2.RegisterValue + "h");
			// Each register contributes four arguments (high page, name + "H", low page, name +
			// "L"), and TruePath follows them.
			return new NyasmCommand ("Xi_SE_Xj_Label", CodegenHelper.AsPageExpression (hHReg.Page), CodegenHelper.AsExpression (Op1.RegisterValue + "H"), CodegenHelper.AsPageExpression (hLReg.Page), CodegenHelper.AsExpression (Op1.RegisterValue + "L"), CodegenHelper.AsPageExpression (param2hHReg.Page), CodegenHelper.AsExpression (Op2.RegisterValue + "H"), CodegenHelper.AsPageExpression (param2hLReg.Page), CodegenHelper.AsExpression (Op2.RegisterValue + "L"), CodegenHelper.AsExpression (TruePath));
		}
	}
}
