/*
 * Builds a delay step whose TimeInMs comes from a syntax walker that converts time or number
 * tokens in the parameter to whole milliseconds.
 */
using System;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.NY9T.Builders.StepCreators {
    internal class DelayCreator : ICommandStepCreator {

        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node) {
            var visitor = new ParamVisitor();
            node.Parameter.Accept(visitor);
            return new StepSystemFunctionDelay() {
                TimeInMs = visitor.Value
            };
        }

        /// <summary>
        /// Each token handed to AcceptToken overwrites Value when it matches, so the last matching
        /// token decides, and Value stays 0 if none matches.
        /// </summary>
        private class ParamVisitor : QCodeSyntaxWalker {

            public int Value;
            public override void AcceptToken(IToken token) {
                if(token is ITimeToken) {
                    // Bare numbers count as seconds, and fractional results round half away from
                    // zero, so a float 1.5 gives 1500 and a 2.5ms time gives 3.
                    Value = (int)Math.Round((token as ITimeToken).TimeInMs, MidpointRounding.AwayFromZero);
                } else if(token is FloatNumberToken) {
                    Value = (int)Math.Round((token as FloatNumberToken).ValueNumber * 1000, MidpointRounding.AwayFromZero);
                } else if(token is INumberToken) {
                    Value = (token as INumberToken).Value * 1000;
                }
            }
        }
    }
}
