/*
 * Matches a not-equal test between the system variable randoml (case-insensitive) and a numeric
 * literal, in either order, and emits one M_QCI_JmpVarNeqDat macro call. CreateInstance puts the
 * system variable in Op1, so Codegen can take the literal from Op2. Validate adds one rule to the
 * base checks: the Core project option must be set.
 */
#region Using Directives

using System;

using Quaneno.QCode.Compiler.Model;

using Quaneno.QCode.Compiler.VALRATRA.Services;

using Quaneno.QCode.Compiler.CodeGen.Nyasm;

#endregion

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.Conditional.Impl
{
	internal class RandomLNotEqualDataCondition : AbstractBinaryOperandConditionalCommand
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
			// The left operand is tried first. The right-hand form is checked only when the left
			// operand is not randoml.
			if (op1.Type == SymbolType.SYSVAR)
			{
				if (String.Compare("randoml", op1.RegisterValue, true) == 0)
				{
					return op2.Type == SymbolType.Number;
				}
			}
			if (op2.Type == SymbolType.SYSVAR)
			{
				if (String.Compare("randoml", op2.RegisterValue, true) == 0)
				{
					return op1.Type == SymbolType.Number;
				}
			}
			return false;
		}

		public override IOperandCommand CreateInstance(IExpression expr)
		{
			BinaryNotEqualExpression be = expr as BinaryNotEqualExpression;
			// This checks the type only and depends on Supports having matched. For example, 4 !=
			// randoml is stored as Op1 = randoml and Op2 = 4.
			if (be.Op1.Type == SymbolType.SYSVAR)
			{
				return new RandomLNotEqualDataCondition()
				{
					Op1 = be.Op1,
					Op2 = be.Op2
				};
			}
			return new RandomLNotEqualDataCondition()
			{
				Op1 = be.Op2,
				Op2 = be.Op1
			};
		}

		public override void Validate(IErrorCollect ec, IServiceProvider provider)
		{
			base.Validate(ec, provider);
			IOptionService prjSetting = provider.GetService<IOptionService>();
			// The system-variable operand is the error location. After CreateInstance it is Op1.
			Operand op1 = this.Op1.Type == SymbolType.SYSVAR ? this.Op1 : this.Op2;
			// Only the presence of Core is checked here, not its value.
			if (!prjSetting.IsOptionSet(OptionId.Core))
			{
				ec.Add(op1.Location, QCodeErrorId.Q0359, OptionId.Core.QcText());
				return;
			}
		}

		public override INyasmCode Codegen(IServiceProvider provider)
		{
			// Uses FirmwareApi.Var4Bit and the unoffset R_SYS_Random, like the randoml equality
			// form, but with the not-equal macro.
			return new NyasmCommand("M_QCI_JmpVarNeqDat",
				new NyasmExpressionCollection()
				.Add(
					FirmwareApi.Var4Bit, FBG, CodegenHelper.AsExpression("SYS_PAGE"),
					 CodegenHelper.AsExpression("R_SYS_Random"),
					 CodegenHelper.AsExpression(Op2.NumberValue)
				)
				.Add(PathUtils.ConvertToPathParameter(provider, TruePath))
				.Add(
					 CodegenHelper.AsExpression(1)
					)
			);
		}
	}
}
