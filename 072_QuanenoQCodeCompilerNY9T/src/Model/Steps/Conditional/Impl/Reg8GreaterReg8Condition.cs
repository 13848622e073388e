/*
 * Emits one NY9T command for a strict greater-than comparison between two 8-bit registers, with
 * TruePath as its target. It uses the same Supports, CreateInstance and Codegen sequence as the
 * other register-to-register conditions, differing only in the expression type it accepts and the
 * template name it emits.
 */
using System;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.Conditional.Impl
{
	class Reg8GreaterReg8Condition : AbstractBinaryOperandConditionalCommand
	{
		protected override bool Supports (IBinaryCompareExpression expr)
		{
			// Only BinaryGreaterExpression is matched, so >= with the same operands is handled by
			// Reg8GreaterEqualReg8Condition.
			if (!(expr is BinaryGreaterExpression))
				return false;
			BinaryGreaterExpression callTmp = (expr as BinaryGreaterExpression);
			NY9TOperand op1 = callTmp.Op1 as NY9TOperand;
			NY9TOperand op2 = callTmp.Op2 as NY9TOperand;
			return op1.NY9TType == NY9TSymbolType.REGISTER8 && op2.NY9TType == NY9TSymbolType.REGISTER8;
		}
		protected override Quaneno.QCode.Compiler.Model.IOperandCommand CreateInstance (IBinaryCompareExpression expr)
		{
			BinaryGreaterExpression binExpr = (expr as BinaryGreaterExpression);
			return new Reg8GreaterReg8Condition {Op1 = binExpr.Op1 as NY9TOperand, Op2 = binExpr.Op2 as NY9TOperand};
		}
		public override INyasmCode Codegen (System.IServiceProvider provider)
		{
			IOptionService serviceOption = provider.GetService<IOptionService>();
			IRegisterService serviceRegister = provider.GetService<IRegisterService>();
			// Each register is resolved twice, once per half, by appending "l" and "h" to its
			// name, and only the Page of each result is used.
			Register hLReg = serviceRegister.GetRegisterByName (Op1.RegisterValue + "l");
			Register hHReg = serviceRegister.GetRegisterByName (Op1.RegisterValue + "h");
			Register param2hLReg = serviceRegister.GetRegisterByName (Op2.RegisterValue + "l");
			Register param2hHReg = serviceRegister.GetRegisterByName (Op2.RegisterValue + "h");
			// Same layout as the >= case: Op1 halves before Op2 halves, the high half before the
			// low, and TruePath last.
			return new NyasmCommand ("Xi_G_Xj_Label", CodegenHelper.AsPageExpression (hHReg.Page), CodegenHelper.AsExpression (Op1.RegisterValue + "H"), CodegenHelper.AsPageExpression (hLReg.Page), CodegenHelper.AsExpression (Op1.RegisterValue + "L"), CodegenHelper.AsPageExpression (param2hHReg.Page), CodegenHelper.AsExpression (Op2.RegisterValue + "H"), CodegenHelper.AsPageExpression (param2hLReg.Page), CodegenHelper.AsExpression (Op2.RegisterValue + "L"), CodegenHelper.AsExpression (TruePath));
		}
	}
}
