/*
 * Matches a not-equal test between two registers and emits one M_QCI_JmpVarNeqVar macro call.
 * Operands keep their written order. Codegen resolves both registers through the register service
 * so that each page can precede its register name in the argument list, followed by the TruePath
 * parameter.
 */
#region Using Directives

using System;

using Quaneno.QCode.Compiler.Model;

using Quaneno.QCode.Compiler.CodeGen.Nyasm;

using Quaneno.QCode.Compiler.VALRATRA.Services;

#endregion

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.Conditional.Impl
{
	internal class RegNotEqualRegCondition : AbstractBinaryOperandConditionalCommand
	{
		protected override bool Supports(Quaneno.QCode.Compiler.Model.IBinaryCompareExpression expr)
		{
			if (!(expr is BinaryNotEqualExpression))
			{
				return false;
			}
			BinaryNotEqualExpression bne = expr as BinaryNotEqualExpression;
			// Only register != register matches. A register against a number is handled by the
			// data form.
			return (bne.Op1.Type == SymbolType.Register) &&
				(bne.Op2.Type == SymbolType.Register);
		}

		public override IOperandCommand CreateInstance(IExpression expr)
		{
			// Both operands are registers, so they are copied in written order without a swap.
			return new RegNotEqualRegCondition()
			{
				Op1 = (expr as BinaryNotEqualExpression).Op1,
				Op2 = (expr as BinaryNotEqualExpression).Op2
			};
		}
		public override INyasmCode Codegen(IServiceProvider provider)
		{
			IOptionService prjSetting = provider.GetService<IOptionService>();
			IRegisterService registerService = provider.GetService<IRegisterService>();
			// Each register is resolved separately, so each one passes its own page.
			Register reg1 = registerService.GetRegisterByName(this.Op1.RegisterValue);
			Register reg2 = registerService.GetRegisterByName(this.Op2.RegisterValue);

			// Passes FirmwareApi.Var4Bit as the first argument, where the equal-register form
			// passes 0, and adds no trailing value.
			return new NyasmCommand("M_QCI_JmpVarNeqVar",
						new NyasmExpressionCollection()
						.Add(
							FirmwareApi.Var4Bit, FBG, CodegenHelper.AsExpression(reg1.Page), CodegenHelper.AsExpression(Op1.RegisterValue),
							CodegenHelper.AsExpression(reg2.Page), CodegenHelper.AsExpression(Op2.RegisterValue)
						)
						.Add(PathUtils.ConvertToPathParameter(provider, TruePath))
					);
		}
	}
}
