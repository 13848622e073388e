/*
 * Builds a delay step whose time in milliseconds is extracted from the parameter by a syntax
 * walker that accepts time tokens and plain numbers.
 */
using System;

using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders.StepCreators
{
    class DelayCreator : ICommandStepCreator
    {
        /// <summary>
        /// Walks every token under the parameter. Each recognised token overwrites Value, so the
        /// last time or number token wins, and Value stays 0 if none is found.
        /// </summary>
        class ParamVisitor : QCodeSyntaxWalker
        {
            public int Value;
            public override void  AcceptToken(IToken token)
            {
                if(token is ITimeToken)
                {
                    // Fractional milliseconds round away from zero, e.g. a 1.5 ms time token gives
                    // 2.
                    this.Value = (int)Math.Round(((ITimeToken)token).TimeInMs,MidpointRounding.AwayFromZero);
                }
                else if(token is FloatNumberToken)
                {
                    Value = (int)Math.Round((((FloatNumberToken)token).ValueNumber * 1000),MidpointRounding.AwayFromZero);
                }
                else if(token is INumberToken)
                {
                    // Integers are taken as seconds and need no rounding, e.g. 3 gives 3000 ms.
                    this.Value = ((INumberToken)token).Value * 1000;
                }
            }
            
        }

        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            ParamVisitor visitor = new ParamVisitor();
            node.Parameter.Accept(visitor);

            return new StepSystemFunctionDelay(){ Time = visitor.Value };
        }
               

    }


}
