/*
 * Walks every macro from the macro service with a model walker and checks each conditional step,
 * reporting an empty-block error at a step whose branch has steps but no path.
 */
using System;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Paths;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY9T.Validators
{
	internal class MacroValidator : INY9TValidator
	{
		public void Validate(IErrorCollect ec, QCodeProgram prog)
		{
			var s = prog.Context.ServiceProvider.GetService<IMacroService>();
			var v = new MyVisitor
			{
				Handler = (step) =>
				{
					if (step is StepConditionalBase)
					{
						validateConditional(ec, step as StepConditionalBase);
						return;
					}
				},
			};

			foreach (var m in s.Items)
			{
				m.Accept(v);
			}
		}

		private void validateConditional(IErrorCollect ec, StepConditionalBase cond)
		{
			// A branch is flagged when its steps exist but its path is null. A branch with neither
			// passes.
			if (((cond.TruePath == null) && (cond.TrueSteps != null)) || ((cond.FalsePath == null) && (cond.FalseSteps != null)))
			{
				ec.Add(cond.Location, QCodeErrorId.EmptyConditionalStepBlockError);
			}
		}

		private class MyVisitor : QCodeModelWalker
		{
			public System.Action<Step> Handler;

			public override void VisitStep(IQCodeStep step)
			{
				base.VisitStep(step);
				// Nodes that are not a Step reach the handler as null, and the is-check there
				// skips them.
				Handler?.Invoke(step as Step);
			}
		}
	}
}
