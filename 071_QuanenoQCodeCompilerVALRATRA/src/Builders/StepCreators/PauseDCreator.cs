/*
 * Builds a pause-variant step whose thread operand is produced by Utility.ConvertToOperand from
 * the first primitive parameter. The conversion rules therefore live in that helper.
 */
using System.Linq;

using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders.StepCreators
{
    class PauseDCreator : Quaneno.QCode.Compiler.Builders.ICommandStepCreator
    {
        #region ICommandStepCreator Members

        public Quaneno.QCode.Compiler.IQCodeStep CreateStep(Quaneno.QCode.Syntax.ReservedWordId keyword, Quaneno.QCode.Syntax.Steps.CommandStep node)
        {
            // Non-primitive parameters are skipped; if there are none, First() throws.
            PrimitiveExpression exp = node.Parameter.Expressions.OfType<PrimitiveExpression>().First();

            return new StepSystemFunctionPauseD()
            {
                Thread = Utility.ConvertToOperand(exp)
            };
        }

        #endregion
    }
}
