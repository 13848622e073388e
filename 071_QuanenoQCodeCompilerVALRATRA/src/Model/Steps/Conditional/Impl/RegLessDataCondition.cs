/*
 * Matches a less-than test with a register on the left and a numeric literal on the right, and
 * emits one M_QCI_JmpVarLtDat macro call. Supports fixes the operand order, so CreateInstance
 * copies the operands unchanged. Codegen resolves the register's page by name and passes it with
 * the register name and the literal. CollectInformation and Validate only defer to the base class.
 */
#region Using Directives

using System;

using Quaneno.QCode.Compiler.Model;

using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;

#endregion

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.Conditional.Impl
{
	internal class RegLessDataCondition : AbstractBinaryOperandConditionalCommand
	{
		protected override bool Supports(Quaneno.QCode.Compiler.Model.IBinaryCompareExpression expr)
		{
			if (!(expr is BinaryLessExpression))
			{
				return false;
			}
			BinaryLessExpression bne = expr as BinaryLessExpression;
			// Only the register-left form is accepted. For example, r < 5 matches, but 5 < r does
			// not, and the operands are never swapped.
			return (bne.Op1.Type == SymbolType.Register) &&
					(bne.Op2.Type == SymbolType.Number);
		}

		public override IOperandCommand CreateInstance(IExpression expr)
		{
			// Operands are copied as written, because Supports already guarantees that Op1 is the
			// register and Op2 the number.
			return new RegLessDataCondition()
			{
				Op1 = (expr as BinaryLessExpression).Op1,
				Op2 = (expr as BinaryLessExpression).Op2
			};
		}

		public override void CollectInformation(IServiceProvider provider)
		{
			base.CollectInformation(provider);
		}

		public override void Validate(IErrorCollect ec, IServiceProvider provider)
		{
			base.Validate(ec, provider);
		}

		public override INyasmCode Codegen(IServiceProvider provider)
		{
			IOptionService prjSetting = provider.GetService<IOptionService>();
			IRegisterService registerService = provider.GetService<IRegisterService>();
			// Resolves the register named in Op1 to obtain the page passed to the macro.
			Register reg1 = registerService.GetRegisterByName(this.Op1.RegisterValue);

			// Uses FirmwareApi.Var4Bit and adds no trailing value after the TruePath parameter.
			return new NyasmCommand("M_QCI_JmpVarLtDat",
						new NyasmExpressionCollection()
						.Add(
							FirmwareApi.Var4Bit,
							FBG, CodegenHelper.AsExpression(reg1.Page),
							CodegenHelper.AsExpression(Op1.RegisterValue), CodegenHelper.AsExpression(Op2.NumberValue)
						)
						.Add(PathUtils.ConvertToPathParameter(provider, TruePath))
					);
		}
	}
}
