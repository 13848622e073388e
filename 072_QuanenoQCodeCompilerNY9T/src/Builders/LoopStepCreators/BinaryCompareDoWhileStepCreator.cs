/*
 * Builds a StepDoWhileVarCompare for a do-while loop whose condition compares two primitive
 * operands, and returns null for any other condition. Each operand goes through
 * StepCreatorUtil.CreateOperand and then NY9TOperandConverter. The syntax operator maps one-to-one
 * onto ConditionalOpType. Every body step is built by the shared PathStepBuilder into a
 * StepSetMacro that becomes the loop body.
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
	class BinaryCompareDoWhileStepCreator : DoWhileStepCreatorBase
	{
		private PathStepBuilder _stepBuilder;
		public BinaryCompareDoWhileStepCreator(PathStepBuilder stepBuilder)
		{
			_stepBuilder = stepBuilder;
		}

		protected override IDoWhileStep CreateStep(IEnumerable<IStep> steps, IExpression condition)
		{
			BinaryOperatorExpression bexp;
			if ((bexp = condition as BinaryOperatorExpression) == null) return null;

			var prims = bexp.Expressions.OfType<PrimitiveExpression>();
			// Only primitive children are counted, so a side holding a nested expression leaves
			// fewer than two and the condition is rejected.
			if (prims.Count() != 2) return null;

			var opid = bexp.Id;
			var lhs = prims.First();
			var rhs = prims.Last();

			var step = new StepDoWhileVarCompare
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
