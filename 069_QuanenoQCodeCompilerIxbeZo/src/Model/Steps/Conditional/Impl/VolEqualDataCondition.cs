/*
 * Condition step for an equality test between the vol keyword and a number, in either order,
 * normalised so that Op1 is the keyword. It generates M_QCI_JmpVolEquDat with the number and
 * TruePath. It also marks itself forbidden in background and interrupt dataset paths that the
 * selected body supports.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.Conditional.Impl
{
	internal class VolEqualDataCondition : AbstractBinaryOperandCondition, IUsageRestrictedStep
	{
		public override bool SupportsNY4plus
		{
			get { return true; }
		}

		protected override bool Supports(IBinaryCompareExpression expr)
		{
			if (!(expr is BinaryEqualExpression)) return false;
			var be = expr as BinaryEqualExpression;
			return
				(be.Op1.Type == SymbolType.KEYWORD && string.Compare("vol", be.Op1.RegisterValue, true) == 0 && be.Op2.Type == SymbolType.NUMBER) ||
				(be.Op1.Type == SymbolType.NUMBER && be.Op2.Type == SymbolType.KEYWORD && string.Compare("vol", be.Op2.RegisterValue, true) == 0);
		}

		protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
		{
			var be = expr as BinaryEqualExpression;

			// Swaps the operands when the number came first, so Op2 carries the number for
			// Codegen.
			if (be.Op1.Type == SymbolType.KEYWORD) return new VolEqualDataCondition { Op1 = be.Op1, Op2 = be.Op2 };
			return new VolEqualDataCondition { Op1 = be.Op2, Op2 = be.Op1 };
		}

		public override INyasmCode Codegen(IServiceProvider provider)
		{
			return new NyasmCommand(
				"M_QCI_JmpVolEquDat",
				new NyasmExpressionCollection()
					.Add
					(
						FBG,
						CodegenHelper.AsExpression(Op2.NumberValue)
					)
					.Add(PathUtils.ConvertToPathParameter(provider, TruePath))
			);
		}

		public bool IsForbiddenIn(IQCodePath path, IServiceProvider provider)
		{
			// QCodeBgPath does not derive from QCodePath, so those background path objects return
			// false here; for QCodePath instances only the parsed name decides.
			if (!(path is QCodePath)) return false;

			IOptionService optionService = provider.GetService<IOptionService>();

			PathType name = PathTypeUtil.ParsePathType(path.Name);

			// A path type the selected body does not support is never reported as forbidden.
			if (!PathTypeUtil.Supports(name, optionService.Body.Id)) return false;

			return
				name == PathType.BG_PATH ||
				name == PathType.BG_PATH1 ||
				name == PathType.BG_PATH2 ||
				name == PathType.BG_PATH3 ||
				name == PathType.INTERRUPT_IR_DATASET ||
				name == PathType.INTERRUPT_MOTION_DATASET ||
				name == PathType.INTERRUPT_SWEEL_DATASET
				;
		}
	}
}
