/*
 * Matches a not-equal test between the system variable randomh (case-insensitive) and a numeric
 * literal, in either order, and emits one M_QCI_JmpVarNeqDat macro call. CreateInstance moves the
 * system variable into Op1, which Codegen relies on when it reads the literal from Op2. Validate
 * requires the Core project option to be set, and to be at least 16.
 */
#region Using Directives

using System;

using Quaneno.QCode.Compiler.Model;

using Quaneno.QCode.Compiler.VALRATRA.Services;

using Quaneno.QCode.Compiler.CodeGen.Nyasm;

#endregion

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.Conditional.Impl
{
	internal class RandomHNotEqualDataCondition : AbstractBinaryOperandConditionalCommand
	{
		protected override bool Supports(Quaneno.QCode.Compiler.Model.IBinaryCompareExpression expr)
		{
			if (!(expr is BinaryNotEqualExpression))
			{
				return false;
			}
			BinaryNotEqualExpression be = expr as BinaryNotEqualExpression;
			Operand op1 = be.Op1;
			Operand op2 = be.Op2;
			// The left operand is tested first. A randomh on the left settles the result by the
			// right operand's type alone, even if the right operand is randomh too.
			if (op1.Type == SymbolType.SYSVAR)
			{
				if (String.Compare("randomh", op1.RegisterValue, true) == 0)
				{
					return op2.Type == SymbolType.Number;
				}
			}
			if (op2.Type == SymbolType.SYSVAR)
			{
				if (String.Compare("randomh", op2.RegisterValue, true) == 0)
				{
					return op1.Type == SymbolType.Number;
				}
			}
			return false;
		}

		public override IOperandCommand CreateInstance(IExpression expr)
		{
			BinaryNotEqualExpression be = expr as BinaryNotEqualExpression;
			// This relies on Supports having matched. For example, 2 != randomh is stored as Op1 =
			// randomh and Op2 = 2.
			if (be.Op1.Type == SymbolType.SYSVAR)
			{
				return new RandomHNotEqualDataCondition()
				{
					Op1 = be.Op1,
					Op2 = be.Op2
				};
			}
			return new RandomHNotEqualDataCondition()
			{
				Op1 = be.Op2,
				Op2 = be.Op1
			};
		}

		public override void Validate(IErrorCollect ec, IServiceProvider provider)
		{
			base.Validate(ec, provider);
			IOptionService prjSetting = provider.GetService<IOptionService>();
			// Uses the system-variable operand as the error location. After CreateInstance this is
			// Op1.
			Operand op1 = this.Op1.Type == SymbolType.SYSVAR ? this.Op1 : this.Op2;
			// A missing Core option reports Q0359 and stops the check, because there is no value
			// to compare.
			if (!prjSetting.IsOptionSet(OptionId.Core))
			{
				ec.Add(op1.Location, QCodeErrorId.Q0359, OptionId.Core.QcText());
				return ;
			}
			// For example, a Core of 12 reports Q0427, while 16 or more reports nothing.
			if ((int)prjSetting.GetValue(OptionId.Core) < 16)
			{
				ec.Add(op1.Location, QCodeErrorId.Q0427);
			}
		}

		public override INyasmCode Codegen(IServiceProvider provider)
		{
			// Mirrors the randomh equality code with the not-equal macro: FirmwareApi.Var4Bit, the
			// address R_SYS_Random + 1, and a trailing 1.
			return new NyasmCommand("M_QCI_JmpVarNeqDat",
				new NyasmExpressionCollection()
				.Add(
					FirmwareApi.Var4Bit, FBG, CodegenHelper.AsExpression("SYS_PAGE"),
					new NyasmAddExpression(CodegenHelper.AsExpression("R_SYS_Random"),
					  CodegenHelper.AsExpression(1)),
					  CodegenHelper.AsExpression(Op2.NumberValue)
				)
				.Add(PathUtils.ConvertToPathParameter(provider, TruePath))
				.Add(
					 CodegenHelper.AsExpression(1)
					));
		}
	}
}
