/*
 * Handles assignments whose right-hand side is a bit-level reserved word. NY45BuilderHelper builds
 * the operand for that word, and a StepVarAssign copies it into the assignment target.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

// ReSharper disable once CheckNamespace
namespace Quaneno.QCode.Compiler.NY45.Builders.AssignStepCreators
{
    /// <summary>
    /// ビット単位の予約語の限定的な構造を扱うステップクリエイター
    /// </summary>
    /// <example>@SHS1Hvol = @RND</example>
    internal sealed class IdentifierAssignReservedBit : IdentifierAssignReservedBase
    {
        protected override IQCodeStep Create(VarAssignStep node, ReservedWordToken k, IOperandSet args)
        {
            // A reserved word that is not a ReservedWordBitToken yields null at once.
            if ((k is ReservedWordBitToken) == false)
                return null;

            Operand op = NY45BuilderHelper.CreateReservedBitOperand(k as ReservedWordBitToken);

            IQCodeStep ret = null;
            // The helper can return null for a bit token it does not map; in that case no step is
            // built and null is returned.
            if (op != null)
            {
                ret = new StepVarAssign(node.Location, args.Operand, op);
            }

            return ret;
        }
    }
}
