/*
 * Matches an equality test between two registers and emits one M_QCI_JmpVarEquVar macro call. The
 * operands keep their written order. Codegen resolves each register by name through the register
 * service to obtain its page. It then passes each page followed by that register's name, and
 * finally the TruePath parameter.
 */
#region Using Directives

using System;

using Quaneno.QCode.Compiler.Model;

using Quaneno.QCode.Compiler.CodeGen.Nyasm;

using Quaneno.QCode.Compiler.VALRATRA.Services;

#endregion

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.Conditional.Impl
{
	internal class RegEqualRegCondition : AbstractBinaryOperandConditionalCommand
	{
		protected override bool Supports(Quaneno.QCode.Compiler.Model.IBinaryCompareExpression expr)
		{
			if (!(expr is BinaryEqualExpression))
			{
				return false;
			}
			BinaryEqualExpression be = expr as BinaryEqualExpression;
			// Only register == register matches. A register against a number is handled by the
			// data form.
			return (be.Op1.Type == SymbolType.Register) &&
					(be.Op2.Type == SymbolType.Register);
		}

		public override IOperandCommand CreateInstance(IExpression expr)
		{
			BinaryEqualExpression be = expr as BinaryEqualExpression;
			// No swap is done, because both operands are registers.
			return new RegEqualRegCondition()
			{
				Op1 = be.Op1,
				Op2 = be.Op2
			};
		}

		public override INyasmCode Codegen(IServiceProvider provider)
		{
			IOptionService prjSetting = provider.GetService<IOptionService>();
			IRegisterService registerService = provider.GetService<IRegisterService>();
			// Each operand is looked up separately, so each register carries its own page into the
			// macro.
			Register reg1 = registerService.GetRegisterByName(this.Op1.RegisterValue);
			Register reg2 = registerService.GetRegisterByName(this.Op2.RegisterValue);

			// Passes 0 as the first argument and adds no trailing value after the TruePath
			// parameter.
			return new NyasmCommand("M_QCI_JmpVarEquVar",
						new NyasmExpressionCollection()
						.Add(
							  CodegenHelper.AsExpression(0), FBG, CodegenHelper.AsExpression(reg1.Page),
							  CodegenHelper.AsExpression(Op1.RegisterValue),
							  CodegenHelper.AsExpression(reg2.Page),
							  CodegenHelper.AsExpression(Op2.RegisterValue)
						)
						.Add(PathUtils.ConvertToPathParameter(provider, TruePath))
					);
		}
	}
}
