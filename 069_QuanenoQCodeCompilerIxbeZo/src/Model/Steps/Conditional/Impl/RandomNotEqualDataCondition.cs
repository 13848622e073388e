/*
 * Condition step for a not-equal test between the random keyword and a number, in either order. It
 * is normalised so that Op1 holds the keyword, and it requires the MINIMUM_F001 option. It
 * generates an M_QCI_JmpVarNeqDat command that pairs the R_SYS_Random register with the number and
 * targets TruePath.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.Conditional.Impl
{
	internal class RandomNotEqualDataCondition : AbstractBinaryOperandCondition
	{
		public override bool SupportsNY4plus
		{
			get { return true; }
		}

		protected override bool Supports(IBinaryCompareExpression expr)
		{
			if (!(expr is BinaryNotEqualExpression)) return false;
			var be = expr as BinaryNotEqualExpression;
			// The keyword match ignores case, so RANDOM and Random also qualify.
			return
				(be.Op1.Type == SymbolType.KEYWORD && string.Compare("random", be.Op1.RegisterValue, true) == 0 && be.Op2.Type == SymbolType.NUMBER) ||
				(be.Op1.Type == SymbolType.NUMBER && be.Op2.Type == SymbolType.KEYWORD && string.Compare("random", be.Op2.RegisterValue, true) == 0);
		}

		protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
		{
			var be = expr as BinaryNotEqualExpression;

			// For "5 != random", Op1 becomes random and Op2 becomes 5, so Codegen reads the number
			// from Op2.
			if (be.Op1.Type == SymbolType.KEYWORD) return new RandomNotEqualDataCondition { Op1 = be.Op1, Op2 = be.Op2 };
			return new RandomNotEqualDataCondition { Op1 = be.Op2, Op2 = be.Op1 };
		}

		public override void Validate(IErrorCollect ec, IServiceProvider provider)
		{
			base.Validate(ec, provider);
			base.Validate(ec, provider);

			IOptionService optionService = provider.GetService<IOptionService>();
			Operand targetRegister = this.Op1.Type == SymbolType.KEYWORD ? this.Op1 : this.Op2;

			// Without the option, the error points at the keyword operand's location.
			if (!optionService.IsOptionSet(OptionId.MINIMUM_F001)) {
				ec.Add(targetRegister.Location, QCodeErrorId.OptionConfigurationRequired, OptionId.MINIMUM_F001.QcText());
			}
		}

		public override INyasmCode Codegen(IServiceProvider provider)
		{
			return new NyasmCommand(
				"M_QCI_JmpVarNeqDat",
				new NyasmExpressionCollection()
					.Add
					(
						FirmwareApi.Var8Bit,
						FBG,
						CodegenHelper.AsExpression("R_SYS_Random"),
						CodegenHelper.AsExpression(Op2.NumberValue)
					)
					.Add(PathUtils.ConvertToPathParameter(provider, TruePath))
					.Add(FirmwareApi.IsRandom)
			);
		}
	}
}
