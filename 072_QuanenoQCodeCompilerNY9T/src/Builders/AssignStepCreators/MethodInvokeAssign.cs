/*
 * Turns method-call assignments into NY9T steps. It supplies the 1 kHz system-function step and
 * intercepts touchkey calls, and it hands every other command back to the base class. A touchkey
 * assignment becomes a StepSystemFunctionTouchkey whose target is the left side and whose port is
 * the single identifier found in the call's only argument.
 */
using System;
using System.Linq;
using System.Text;
using Quaneno.QCode.Syntax;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;

namespace Quaneno.QCode.Compiler.NY9T.Builders.AssignStepCreators
{
    class MethodInvokeAssign : MethodInvokeAssignBase
    {
        protected override IQCodeStep Create1Khz(PrimitiveExpression lhs, MethodInvokeExpression rhs, IElement argElement, Operand timeInMs)
        {
            return new StepSystemFunction1KHz() { Target = NY9TOperandConverter.Convert(StepCreatorUtil.CreateOperand(lhs)), TimeInMs = timeInMs };
        }

        protected override IQCodeStep CreateMethodAssign(PrimitiveExpression lhs, MethodInvokeExpression rhs, IKeywordToken command)
        {
            // The keyword match ignores case, so "TouchKey" and "TOUCHKEY" both take the touchkey
            // path.
            if (command.OriginalText.Equals("touchkey", StringComparison.OrdinalIgnoreCase))
            {
                return CreateTouchKeyAssign(lhs, rhs);
            }

            return base.CreateMethodAssign(lhs, rhs, command);
        }

        private IQCodeStep CreateTouchKeyAssign(PrimitiveExpression lhs, MethodInvokeExpression rhs)
        {
            IExpression[] args = rhs.Command.Parameter.Expressions.ToArray();
            // Exactly one argument is accepted; a call with zero or two arguments yields null
            // instead of a step.
            if (args.Length != 1)
            {
                return null;
            }

            PlayParamVisitor visitor = new PlayParamVisitor();
            args[0].Accept(visitor);

            // The visitor must have collected exactly one identifier from that argument, and that
            // identifier becomes the port register.
            if (visitor.IdPair == null || visitor.IdPair.Count != 1)
            {
                return null;
            }

            IKeywordToken port = visitor.IdPair[0];

            return new StepSystemFunctionTouchkey()
            {
                Target = NY9TOperandConverter.Convert(StepCreatorUtil.CreateOperand(lhs)),
                Port = NY9TOperandConverter.Convert(StepCreatorUtil.CreateRegOperand(port)),
            };
        }
    }
}
