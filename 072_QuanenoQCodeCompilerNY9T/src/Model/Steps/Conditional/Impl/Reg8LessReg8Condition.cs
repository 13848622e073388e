/*
 * Emits one NY9T command for a strict less-than comparison between two 8-bit registers, targeting
 * TruePath. Supports matches BinaryLessExpression with REGISTER8 on both sides. CreateInstance
 * keeps the operands in written order, and Codegen turns each register into its two halves and
 * their pages.
 */
using System;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.Conditional.Impl
{
	class Reg8LessReg8Condition : AbstractBinaryOperandConditionalCommand
	{
		protected override bool Supports (IBinaryCompareExpression expr)
		{
			if (!(expr is BinaryLessExpression))
				return false;
			BinaryLessExpression callTmp = (expr as BinaryLessExpression);
			NY9TOperand op1 = callTmp.Op1 as NY9TOperand;
			NY9TOperand op2 = callTmp.Op2 as NY9TOperand;
			// A BinaryLessExpression with a number on the right fails here and is matched by
			// Reg8LessDataCondition.
			return op1.NY9TType == NY9TSymbolType.REGISTER8 && op2.NY9TType == NY9TSymbolType.REGISTER8;
		}
		protected override Quaneno.QCode.Compiler.Model.IOperandCommand CreateInstance (IBinaryCompareExpression expr)
		{
			BinaryLessExpression binExpr = (expr as BinaryLessExpression);
			return new Reg8LessReg8Condition {Op1 = binExpr.Op1 as NY9TOperand, Op2 = binExpr.Op2 as NY9TOperand};
		}
		public override INyasmCode Codegen (System.IServiceProvider provider)
		{
			IOptionService serviceOption = provider.GetService<IOptionService>();
			IRegisterService serviceRegister = provider.GetService<IRegisterService>();
			// Four lookups are made, two per register, with "l" and "h" appended; for s as Op2
			// they are "sl" and "sh".
			Register hLReg = serviceRegister.GetRegisterByName (Op1.RegisterValue + "l");
			Register hHReg = serviceRegister.GetRegisterByName (Op1.RegisterValue + "h");
			Register param2hLReg = serviceRegister.GetRegisterByName (Op2.RegisterValue + "l");
			Register param2hHReg = serviceRegister.GetRegisterByName (Op2.RegisterValue + "h");
			// The argument layout matches the other register-to-register conditions; only the
			// template name differs.
			return new NyasmCommand ("Xi_S_Xj_Label", CodegenHelper.AsPageExpression (hHReg.Page), CodegenHelper.AsExpression (Op1.RegisterValue + "H"), CodegenHelper.AsPageExpression (hLReg.Page), CodegenHelper.AsExpression (Op1.RegisterValue + "L"), CodegenHelper.AsPageExpression (param2hHReg.Page), CodegenHelper.AsExpression (Op2.RegisterValue + "H"), CodegenHelper.AsPageExpression (param2hLReg.Page), CodegenHelper.AsExpression (Op2.RegisterValue + "L"), CodegenHelper.AsExpression (TruePath));
		}
	}
}
