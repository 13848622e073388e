/*
 * Builds a StepWhileVarCompare for a while loop whose condition is a binary operator over exactly
 * two primitive operands, and returns null otherwise. The first primitive becomes Lhs and the last
 * becomes Rhs, each converted through StepCreatorUtil.CreateOperand and NY9TOperandConverter. The
 * body steps are built one by one with the shared PathStepBuilder and wrapped in a StepSetMacro.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;

namespace Quaneno.QCode.Compiler.NY9T.Builders.LoopStepCreators
{
	class BinaryCompareWhileStepCreator : WhileStepCreatorBase
	{
		private PathStepBuilder _stepBuilder;
		public BinaryCompareWhileStepCreator(PathStepBuilder stepBuilder)
		{
			_stepBuilder = stepBuilder;
		}

		protected override IWhileStep CreateStep(IEnumerable<IStep> steps, IExpression condition)
		{
			BinaryOperatorExpression bexp;
			if ((bexp = condition as BinaryOperatorExpression) == null) return null;

			var prims = bexp.Expressions.OfType<PrimitiveExpression>();
			if (prims.Count() != 2) return null;

			var opid = bexp.Id;
			var lhs = prims.First();
			var rhs = prims.Last();

			var step = new StepWhileVarCompare
			{
				Lhs = NY9TOperandConverter.Convert(StepCreatorUtil.CreateOperand(lhs)),
				Rhs = NY9TOperandConverter.Convert(StepCreatorUtil.CreateOperand(rhs))
			};

			switch (opid)
			{
				case OperatorId.EQUAL: step.Op = ConditionalOpType.EQUAL; break;
				case OperatorId.NOT_EQUAL: step.Op = ConditionalOpType.NOT_EQUAL; break; 	
				case OperatorId.GT: step.Op = ConditionalOpType.GT; break;					
				case OperatorId.GTE: step.Op = ConditionalOpType.GTE; break;					
				case OperatorId.LT: step.Op = ConditionalOpType.LT; break;						
				case OperatorId.LTE: step.Op = ConditionalOpType.LTE; break;					
				// Only the six comparison operators map to ConditionalOpType; any other operator,
				// for example an arithmetic one, rejects the condition.
				default: return null;
			}

			var sub_step = new StepSetMacro();
			foreach (var step_part in steps)
				sub_step.Steps.Add(_stepBuilder.BuildStep(step_part));
			step.Step = sub_step;

			return step;
		}
	}
}
