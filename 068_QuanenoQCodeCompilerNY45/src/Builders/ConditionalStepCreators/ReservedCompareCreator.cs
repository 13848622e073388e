/*
 * Turns a condition that compares a reserved word with a number or identifier into a conditional
 * step. TryCreate checks the shape of the binary expression and converts its operator. It then
 * takes a per-keyword creator from a cache filled on demand, and BuildSubStep attaches the
 * branches to the result. Only Rx, MixCtrl and ScRx have creators: Rx and MixCtrl need a
 * right-hand side convertible to an integer, while ScRx keeps the right-hand side as an operand.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Syntax;

// ReSharper disable once CheckNamespace
namespace Quaneno.QCode.Compiler.NY45.Builders.ConditionalStepCreators
{
    /// <summary>
    /// 変数と予約語の数値を比較するとき用の IStepCreator
    /// </summary>
    /// <example>
    /// if (@MIX == 3)?? p1s0
    /// ifMix(3)?? p1s0
    /// </example>
    internal sealed class ReservedCompareCreator : ConditionalStepCreatorBase
    {
        /// <summary>
        /// A per-keyword strategy that returns null when the right-hand side does not suit that
        /// keyword's step.
        /// </summary>
        private interface IReservedCompareStepCreator
        {
            StepConditionalBase Create(PrimitiveExpression lhs, ConditionalOpType opType, PrimitiveExpression rhs);
        }

        private sealed class IrRxCreator : IReservedCompareStepCreator
        {
            public StepConditionalBase Create(PrimitiveExpression lhs, ConditionalOpType opType, PrimitiveExpression rhs)
            {
                NumberModel v;
                // When the right-hand side cannot be converted to an integer, no Rx step is
                // created.
                if (StepCreatorUtil.TryConvertToInt(rhs, out v) == false)
                    return null;

                return new StepConditionalRx()
                {
                    Value = v.Value,
                    OpType = opType,
                };
            }
        }

        private sealed class MixCtrlCreator : IReservedCompareStepCreator
        {
            public StepConditionalBase Create(PrimitiveExpression lhs, ConditionalOpType opType, PrimitiveExpression rhs)
            {
                NumberModel v;
                if (StepCreatorUtil.TryConvertToInt(rhs, out v) == false)
                    return null;

                return (new StepConditionalMix()
                {
                    Value = v.Value,
                    OpType = opType,
                });
            }
        }

        private sealed class ScRxCreator : IReservedCompareStepCreator
        {
            public StepConditionalBase Create(PrimitiveExpression lhs, ConditionalOpType opType, PrimitiveExpression rhs)
            {
                // Both number and identifier right-hand sides become an operand, so ScRx can be
                // compared against either one.
                if ((rhs.InnerToken is NumberToken) == false
                    && (rhs.InnerToken is IdentifierToken) == false)
                    return null;

                Operand v = StepCreatorUtil.CreateOperand(rhs);
                return new StepConditionalScRx()
                {
                    Op = v,
                    OpType = opType,
                };
            }
        }

        /// <summary>
        /// Keyed by reserved word id and filled on demand by GetCreator.
        /// </summary>
        private readonly Dictionary<ReservedWordId, IReservedCompareStepCreator> _cache =
            new Dictionary<ReservedWordId, IReservedCompareStepCreator>();

        public ReservedCompareCreator(PathStepBuilder stepBuilder)
            : base(stepBuilder)
        {
        }

        public override bool TryCreate(IConditionalStep node, out IQCodeStep step)
        {
            step = null;

            // Returns false only when the condition does not have the handled shape. Once the left
            // side is a reserved word and the right side is a number or identifier, it returns
            // true even when no step results, and step stays null.
            BinaryOperatorExpression bin = node.Expression as BinaryOperatorExpression;
            if (bin == null)
                return false;

            // The first two operands are read by index, so the binary expression must hold at
            // least two of them.
            List<IExpression> bexpssss = bin.Expressions.ToList();

            PrimitiveExpression lhs = bexpssss[0] as PrimitiveExpression;
            PrimitiveExpression rhs = bexpssss[1] as PrimitiveExpression;

            if (lhs == null)
                return false;

            if (rhs == null)
                return false;

            ReservedWordToken keyword = lhs.InnerToken as ReservedWordToken;
            if (keyword == null)
                return false;

            IElement operand = rhs.InnerToken;
            if ((operand is NumberToken) == false &&
                (operand is IdentifierToken) == false)
                return false;

            // An operator with no matching comparison type still counts as handled, with step left
            // null.
            ConditionalOpType? op = StepCreatorUtil.ConvertToOpType(bin.Id);
            if (op.HasValue == false)
                return true;

            IReservedCompareStepCreator creator = GetCreator(keyword.Id);
            if (creator == null)
                return true;

            StepConditionalBase result = creator.Create(lhs, op.Value, rhs);
            if (result == null)
                return true;

            // Branches are attached only after a creator succeeds. Step is assigned last, so it
            // stays null on every earlier exit.
            BuildSubStep(node, result);
            step = result;
            return true;
        }

        private IReservedCompareStepCreator GetCreator(ReservedWordId keyword)
        {
            IReservedCompareStepCreator ret;
            if (_cache.TryGetValue(keyword, out ret))
                return ret;

            ret = GetCreatorImpl(keyword);
            // Null results are stored too. TryGetValue then succeeds with a null creator, so an
            // unsupported id goes through GetCreatorImpl only once per instance.
            _cache[keyword] = ret;
            return ret;
        }

        private static IReservedCompareStepCreator GetCreatorImpl(ReservedWordId keyword)
        {
            switch (keyword)
            {
                case ReservedWordId.Rx:
                    return new IrRxCreator();
                case ReservedWordId.MixCtrl:
                    return new MixCtrlCreator();
                case ReservedWordId.ScRx:
                    return new ScRxCreator();
                default:
                    return null;
            }
        }
    }
}
