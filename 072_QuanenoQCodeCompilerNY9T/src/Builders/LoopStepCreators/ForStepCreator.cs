/*
 * Builds the for-loop step. The loop variable, start, end and increment operands are each
 * converted with NY9TOperandConverter, and every body step is built through the shared
 * PathStepBuilder into one StepSetMacro assigned as the loop body.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;

namespace Quaneno.QCode.Compiler.NY9T.Builders.LoopStepCreators
{
	class ForStepCreator : ForStepCreatorBase
	{
		private PathStepBuilder _stepBuilder;
		public ForStepCreator(PathStepBuilder builder)
		{
			_stepBuilder = builder;
		}

		protected override IForStep CreateStep(Operand op, Operand start, Operand end, Operand increment, IEnumerable<IStep> steps)
		{
			var step = new StepFor();
			step.Op = NY9TOperandConverter.Convert(op);
			step.Start = NY9TOperandConverter.Convert(start);
			step.End = NY9TOperandConverter.Convert(end);
			step.Increment = NY9TOperandConverter.Convert(increment);

			// An empty body still gets an empty macro here rather than a null Step.
			var sub_step = new StepSetMacro();
			foreach (var step_part in steps)
				sub_step.Steps.Add(_stepBuilder.BuildStep(step_part));
			step.Step = sub_step;

			return step;
		}
	}
}
