/*
 * Builds an instrument note-off step that targets a note. The note is stored as the first
 * parameter token's original text, not as a parsed value.
 */
using System.Linq;

using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders.StepCreators
{
    class InstNoteOffNoteCreator : Quaneno.QCode.Compiler.Builders.ICommandStepCreator
    {
        #region ICommandStepCreator Members

        public Quaneno.QCode.Compiler.IQCodeStep CreateStep(Quaneno.QCode.Syntax.ReservedWordId keyword, Quaneno.QCode.Syntax.Steps.CommandStep node)
        {
            // Only the first expression is read, and it must be a primitive wrapping a token.
            IToken token = (node.Parameter.Expressions.First() as PrimitiveExpression).InnerToken as IToken;
            return new StepSystemFunctionInstNoteOff()
            {
                Note = token.OriginalText
            };
        }

        #endregion
    }
}
