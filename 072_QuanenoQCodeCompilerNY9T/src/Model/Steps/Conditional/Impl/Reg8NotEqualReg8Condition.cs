/*
 * Emits one NY9T command for an inequality between two 8-bit registers, targeting TruePath.
 * Supports requires REGISTER8 on both sides, and CreateInstance keeps the written order. Codegen
 * passes each register's high and low halves as page-and-name pairs, Op1 first.
 */
using System;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.Conditional.Impl
{
	class Reg8NotEqualReg8Condition : AbstractBinaryOperandConditionalCommand
	{
		protected override bool Supports (IBinaryCompareExpression expr)
		{
			if (!(expr is BinaryNotEqualExpression))
				return false;
			BinaryNotEqualExpression callTmp = (expr as BinaryNotEqualExpression);
			NY9TOperand op1 = callTmp.Op1 as NY9TOperand;
			NY9TOperand op2 = callTmp.Op2 as NY9TOperand;
			// This class and Reg8NotEqualDataCondition both take BinaryNotEqualExpression but do
			// not overlap: this one needs two registers, that one a register and a number.
			return op1.NY9TType == NY9TSymbolType.REGISTER8 && op2.NY9TType == NY9TSymbolType.REGISTER8;
		}
		protected override Quaneno.QCode.Compiler.Model.IOperandCommand CreateInstance (IBinaryCompareExpression expr)
		{
			BinaryNotEqualExpression binExpr = (expr as BinaryNotEqualExpression);
			// No swap is done, so r != s and s != r put their registers in different argument
			// positions.
			return new Reg8NotEqualReg8Condition {Op1 = binExpr.Op1 as NY9TOperand, Op2 = binExpr.Op2 as NY9TOperand};
		}
		public override INyasmCode Codegen (System.IServiceProvider provider)
		{
			IOptionService serviceOption = provider.GetService<IOptionService>();
			IRegisterService serviceRegister = provider.GetService<IRegisterService>();
			Register hLReg = serviceRegister.GetRegisterByName (Op1.RegisterValue + "l");
			Register hHReg = serviceRegister.GetRegisterByName (Op1.RegisterValue + "h");
			Register param2hLReg = serviceRegister.GetRegisterByName (Op2.RegisterValue + "l");
			Register param2hHReg = serviceRegister.GetRegisterByName (Op2.RegisterValue + "h");
			// For r != s the arguments are page(rh), rH, page(rl), rL, page(sh), sH, page(sl), sL,
			// TruePath.
			return new NyasmCommand ("Xi_NE_Xj_Label", CodegenHelper.AsPageExpression (hHReg.Page), CodegenHelper.AsExpression (Op1.RegisterValue + "H"), CodegenHelper.AsPageExpression (hLReg.Page), CodegenHelper.AsExpression (Op1.RegisterValue + "L"), CodegenHelper.AsPageExpression (param2hHReg.Page), CodegenHelper.AsExpression (Op2.RegisterValue + "H"), CodegenHelper.AsPageExpression (param2hLReg.Page), CodegenHelper.AsExpression (Op2.RegisterValue + "L"), CodegenHelper.AsExpression (TruePath));
		}
	}
}
