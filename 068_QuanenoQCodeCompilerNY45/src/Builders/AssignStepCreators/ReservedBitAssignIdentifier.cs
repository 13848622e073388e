using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.NY45.Builders.AssignStepCreators
{
    /// <summary>
    /// Handles a reserved bit assigned the value of an identifier, as in pam.1 = a.
    /// </summary>
    class ReservedBitAssignIdentifier : IVarAssignStepCreator
    {
        public bool TryCreate(VarAssignStep node, out IQCodeStep step)
        {
            step = null;

            var elements = node.Expressions.OfType<PrimitiveExpression>().Select(x => x.InnerToken).ToList();
            if (elements.Count != 2) return false;

            var lhs = elements[0] as ReservedWordBitToken;
            if (lhs == null) return false;

            var rhs = elements[1] as IKeywordToken;
            if (rhs == null) return false;

            // A reserved word without a bit form is left to the other creators.
            var lhsOp = NY45BuilderHelper.CreateReservedBitOperand(lhs);
            if (lhsOp == null) return false;

            step = new StepVarAssign(node.Location, lhsOp, StepCreatorUtil.CreateRegOperand(rhs));
            return true;
        }
    }
}
