/*
 * Turns a label command into a label step named by the first primitive parameter. When that token
 * is a reserved word, it produces a syntax error step instead.
 */
using System.Linq;

using Quaneno.QCode;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Compiler;


namespace Quaneno.QCode.Compiler.VALRATRA.Builders.StepCreators
{
    class LabelCreator : Quaneno.QCode.Compiler.Builders.ICommandStepCreator
    {

        #region ICommandStepCreator Members

        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {

            IElement element = node.Parameter.Expressions.OfType<PrimitiveExpression>().First().InnerToken;

            // A reserved word cannot serve as a label. The error carries the reserved word's text
            // as its message argument.
            if (element is ReservedWordToken)
            {
                return new StepErrorSyntax(element)
                {
                    ErrorId = QCodeErrorId.SYNERR_INVALID_LABEL,
                    Args = new object[] { QCode.Compiler.Util.QcTextExtension.QcText((element as ReservedWordToken).Id) }
                };
            }
            else
            {
                // A token that is neither a reserved word nor an identifier makes this direct cast
                // throw.
                IdentifierToken iden = (IdentifierToken)element;
                return new StepSystemFunctionLabel()
                {
                    Label = iden.Name
                };
            }
        }

        #endregion
    }
}
