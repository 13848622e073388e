/*
 * Turns a variable-assignment node that copies one reserved bit into another into a StepVarAssign
 * step. It keeps only primitive tokens, requires exactly two ReservedWordBitTokens, and lets
 * IxbeZoBuilderHelper build both operands. Any failed check returns false with step null.
 */
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.IxbeZo.Builders.AssignStepCreators
{
    /// <summary>
    /// Represents the var steps with reserved bit
    /// </summary>
    internal class ReservedBitAssignReservedBit                          : IVarAssignStepCreator
    {
        public bool TryCreate(VarAssignStep node, out IQCodeStep step)
        {
            step = null;

            var tokens = node.Expressions.OfType<PrimitiveExpression>().Select(x => x.InnerToken).ToList();
            if (tokens.Count != 2)
            {
                return false;
            }

            var bitLeft = tokens[0] as ReservedWordBitToken;
            if (bitLeft == null)
            {
                return false;
            }

            var bitRight = tokens[1] as ReservedWordBitToken;
            if (bitRight == null)
            {
                return false;
            }

            // Both operands come from the same helper, so left and right are built alike; a null
            // from either rejects the whole node, not just one side.
            var left  = IxbeZoBuilderHelper.CreateReservedBitOperand(bitLeft);
            var right = IxbeZoBuilderHelper.CreateReservedBitOperand(bitRight);

            // both side should be reserved bits
            if (left == null || right == null)
            {
                return false;
            }

            step = new StepVarAssign(node.Location, left, right);
            return true;
        }
    }
}
