using System.Linq;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Syntax;
using IExpression = Quaneno.QCode.Syntax.IExpression;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders.ConditionalStepCreators
{
    /// <summary>
    /// A comparison of a receive word with a number, for example "if (RX == 3)". VALRATRA compares
    /// only the IR receive data (M_QCI_JmpRxEquDat / M_QCI_JmpRxNeqDat).
    /// </summary>
    internal class ReservedCompareCreator : ConditionalStepCreatorBase
    {
        public ReservedCompareCreator(PathStepBuilder builder)
            : base(builder)
        {
        }

        /// <summary>
        /// The reserved words whose comparisons this creator claims, so that
        /// IdCompIdOrNumCreator leaves them alone.
        /// </summary>
        internal static bool IsReceiveWord(ReservedWordId id)
        {
            switch (id)
            {
                // "RX" in a path is read as IR_RX.
                case ReservedWordId.IR_RX:
                case ReservedWordId.SC_RX:
                    return true;
                default:
                    return false;
            }
        }

        public override bool TryCreate(IConditionalStep node, out IQCodeStep step)
        {
            step = null;
            bool claimed;
            var conditional = CreateStep(node.Expression, out claimed);
            if (conditional == null)
                return claimed;

            BuildSubStep(node, conditional);
            step = conditional;
            return true;
        }

        /// <summary>
        /// The comparison step without branches, or null; claimed as in IdCompIdOrNumCreator.
        /// </summary>
        internal static StepConditionalBase CreateStep(IExpression expression, out bool claimed)
        {
            claimed = false;

            var expr = expression as BinaryOperatorExpression;
            if (expr == null)
                return null;

            var exprs = expr.Expressions.ToList();
            if (exprs.Count != 2)
                return null;
            var lhs = exprs[0] as PrimitiveExpression;
            var rhs = exprs[1] as PrimitiveExpression;
            if (lhs == null || rhs == null)
                return null;

            var keyword = lhs.InnerToken as ReservedWordToken;
            if (keyword == null || !IsReceiveWord(keyword.Id))
                return null;

            // From here on the node is claimed: a form VALRATRA cannot compile gives no step and
            // is reported by the syntax error handler.
            claimed = true;
            var opType = StepCreatorUtil.ConvertToOpType(expr.Id);
            if (opType == null)
                return null;

            // Only equal and not-equal have a firmware test.
            if (opType.Value != ConditionalOpType.EQUAL && opType.Value != ConditionalOpType.NOT_EQUAL)
                return null;

            // SC_RX has no conditional test on this chip; its data is read with "ScRx = ...".
            if (keyword.Id == ReservedWordId.SC_RX)
                return null;

            NumberModel value;
            if (!StepCreatorUtil.TryConvertToInt(rhs, out value))
                return null;

            return new StepConditionalRx
            {
                Value = value.Value,
                OpType = opType.Value
            };
        }
    }
}
