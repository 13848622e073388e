/*
 * Builds conditional steps for comparisons whose left side is a reserved receive keyword and whose
 * right side is a number or identifier. TryCreate first checks the expression shape and converts
 * the operator. It then asks a per-keyword creator for the step, found through a cache that also
 * stores misses. Finally, BuildSubStep attaches the branch steps. A false result means the node
 * has a different shape; once the shape matches, TryCreate returns true even if no step was made.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.IxbeZo.Builders.ConditionalStepCreators
{
    internal class ReservedCompareCreator : ConditionalStepCreatorBase
    {
        /// <summary>
        /// Filled lazily by GetCreator. A keyword without a creator is stored as null, so later
        /// lookups return null without calling GetCreatorImpl again.
        /// </summary>
        private readonly Dictionary<ReservedWordId, IReservedCompareStepCreator> _cache = new Dictionary<ReservedWordId, IReservedCompareStepCreator>();

        public ReservedCompareCreator(PathStepBuilder builder) : base(builder) { }

        public override bool TryCreate(IConditionalStep node, out IQCodeStep step)
        {
            step = null;

            // Only binary expressions qualify. Their first two sub-expressions are taken as the
            // left and right operands.
            var expr = node.Expression as BinaryOperatorExpression;
            if (expr == null)
                return false;

            var exprs = expr.Expressions.ToList();
            var lhs = exprs[0] as PrimitiveExpression;
            var rhs = exprs[1] as PrimitiveExpression;

            if (lhs == null)
                return false;
            if (rhs == null)
                return false;

            var lhsToken = lhs.InnerToken as ReservedWordToken;
            if (lhsToken == null)
                return false;

            var rhsToken = rhs.InnerToken;
            // The right token must be a number or an identifier; any other token returns false.
            if (!(rhsToken is NumberToken || rhsToken is IdentifierToken))
                return false;

            // From here on the shape counts as accepted. An operator with no conditional form, a
            // keyword with no creator, or a right value the creator rejects each return true with
            // step still null.
            var opType = StepCreatorUtil.ConvertToOpType(expr.Id);
            if (!opType.HasValue)
                return true;

            var creator = GetCreator(lhsToken.Id);
            if (creator == null)
                return true;

            var conditionalStep = creator.Create(lhs, opType.Value, rhs);
            if (conditionalStep == null)
                return true;

            // Branch steps are built only once a step exists to hold them, and before it is handed
            // back.
            BuildSubStep(node, conditionalStep);

            step = conditionalStep;
            return true;
        }

        private static IReservedCompareStepCreator GetCreatorImpl(ReservedWordId keyword)
        {
            switch (keyword)
            {
                case ReservedWordId.IrRx: return new IrRxCreator();
                case ReservedWordId.ScRx: return new ScRxCreator();
                case ReservedWordId.I2cRx: return new I2cRxCreator();
                case ReservedWordId.UartRx: return new UartRxCreator();
                default: return null;
            }
        }

        private IReservedCompareStepCreator GetCreator(ReservedWordId keyword)
        {
            IReservedCompareStepCreator it;
            if (_cache.TryGetValue(keyword, out it))
                return it;

            var creator = GetCreatorImpl(keyword);
            _cache[keyword] = creator;

            return creator;
        }

        #region Creators

        private interface IReservedCompareStepCreator
        {
            StepConditionalBase Create(PrimitiveExpression lhs, ConditionalOpType opType, PrimitiveExpression rhs);
        }

        private class IrRxCreator : IReservedCompareStepCreator
        {
            /// <summary>
            /// IrRx compares against a fixed integer taken from value.Value, so if the right side
            /// does not convert to an int, the creator returns null.
            /// </summary>
            public StepConditionalBase Create(PrimitiveExpression lhs, ConditionalOpType opType, PrimitiveExpression rhs)
            {
                NumberModel value;
                if (!StepCreatorUtil.TryConvertToInt(rhs, out value))
                    return null;

                return new StepConditionalRx
                {
                    Value = value.Value,
                    OpType = opType
                };
            }
        }

        private class ScRxCreator : IReservedCompareStepCreator
        {
            /// <summary>
            /// The ScRx, I2cRx and UartRx creators accept either a number or an identifier and wrap
            /// it with CreateOperand, unlike IrRx, which needs an integer literal.
            /// </summary>
            public StepConditionalBase Create(PrimitiveExpression lhs, ConditionalOpType opType, PrimitiveExpression rhs)
            {
                var valueToken = rhs.InnerToken;
                if (!(valueToken is NumberToken || valueToken is IdentifierToken))
                    return null;

                var value = StepCreatorUtil.CreateOperand(rhs);

                return new StepConditionalScRx
                {
                    Op = value,
                    OpType = opType
                };
            }
        }

        private class I2cRxCreator : IReservedCompareStepCreator
        {
            public StepConditionalBase Create(PrimitiveExpression lhs, ConditionalOpType opType, PrimitiveExpression rhs)
            {
                var valueToken = rhs.InnerToken;
                if (!(valueToken is NumberToken || valueToken is IdentifierToken))
                    return null;

                var value = StepCreatorUtil.CreateOperand(rhs);

                return new StepConditionalI2cRx
                {
                    Op = value,
                    OpType = opType
                };
            }
        }

        private class UartRxCreator : IReservedCompareStepCreator
        {
            public StepConditionalBase Create(PrimitiveExpression lhs, ConditionalOpType opType, PrimitiveExpression rhs)
            {
                var valueToken = rhs.InnerToken;
                if (!(valueToken is NumberToken || valueToken is IdentifierToken))
                    return null;

                var value = StepCreatorUtil.CreateOperand(rhs);

                return new StepConditionalUartRx
                {
                    Op = value,
                    OpType = opType
                };
            }
        }

        #endregion
    }
}
