/*
 * Emits a single-bit test command for a register bit compared for equality with a one-bit number,
 * targeting TruePath. Supports accepts the bit on either side, CreateInstance moves the bit into
 * Op1 and the number into Op2, and Codegen picks one of two templates from the number.
 */
using System;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.Conditional.Impl
{
	class RegBitEqualDataCondition : AbstractBinaryOperandConditionalCommand
	{
		protected override bool Supports (IBinaryCompareExpression expr)
		{
			if (!(expr is BinaryEqualExpression))
				return false;
			BinaryEqualExpression callTmp = (expr as BinaryEqualExpression);
			NY9TOperand op1 = callTmp.Op1 as NY9TOperand;
			NY9TOperand op2 = callTmp.Op2 as NY9TOperand;
			// Each alternative requires the number's BitWidth to be exactly 1, so a bit compared
			// with a wider constant is not matched here.
			return op1.NY9TType == NY9TSymbolType.REGISTER_BIT && op2.NY9TType == NY9TSymbolType.NUMBER && op2.BitWidth == 1 || op1.NY9TType == NY9TSymbolType.NUMBER && op1.BitWidth == 1 && op2.NY9TType == NY9TSymbolType.REGISTER_BIT;
		}
		protected override Quaneno.QCode.Compiler.Model.IOperandCommand CreateInstance (IBinaryCompareExpression expr)
		{
			BinaryEqualExpression binExpr = (expr as BinaryEqualExpression);
			if ((binExpr.Op1 as NY9TOperand).NY9TType == NY9TSymbolType.REGISTER_BIT)
				return new RegBitEqualDataCondition {Op1 = binExpr.Op1 as NY9TOperand, Op2 = binExpr.Op2 as NY9TOperand};
			
			// A number written on the left, as in 1 == bit, is stored with the bit in Op1 and the
			// 1 in Op2.
			return new RegBitEqualDataCondition {Op1 = binExpr.Op2 as NY9TOperand, Op2 = binExpr.Op1 as NY9TOperand};
		}
		public override INyasmCode Codegen (System.IServiceProvider provider)
		{
			IOptionService serviceOption = provider.GetService<IOptionService>();
			IRegisterService serviceRegister = provider.GetService<IRegisterService>();
			// The whole register name is looked up, with no half suffix, to get the page of the
			// bit's register.
			Register hReg = serviceRegister.GetRegisterByName (Op1.RegisterValue);
			// The number is only tested against zero: zero takes Ri@n_0_Label and any other value
			// takes Ri@n_1_Label.
			if (Op2.NumberValue == 0)
				return new NyasmCommand ("Ri@n_0_Label", CodegenHelper.AsPageExpression (hReg.Page), CodegenHelper.AsExpression (Op1.RegisterValue), CodegenHelper.AsExpression (Op1.RegisterBitValue), CodegenHelper.AsExpression (TruePath));
			
			return new NyasmCommand ("Ri@n_1_Label", CodegenHelper.AsPageExpression (hReg.Page), CodegenHelper.AsExpression (Op1.RegisterValue), CodegenHelper.AsExpression (Op1.RegisterBitValue), CodegenHelper.AsExpression (TruePath));
		}
	}
}
