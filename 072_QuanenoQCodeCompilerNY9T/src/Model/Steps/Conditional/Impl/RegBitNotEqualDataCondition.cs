/*
 * Emits a single-bit test command for a register bit compared for inequality with a one-bit
 * number, targeting TruePath. Supports accepts the bit on either side, and CreateInstance makes
 * Op1 the bit. Codegen selects the template for the opposite bit value, since bit != 0 holds
 * exactly when the bit is 1.
 */
using System;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.Conditional.Impl
{
	class RegBitNotEqualDataCondition : AbstractBinaryOperandConditionalCommand
	{
		protected override bool Supports (IBinaryCompareExpression expr)
		{
			if (!(expr is BinaryNotEqualExpression))
				return false;
			BinaryNotEqualExpression callTmp = (expr as BinaryNotEqualExpression);
			NY9TOperand op1 = callTmp.Op1 as NY9TOperand;
			NY9TOperand op2 = callTmp.Op2 as NY9TOperand;
			return op1.NY9TType == NY9TSymbolType.REGISTER_BIT && op2.NY9TType == NY9TSymbolType.NUMBER && op2.BitWidth == 1 || op1.NY9TType == NY9TSymbolType.NUMBER && op1.BitWidth == 1 && op2.NY9TType == NY9TSymbolType.REGISTER_BIT;
		}
		protected override Quaneno.QCode.Compiler.Model.IOperandCommand CreateInstance (IBinaryCompareExpression expr)
		{
			BinaryNotEqualExpression binExpr = (expr as BinaryNotEqualExpression);
			if ((binExpr.Op1 as NY9TOperand).NY9TType == NY9TSymbolType.REGISTER_BIT)
				return new RegBitNotEqualDataCondition {Op1 = binExpr.Op1 as NY9TOperand, Op2 = binExpr.Op2 as NY9TOperand};
			
			// With the number on the left, as in 0 != bit, the operands are swapped so Codegen
			// still finds the bit in Op1.
			return new RegBitNotEqualDataCondition {Op1 = binExpr.Op2 as NY9TOperand, Op2 = binExpr.Op1 as NY9TOperand};
		}
		public override INyasmCode Codegen (System.IServiceProvider provider)
		{
			IOptionService serviceOption = provider.GetService<IOptionService>();
			IRegisterService serviceRegister = provider.GetService<IRegisterService>();
			Register hReg = serviceRegister.GetRegisterByName (Op1.RegisterValue);
			// The templates are inverted relative to RegBitEqualDataCondition: bit != 0 emits the
			// same command as bit == 1, and bit != 1 the same as bit == 0.
			if (Op2.NumberValue == 0)
				return new NyasmCommand ("Ri@n_1_Label", CodegenHelper.AsPageExpression (hReg.Page), CodegenHelper.AsExpression (Op1.RegisterValue), CodegenHelper.AsExpression (Op1.RegisterBitValue), CodegenHelper.AsExpression (TruePath));
			
			return new NyasmCommand ("Ri@n_0_Label", CodegenHelper.AsPageExpression (hReg.Page), CodegenHelper.AsExpression (Op1.RegisterValue), CodegenHelper.AsExpression (Op1.RegisterBitValue), CodegenHelper.AsExpression (TruePath));
		}
	}
}
