/*
 * Matches a not-equal test with a register on the left and a numeric literal on the right, and
 * emits one M_QCI_JmpVarNeqDat macro call. CreateInstance copies the operands in their written
 * order, because Supports allows only this layout. Codegen looks up the register's page by name
 * and passes it with the register name and the literal.
 */
#region Using Directives

using System;

using Quaneno.QCode.Compiler.Model;

using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;

#endregion

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.Conditional.Impl
{
	internal class RegNotEqualDataCondition : AbstractBinaryOperandConditionalCommand
	{
		protected override bool Supports(Quaneno.QCode.Compiler.Model.IBinaryCompareExpression expr)
		{
			if (!(expr is BinaryNotEqualExpression))
			{
				return false;
			}
			BinaryNotEqualExpression bne = expr as BinaryNotEqualExpression;
			// Unlike the equality form, a literal on the left is not accepted. For example, 5 != r
			// does not match.
			return (bne.Op1.Type == SymbolType.Register) &&
			   (bne.Op2.Type == SymbolType.Number);
		}

		public override IOperandCommand CreateInstance(IExpression expr)
		{
			// No normalization is needed, because Supports ensures that Op1 is the register and
			// Op2 the number.
			return new RegNotEqualDataCondition()
			{
				Op1 = (expr as BinaryNotEqualExpression).Op1,
				Op2 = (expr as BinaryNotEqualExpression).Op2
			};
		}

		public override INyasmCode Codegen(IServiceProvider provider)
		{
			IOptionService prjSetting = provider.GetService<IOptionService>();
			IRegisterService registerService = provider.GetService<IRegisterService>();
			// Resolves the Op1 register by name to obtain its page.
			Register reg1 = registerService.GetRegisterByName(this.Op1.RegisterValue);

			// Uses FirmwareApi.Var4Bit and ends with a trailing 0 after the TruePath parameter.
			return new NyasmCommand("M_QCI_JmpVarNeqDat",
				new NyasmExpressionCollection()
				.Add(
					FirmwareApi.Var4Bit, FBG, CodegenHelper.AsExpression(reg1.Page),
					CodegenHelper.AsExpression(Op1.RegisterValue),
					CodegenHelper.AsExpression(Op2.NumberValue)
				)
				.Add(PathUtils.ConvertToPathParameter(provider, TruePath))
				.Add(CodegenHelper.AsExpression(0))
			);
		}
	}
}
