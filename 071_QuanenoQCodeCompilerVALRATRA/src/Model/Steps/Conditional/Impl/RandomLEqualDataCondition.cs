/*
 * Matches an equality test between the system variable randoml (case-insensitive) and a numeric
 * literal, in either order, and emits one M_QCI_JmpVarEquDat macro call. CreateInstance normalizes
 * the operands so that Op1 is the system variable and Op2 the literal, which Codegen reads.
 * Validate requires only that the Core option is set, with no lower bound on its value.
 */
#region Using Directives

using System;

using Quaneno.QCode.Compiler.Model;

using Quaneno.QCode.Compiler.VALRATRA.Services;

using Quaneno.QCode.Compiler.CodeGen.Nyasm;

#endregion

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.Conditional.Impl
{
	internal class RandomLEqualDataCondition : AbstractBinaryOperandConditionalCommand
	{
		protected override bool Supports(Quaneno.QCode.Compiler.Model.IBinaryCompareExpression expr)
		{
			if (!(expr is BinaryEqualExpression))
			{
				return false;
			}
			BinaryEqualExpression be = expr as BinaryEqualExpression;
			Operand op1 = be.Op1;
			Operand op2 = be.Op2;
			// If randoml is on the left, the result depends only on the right operand being a
			// number. Otherwise the reversed form is tried.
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
			BinaryEqualExpression be = expr as BinaryEqualExpression;
			// This assumes Supports passed. For example, 7 == randoml becomes Op1 = randoml and
			// Op2 = 7.
			if (be.Op1.Type == SymbolType.SYSVAR)
			{
				return new RandomLEqualDataCondition()
				{
					Op1 = be.Op1,
					Op2 = be.Op2
				};
			}
			return new RandomLEqualDataCondition()
			{
				Op1 = be.Op2,
				Op2 = be.Op1
			};
		}

		public override void Validate(IErrorCollect ec, IServiceProvider provider)
		{
			base.Validate(ec, provider);
			IOptionService prjSetting = provider.GetService<IOptionService>();
			Operand op1 = this.Op1.Type == SymbolType.SYSVAR ? this.Op1 : this.Op2;
			// Reports Q0359 at the system-variable operand when Core is not set. Unlike the
			// randomh conditions, the value of Core is not compared.
			if (!prjSetting.IsOptionSet(OptionId.Core))
			{
				ec.Add(op1.Location, QCodeErrorId.Q0359, OptionId.Core.QcText());
				return;
			}
		}

		public override INyasmCode Codegen(IServiceProvider provider)
		{
			// Addresses R_SYS_Random itself, with no offset, using FirmwareApi.Var4Bit. The
			// randomh form adds 1 to the address.
			return new NyasmCommand("M_QCI_JmpVarEquDat",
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
