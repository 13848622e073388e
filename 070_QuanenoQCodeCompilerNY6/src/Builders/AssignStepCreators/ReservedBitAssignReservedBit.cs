using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using System.Linq;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.NY6.Builders.AssignStepCreators
{
    /// <summary>
    /// Handles assignments of the form "reserved bit = reserved bit", copying one bit into another.
    /// </summary>
    internal class ReservedBitAssignReservedBit
        : IVarAssignStepCreator
    {
        #region IVarAssignStepCreator Members

        public bool TryCreate(VarAssignStep node, out IQCodeStep step)
        {
            step = null;

            var tokens = node.Expressions.OfType<PrimitiveExpression>().Select(x => x.InnerToken).ToList();
            if (tokens.Count != 2)
                return false;

            var lhs = tokens[0] as ReservedWordBitToken;

            if (lhs == null)
                return false;

            var rhs = tokens[1] as ReservedWordBitToken;
            if (rhs == null)
                return false;

            // Both bits must map to operands; if either does not, the creator declines and no step
            // is produced.
            Operand op = NY6BuilderHelper.CreateReservedBitOperand(lhs);
            Operand op2 = NY6BuilderHelper.CreateReservedBitOperand(rhs);
            if (op == null || op2 == null) return false;

            step = new StepVarAssign(node.Location,
                       op,
                       op2);

            return true;
        }

        #endregion
    }
}
