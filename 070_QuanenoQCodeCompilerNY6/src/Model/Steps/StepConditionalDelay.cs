/*
 * A conditional step whose true branch is a M_QCI_JmpDelay jump on a thread, with the false path's
 * code emitted after it by the base. Thread is optional, and the step is forbidden in the listed
 * event paths.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using System.Collections.Generic;

using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.Resources;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
	class StepConditionalDelay : StepConditionalBase
	{
		public StepConditionalDelay()
		{
		}

		public Operand Thread { get; set; }

		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
			base.validate(ec, provider);
			// Thread is only checked when given; IsThread reports values that are not valid thread
			// numbers.
			if (Thread != null)
				ParameterRules.Apply(
					ParameterRules.IsThread(),
					Thread).PopulateTo(ec);
		}

		public override INyasmCode codegen(IServiceProvider provider)
		{
			var col = new NyasmCodeCollection();
			// A missing Thread is emitted as the number 3.
			col.AddCode(
				new NyasmCommand("M_QCI_JmpDelay", new NyasmExpressionCollection()
				.Add(FBG, Thread == null ? CodegenHelper.AsExpression(3) : Thread.NumberValue.AsExpression())
				.Add(TruePathLabel(provider, TruePath.Text))));
			codegenFalsePath(col, provider);
			return col;
		}

		protected override IEnumerable<PathType> ForbiddenInPaths
		{
			get
			{
				return new[] {
					PathType.OnExpr,
					PathType.OnVar,
					PathType.OnKey,
					PathType.OnResume,
					PathType.OnNoKey,
					PathType.OnClick,
					PathType.OnReturnFrom,
					PathType.OnCall,
				};
			}
		}
	}
}
