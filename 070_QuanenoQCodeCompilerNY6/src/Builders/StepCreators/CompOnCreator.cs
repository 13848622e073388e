/*
 * Creates a StepSystemFunctionCompOn, with a Clock only when a parameter is present. The clock
 * value is read from the first primitive parameter.
 */
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Syntax.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Builders.StepCreators
{
    class CompOnCreator : ICommandStepCreator {
        public Quaneno.QCode.Compiler.IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node) {
            if (node.Parameter != null)
            {
                var expr = node.Parameter.Expressions.OfType<QCode.Syntax.PrimitiveExpression>().First().InnerToken;
                int c = 0;
                // A frequency token gives its value in Hz cast to int, which drops any fractional
                // part.
                if (expr is Quaneno.QCode.Syntax.IFrequencyToken)
                {
                    c = (int)(((Quaneno.QCode.Syntax.IFrequencyToken)expr).ValueInHz);
                }
                else
                {
                    // Any token that is not a frequency is cast to INumberToken, so other token
                    // kinds throw InvalidCastException here.
                    c = ((Quaneno.QCode.Syntax.INumberToken)expr).Value;
                }
                return new StepSystemFunctionCompOn() { Clock = new FrequencyModel(c,expr) };
            }
            // With no parameter the step is returned with Clock left unset.
            return new StepSystemFunctionCompOn() ;
        }
    }
}
