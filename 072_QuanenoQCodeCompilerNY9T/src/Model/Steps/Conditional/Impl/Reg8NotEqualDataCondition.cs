/*
 * Emits one NY9T command for an 8-bit register not equal to a number, targeting TruePath. Because
 * inequality is symmetric, Supports accepts the register on either side. CreateInstance puts the
 * register in Op1 and the number in Op2, so Codegen reads the same fields for both written orders.
 */
using System;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.Conditional.Impl
{
	class Reg8NotEqualDataCondition : AbstractBinaryOperandConditionalCommand
	{
		protected override bool Supports (IBinaryCompareExpression expr)
		{
			if (!(expr is BinaryNotEqualExpression))
				return false;
			BinaryNotEqualExpression callTmp = (expr as BinaryNotEqualExpression);
			NY9TOperand op1 = callTmp.Op1 as NY9TOperand;
			NY9TOperand op2 = callTmp.Op2 as NY9TOperand;
			// && binds tighter than ||, so this is two complete alternatives: register then
			// number, or number then register.
			return op1.NY9TType == NY9TSymbolType.REGISTER8 && op2.NY9TType == NY9TSymbolType.NUMBER || op1.NY9TType == NY9TSymbolType.NUMBER && op2.NY9TType == NY9TSymbolType.REGISTER8;
		}
		protected override Quaneno.QCode.Compiler.Model.IOperandCommand CreateInstance (IBinaryCompareExpression expr)
		{
			BinaryNotEqualExpression binExpr = (expr as BinaryNotEqualExpression);
			if ((binExpr.Op1 as NY9TOperand).NY9TType == NY9TSymbolType.REGISTER8)
				return new Reg8NotEqualDataCondition {Op1 = binExpr.Op1 as NY9TOperand, Op2 = binExpr.Op2 as NY9TOperand};
			
			// Reached when Op1 is the number: 5 != r gives Op1 = r and Op2 = 5, the same instance
			// as r != 5.
			return new Reg8NotEqualDataCondition {Op1 = binExpr.Op2 as NY9TOperand, Op2 = binExpr.Op1 as NY9TOperand};
		}
		public override INyasmCode Codegen (System.IServiceProvider provider)
		{
			IOptionService serviceOption = provider.GetService<IOptionService>();
			IRegisterService serviceRegister = provider.GetService<IRegisterService>();
			Register hReg = serviceRegister.GetRegisterByName (Op1.RegisterValue + "l");
			Register lReg = serviceRegister.GetRegisterByName (Op1.RegisterValue + "h");
			// Codegen reads Op1.RegisterValue and Op2.NumberValue, so it depends on the operand
			// order set in CreateInstance.
			return new NyasmCommand ("Xi_NE_Data_Label", CodegenHelper.AsPageExpression (lReg.Page), CodegenHelper.AsExpression (Op1.RegisterValue + "H"), CodegenHelper.AsPageExpression (hReg.Page), CodegenHelper.AsExpression (Op1.RegisterValue + "L"), CodegenHelper.AsExpression (Op2.NumberValue), CodegenHelper.AsExpression (TruePath));
		}
	}
}
