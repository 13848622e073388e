/*
 * Turns a greater-or-equal comparison of an 8-bit register, on the left, against a number, on the
 * right, into one NY9T assembly command whose last operand is TruePath. Supports screens the
 * expression, CreateInstance copies its operands into a new instance, and Codegen reads them back
 * to build the command.
 */
using System;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.Conditional.Impl
{
	class Reg8GreaterEqualDataCondition : AbstractBinaryOperandConditionalCommand
	{
		protected override bool Supports (IBinaryCompareExpression expr)
		{
			// Only greater-or-equal expressions qualify, and a number on the left, as in 5 >= r,
			// is not accepted because no operand swap is done.
			if (!(expr is BinaryGreaterOrEqualExpression))
				return false;
			BinaryGreaterOrEqualExpression callTmp = (expr as BinaryGreaterOrEqualExpression);
			NY9TOperand op1 = callTmp.Op1 as NY9TOperand;
			NY9TOperand op2 = callTmp.Op2 as NY9TOperand;
			return op1.NY9TType == NY9TSymbolType.REGISTER8 && op2.NY9TType == NY9TSymbolType.NUMBER;
		}
		protected override Quaneno.QCode.Compiler.Model.IOperandCommand CreateInstance (IBinaryCompareExpression expr)
		{
			BinaryGreaterOrEqualExpression binExpr = (expr as BinaryGreaterOrEqualExpression);
			return new Reg8GreaterEqualDataCondition {Op1 = binExpr.Op1 as NY9TOperand, Op2 = binExpr.Op2 as NY9TOperand};
		}
		public override INyasmCode Codegen (System.IServiceProvider provider)
		{
			IOptionService serviceOption = provider.GetService<IOptionService>();
			IRegisterService serviceRegister = provider.GetService<IRegisterService>();
			// The name gets lower-case suffixes for the lookups, which are used only for each
			// half's page, while upper-case suffixes go into the operands: for register r, "rl"
			// and "rh" are looked up and "rH" and "rL" are emitted.
			Register hReg = serviceRegister.GetRegisterByName (Op1.RegisterValue + "l");
			Register lReg = serviceRegister.GetRegisterByName (Op1.RegisterValue + "h");
			return new NyasmCommand ("Xi_GE_Data_Label", CodegenHelper.AsPageExpression (lReg.Page), CodegenHelper.AsExpression (Op1.RegisterValue + "H"), CodegenHelper.AsPageExpression (hReg.Page), CodegenHelper.AsExpression (Op1.RegisterValue + "L"), CodegenHelper.AsExpression (Op2.NumberValue), CodegenHelper.AsExpression (TruePath));
		}
	}
}
