/*
 * Turns a compound assignment on a named number, meaning any operator but plain "=", into a step.
 * TryCreate checks for exactly two primitive operands and a numeric right side. It then dispatches
 * on the left operand's token kind to one of three abstract factory methods that a subclass
 * supplies. Any statement that does not fit this shape makes it return false, leaving step null.
 */
using Quaneno.QCode;
using Quaneno.QCode.Syntax.Steps;
using Quaneno.QCode.Syntax;
using System.Linq;

namespace Quaneno.QCode.Compiler.Builders.StepCreators
{
    /// <summary>
    /// 名前付きの数値に対する複合代入演算 (+= など) のステップを作ります。
    /// </summary>
    abstract class CompoundNumberBase : IVarAssignStepCreator
    {
        #region メソッド

        /// <summary>
        /// 識別子のオペランドに対して生成します。
        /// </summary>
        protected abstract IQCodeStep CreateByIdentifier(IdentifierToken lhs, Operator op, INumberToken rhs);

        /// <summary>
        /// 入出力ポート名のオペランドに対して生成します。
        /// </summary>
        protected abstract IQCodeStep CreateByPort(PortToken lhs, Operator op, INumberToken rhs);

        /// <summary>
        /// 予約識別子のオペランドに対して生成します。
        /// </summary>
        protected abstract IQCodeStep CreateByReserved(ReservedWordToken lhs, Operator op, INumberToken rhs);

        #endregion
        #region IVarAssignStepCreator のメンバ

        public bool TryCreate(VarAssignStep node, out IQCodeStep step)
        {
            step = null;

            // First() throws if the node has no Operator child. It does not return false in that
            // case.
            var op = node.Children.OfType<Operator>().First();
            if (op.OperatorType == OperatorId.EQUAL) return false;

            // Expressions that are not PrimitiveExpression are filtered out before counting, so
            // only statements with exactly two primitive operands go on.
            var operands = node.Expressions.OfType<PrimitiveExpression>().Select(x => x.InnerToken).ToList();
            if (operands.Count != 2) return false;

            var lhs = operands[0];
            var rhs = operands[1] as INumberToken;
            if (rhs == null) return false;

            // Reserved words are tested first, then ports, then identifiers; if one token type
            // derives from another, the earlier test takes it.
            if (lhs is ReservedWordToken)
                step = CreateByReserved((ReservedWordToken)lhs, op, rhs);
            else if (lhs is PortToken)
                step = CreateByPort((PortToken)lhs, op, rhs);
            else if (lhs is IdentifierToken)
                step = CreateByIdentifier((IdentifierToken)lhs, op, rhs);
            else
                return false;

            // True is returned with whatever the chosen factory method gave back.
            return true;
        }

        #endregion
    }
}
