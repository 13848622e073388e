using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using System.Linq;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.NY6.Builders.AssignStepCreators
{
    /// <summary>
    /// Handles assignments of the form "reserved bit = number"; it returns false, without a step,
    /// when the statement has any other shape.
    /// </summary>
    internal class ReservedBitAssignNumberCreator
        : IVarAssignStepCreator
    {
        #region IVarAssignStepCreator Members

        public bool TryCreate(VarAssignStep node, out IQCodeStep step)
        {
            step = null;

            // Only primitive expressions are counted, so an assignment whose right side is a
            // compound expression has no second token and is rejected here.
            var tokens = node.Expressions.OfType<PrimitiveExpression>().Select(x => x.InnerToken).ToList();
            if (tokens.Count != 2)
                return false;

            var lhs = tokens[0] as ReservedWordBitToken;
            if (lhs == null)
                return false;

            var rhsToken = tokens[1] as INumberToken;
            if (rhsToken == null)
                return false;

            // A null operand means the helper has no mapping for this bit, and the statement is
            // then left for other creators.
            Operand op = NY6BuilderHelper.CreateReservedBitOperand(lhs);
            if (op != null)
            {
                step = new StepVarAssign(node.Location,
                           op,
                           new Operand(rhsToken.Value) { Location = rhsToken.Location });
            }
            else
            {
                step = null;
            }

            return step != null;
        }

        #endregion
    }
}
