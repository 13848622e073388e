/*
 * Builds a pause step whose thread number comes from the first primitive parameter's number token,
 * together with that token's location.
 */
using System.Linq;

using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders.StepCreators
{
    class PauseCreator : Quaneno.QCode.Compiler.Builders.ICommandStepCreator
    {
        #region ICommandStepCreator Members

        public Quaneno.QCode.Compiler.IQCodeStep CreateStep(Quaneno.QCode.Syntax.ReservedWordId keyword, Quaneno.QCode.Syntax.Steps.CommandStep node)
        {
            // Later parameters are ignored. A missing primitive or a non-number token makes this
            // line throw.
            INumberToken thread = (INumberToken)(node.Parameter.Expressions.OfType<PrimitiveExpression>().First().InnerToken);

            return new StepSystemFunctionPause()
            {
                Thread = new Operand(thread.Value) { Location = thread.Location }
            };
        }

        #endregion
    }
}
