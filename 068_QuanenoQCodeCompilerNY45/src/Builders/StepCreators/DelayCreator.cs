/*
 * Turns a delay command into a delay step with Time in milliseconds. A nested syntax walker reads
 * the numeric value out of the parameter tree.
 */
using System;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.NY45.Builders.StepCreators
{
    internal class DelayCreator : ICommandStepCreator
    {
        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            var visitor = new ParamVisitor();
            node.Parameter.Accept(visitor);
            return new StepSystemFunctionDelay {Time = visitor.Value};
        }

        private class ParamVisitor : QCodeSyntaxWalker
        {
            /// <summary>
            /// Each matching token overwrites this value, so the last one visited wins. If no token
            /// matches, it stays 0 and the delay is zero.
            /// </summary>
            public int Value;

            public override void AcceptToken(IToken token)
            {
                // The type checks run in this order, so a token matching more than one type takes
                // the first branch.
                if (token is ITimeToken)
                {
                    // Midpoint values round away from zero, so 12.5 ms becomes 13.
                    Value = (int) Math.Round(((ITimeToken) token).TimeInMs, MidpointRounding.AwayFromZero);
                    return;
                }
                if (token is FloatNumberToken)
                {
                    // A float counts seconds, so 2.0005 gives 2000.5, which rounds to 2001.
                    Value = (int) Math.Round(((FloatNumberToken) token).ValueNumber*1000d, MidpointRounding.AwayFromZero);
                    return;
                }
                if (token is INumberToken)
                {
                    // Whole seconds scale exactly, so 3 gives 3000.
                    Value = ((INumberToken) token).Value*1000;
                    return;
                }
            }
        }
    }
}
