/*
 * Matches an equality test between a register and a numeric literal, in either order, and emits
 * one M_QCI_JmpVarEquDat macro call. CreateInstance moves the register into Op1. Codegen looks up
 * that register by name to get its page, then builds the macro arguments with the literal taken
 * from Op2.
 */
#region Using Directives

using System;

using Quaneno.QCode.Compiler.Model;

using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;

#endregion

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.Conditional.Impl
{
	internal class RegEqualDataCondition : AbstractBinaryOperandConditionalCommand
	{
		protected override bool Supports(Quaneno.QCode.Compiler.Model.IBinaryCompareExpression expr)
		{
			if (!(expr is BinaryEqualExpression))
			{
				return false;
			}
			BinaryEqualExpression be = expr as BinaryEqualExpression;
			// Both operand orders are accepted. Two registers or two numbers do not match.
			return ((be.Op1.Type == SymbolType.Register) && (be.Op2.Type == SymbolType.Number))
				|| ((be.Op1.Type == SymbolType.Number) && (be.Op2.Type == SymbolType.Register));
		}

		public override IOperandCommand CreateInstance(IExpression expr)
		{
			BinaryEqualExpression be = expr as BinaryEqualExpression;
			// For example, 5 == r becomes Op1 = r and Op2 = 5, so that Codegen can read the
			// register name from Op1.
			if (be.Op1.Type == SymbolType.Register)
			{
				return new RegEqualDataCondition()
				{
					Op1 = be.Op1,
					Op2 = be.Op2
				};
			}
			return new RegEqualDataCondition()
			{
				Op1 = be.Op2,
				Op2 = be.Op1
			};
		}

		public override INyasmCode Codegen(IServiceProvider provider)
		{
			IOptionService prjSetting = provider.GetService<IOptionService>();
			IRegisterService registerService = provider.GetService<IRegisterService>();
			// The register's Page is needed as a macro argument, so the name must resolve through
			// the register service.
			Register reg1 = registerService.GetRegisterByName(this.Op1.RegisterValue);

			NyasmExpressionCollection exprs = new NyasmExpressionCollection();
			// The first argument is 0 here, and the register name is passed as an identifier
			// expression. The trailing 0 is added after the TruePath parameter.
			exprs.Add(
				 CodegenHelper.AsExpression(0), FBG, CodegenHelper.AsExpression(reg1.Page),
				   new NyasmIdentifierExpression(Op1.RegisterValue), CodegenHelper.AsExpression(Op2.NumberValue)
			 );
			exprs.Add(
				PathUtils.ConvertToPathParameter(provider, TruePath)
				  );
			exprs.Add(
				   CodegenHelper.AsExpression(0)
				  );

			return new NyasmCommand("M_QCI_JmpVarEquDat",
				exprs
				);
		}
	}
}
