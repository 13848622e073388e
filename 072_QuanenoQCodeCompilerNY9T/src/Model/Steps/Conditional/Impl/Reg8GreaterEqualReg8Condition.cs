/*
 * Emits one NY9T command for a greater-or-equal comparison between two 8-bit registers, with
 * TruePath as its target. Supports accepts only that shape, CreateInstance stores the operands in
 * their written order, and Codegen splits each register into high and low halves, passing each
 * half as a page expression followed by its name.
 */
using System;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.Conditional.Impl
{
	class Reg8GreaterEqualReg8Condition : AbstractBinaryOperandConditionalCommand
	{
		protected override bool Supports (IBinaryCompareExpression expr)
		{
			if (!(expr is BinaryGreaterOrEqualExpression))
				return false;
			BinaryGreaterOrEqualExpression callTmp = (expr as BinaryGreaterOrEqualExpression);
			NY9TOperand op1 = callTmp.Op1 as NY9TOperand;
			NY9TOperand op2 = callTmp.Op2 as NY9TOperand;
			return op1.NY9TType == NY9TSymbolType.REGISTER8 && op2.NY9TType == NY9TSymbolType.REGISTER8;
		}
		protected override Quaneno.QCode.Compiler.Model.IOperandCommand CreateInstance (IBinaryCompareExpression expr)
		{
			BinaryGreaterOrEqualExpression binExpr = (expr as BinaryGreaterOrEqualExpression);
			// Operand order is kept, so Op1 is the left side of >= and Op2 the right side, and r
			// >= s differs from s >= r.
			return new Reg8GreaterEqualReg8Condition {Op1 = binExpr.Op1 as NY9TOperand, Op2 = binExpr.Op2 as NY9TOperand};
		}
		public override INyasmCode Codegen (System.IServiceProvider provider)
		{
			IOptionService serviceOption = provider.GetService<IOptionService>();
			IRegisterService serviceRegister = provider.GetService<IRegisterService>();
			Register hLReg = serviceRegister.GetRegisterByName (Op1.RegisterValue + "l");
			Register hHReg = serviceRegister.GetRegisterByName (Op1.RegisterValue + "h");
			Register param2hLReg = serviceRegister.GetRegisterByName (Op2.RegisterValue + "l");
			Register param2hHReg = serviceRegister.GetRegisterByName (Op2.RegisterValue + "h");
			// Arguments follow a fixed layout, Op1 before Op2, high half before low, TruePath
			// last: for r >= s that is page(rh), rH, page(rl), rL, page(sh), sH, page(sl), sL,
			// TruePath.
			return new NyasmCommand ("Xi_GE_Xj_Label", CodegenHelper.AsPageExpression (hHReg.Page), CodegenHelper.AsExpression (Op1.RegisterValue + "H"), CodegenHelper.AsPageExpression (hLReg.Page), CodegenHelper.AsExpression (Op1.RegisterValue + "L"), CodegenHelper.AsPageExpression (param2hHReg.Page), CodegenHelper.AsExpression (Op2.RegisterValue + "H"), CodegenHelper.AsPageExpression (param2hLReg.Page), CodegenHelper.AsExpression (Op2.RegisterValue + "L"), CodegenHelper.AsExpression (TruePath));
		}
	}
}
