using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.NY45.Builders.AssignStepCreators
{
    /// <summary>
    /// An identifier assigned to a reserved register, as in vol = a.
    /// </summary>
    class ReservedAssignIdentifier : IVarAssignStepCreator
    {
        public bool TryCreate(VarAssignStep node, out IQCodeStep step)
        {
            step = null;
            var kids = node.Expressions.OfType<PrimitiveExpression>().Select(x => x.InnerToken).ToList();
            if (kids.Count != 2)
                return false;

            var left = kids[0] as ReservedWordToken;
            if (left == null)
                return false;

            var right = kids[1] as IKeywordToken;
            if (right == null)
                return false;

            // A word that is no register is left to the other creators.
            var target = NY45BuilderHelper.CreateReservedOperand(left);
            if (target == null)
                return false;

            step = new StepVarAssign(node.Location, target, StepCreatorUtil.CreateRegOperand(right));
            return true;
        }
    }
}
