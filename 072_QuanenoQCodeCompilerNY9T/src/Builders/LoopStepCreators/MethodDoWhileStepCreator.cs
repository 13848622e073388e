/*
 * Turns a do-while loop whose condition is a method call, or a NOT applied to a method call, into
 * a StepDoWhileBase subtype chosen by the call's reserved word. The negated form builds the same
 * step and then sets IsInvert. createBareStep builds the body macro through the shared
 * PathStepBuilder, then dispatches to a parameterless or a one-argument factory depending on
 * whether the call has parameters. An unsupported shape, word or argument count yields null.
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
	class MethodDoWhileStepCreator : DoWhileStepCreatorBase
	{
		private PathStepBuilder _stepBuilder;
		public MethodDoWhileStepCreator(PathStepBuilder stepBuilder)
		{
			_stepBuilder = stepBuilder;
		}

		protected override IDoWhileStep CreateStep(IEnumerable<IStep> steps, IExpression condition)
		{
			if(condition is MethodInvokeExpression)
			{
				return createBareStep(steps, condition as MethodInvokeExpression);
			}
			else if(condition is UnaryOperatorExpression)
			{
				var unaryOperatorExpression = condition as UnaryOperatorExpression;
				// Only logical NOT is accepted as a prefix, and only directly on a method call; a
				// NOT over a comparison or another NOT yields null.
				if(unaryOperatorExpression.Id != OperatorId.NOT) return null;
				if(!(unaryOperatorExpression.Expression is MethodInvokeExpression)) return null;
				var step = createBareStep(steps, unaryOperatorExpression.Expression as MethodInvokeExpression);
				// createBareStep can return null for an unsupported word, so the inversion flag is
				// set only on a real step.
				if (step != null)
					step.IsInvert = true;
				return step;
			}

			return null;
		}

		private StepDoWhileBase createBareStep(IEnumerable<IStep> steps, MethodInvokeExpression method)
		{
			var sub_step = new StepSetMacro();
			foreach (var step_part in steps)
				sub_step.Steps.Add(_stepBuilder.BuildStep(step_part));

			// Command must have at least one child, since First throws on an empty sequence; a
			// first child that is not a ReservedWordToken rejects the call.
			var cmd = method.Command.Children.First() as ReservedWordToken;
			if (cmd == null) return null;
			var cmd_parameters = method.Command.Parameter;

			StepDoWhileBase step = null;
			// A parameter node that is present but empty takes the parameterless path, so it
			// builds the same step as a call with no parameter node at all.
			if (cmd_parameters != null && cmd_parameters.Children.Any())
				step = createMethodWithParamDoWhileStep(cmd, cmd_parameters, sub_step);
			else step = createMethodWithoutParamDoWhileStep(cmd, sub_step);

			return step;
		}

		private StepDoWhileBase createMethodWithoutParamDoWhileStep(ReservedWordToken cmd_token,
			IQCodeStep substep)
		{
			// Each supported word maps to its step type with only the body set. DELAY and
			// STARTTHREAD both give StepDoWhileDelay, and FCHECK and CALIBRATE are accepted only
			// here, not in the one-argument form.
			switch (cmd_token.Id)
			{
				case  ReservedWordId.DELAY: case ReservedWordId.STARTTHREAD: 
					return new StepDoWhileDelay{ Step = substep };
				case  ReservedWordId.SYSVAR_ACTION: 
					return new StepDoWhileAction{ Step = substep };
				case  ReservedWordId.PAUSEA: 
					return new StepDoWhilePauseA{ Step = substep };
				case  ReservedWordId.PWMIO: 
					return new StepDoWhilePwmIO{ Step = substep };
				case  ReservedWordId.PAUSEPWM: 
					return new StepDoWhilePausePwm{ Step = substep };
				case  ReservedWordId.HOLDPWM: 
					return new StepDoWhileHoldPwm{ Step = substep };
				case  ReservedWordId.PAUSEM:
					return new StepDoWhilePause { Step = substep };
				case ReservedWordId.FCHECK:
					return new StepDoWhileChecksum { Step = substep };
				case ReservedWordId.CALIBRATE:
					return new StepDoWhileCalibrate { Step = substep };
				default: return null;
			}
		}

		private StepDoWhileBase createMethodWithParamDoWhileStep(ReservedWordToken cmd_token,
			ICommandStepParameter parameters, IQCodeStep substep)
		{
			ReservedWordId wordId = cmd_token.Id;

			switch (wordId)
			{
				case  ReservedWordId.DELAY: 
					{
						var prims = parameters.Children.OfType<PrimitiveExpression>();
						// OfType skips non-primitive arguments, so exactly one primitive among
						// them is required; none or two gives null.
						if (prims.Count() != 1) return null;
						var op = StepCreatorUtil.CreateOperand(prims.First());

						return new StepDoWhileDelay {
							Thread = NY9TOperandConverter.Convert(op),
							Step = substep
						};
					}
				case  ReservedWordId.SYSVAR_ACTION: 
					{
					    var prims = parameters.Children.OfType<PrimitiveExpression>();
						if (prims.Count() != 1) return null;
						var channel_op = StepCreatorUtil.CreateOperand(prims.First());
						
						// SYSVAR_ACTION and PAUSEA put their argument in Channel; the other words
						// here put it in Thread.
						return new StepDoWhileAction{
							Channel = NY9TOperandConverter.Convert(channel_op),
							Step = substep
						};
					}
				case  ReservedWordId.PAUSEA: 
					{
					    var prims = parameters.Children.OfType<PrimitiveExpression>();
						if (prims.Count() != 1) return null;
						var channel_op = StepCreatorUtil.CreateOperand(prims.First());
						
						return new StepDoWhilePauseA{
							Channel = NY9TOperandConverter.Convert(channel_op),
							Step = substep
						};
					}
				case  ReservedWordId.PWMIO: 
					{
					    var prims = parameters.Children.OfType<PrimitiveExpression>();
						if (prims.Count() != 1) return null;
						var op = StepCreatorUtil.CreateOperand(prims.First());
						
						return new StepDoWhilePwmIO{
							Thread = NY9TOperandConverter.Convert(op),
							Step = substep
						};
					}
				case  ReservedWordId.PAUSEPWM: 
					{
					    var prims = parameters.Children.OfType<PrimitiveExpression>();
						if (prims.Count() != 1) return null;
						var op = StepCreatorUtil.CreateOperand(prims.First());
						
						return new StepDoWhilePausePwm{
							Thread = NY9TOperandConverter.Convert(op),
							Step = substep
						};
					}
				case  ReservedWordId.HOLDPWM: 
					{
					    var prims = parameters.Children.OfType<PrimitiveExpression>();
						if (prims.Count() != 1) return null;
						var op = StepCreatorUtil.CreateOperand(prims.First());
						
						return new StepDoWhileHoldPwm{
							Thread = NY9TOperandConverter.Convert(op),
							Step = substep
						};
					}
				case  ReservedWordId.PAUSEM:
					{
					    var prims = parameters.Children.OfType<PrimitiveExpression>();
						if (prims.Count() != 1) return null;
						var op = StepCreatorUtil.CreateOperand(prims.First());
						
						return new StepDoWhilePause{
							Thread = NY9TOperandConverter.Convert(op),
							Step = substep
						};
					}
				// STARTTHREAD, FCHECK and CALIBRATE with arguments, and any other word, return
				// null.
				default: return null;
			}
		}

	}
}
