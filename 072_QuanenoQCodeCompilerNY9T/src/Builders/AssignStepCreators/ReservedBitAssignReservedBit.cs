/*
 * Builds a StepVarAssign from an assignment of one reserved bit word to another. Exactly two
 * primitive tokens are needed, and both must be ReservedWordBitToken. There is no switch on word
 * ids here: which words are accepted is left to NY9TBuilderHelper.CreateReservedBitOperand.
 */
using System.Linq;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;

namespace Quaneno.QCode.Compiler.NY9T.Builders.AssignStepCreators
{
    class ReservedBitAssignReservedBit : IVarAssignStepCreator
    {
        public bool TryCreate(Syntax.Steps.VarAssignStep node, out IQCodeStep step)
        {
            step = null;

            var tokens = node.Expressions.OfType<Syntax.PrimitiveExpression>().Select(x => (IElement)x.InnerToken).ToList();
            if (tokens.Count != 2)
                return false;

            var bit = tokens[0] as Syntax.ReservedWordBitToken;
            if (bit == null)
                return false;
            var value = tokens[1] as Syntax.ReservedWordBitToken;
            if (value == null)
                return false;

            NY9TOperand bitSource = NY9TBuilderHelper.CreateReservedBitOperand(bit);
            NY9TOperand valueSource = NY9TBuilderHelper.CreateReservedBitOperand(value);

            // A null from the helper on either side rejects the whole assignment, leaving step
            // null.
            if (bitSource == null || valueSource == null)
                return false;

            step = new StepVarAssign((node.Location), bitSource, valueSource);
            return true;
        }
    }
}
