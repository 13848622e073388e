/*
 * Turns a while loop whose condition compares a reserved word against a number or identifier into
 * a typed while step. CreateStep validates the binary shape, the token kinds and the operator
 * mapping, then looks up a per-keyword creator through a per-instance cache. Only after that
 * creator returns a step does it build the loop body, one source step at a time through the shared
 * path step builder, into a StepCollection assigned to the step. Each failed check returns null
 * before any body step is built.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.Builders.LoopStepCreators
{
    internal class ReservedCompareWhileStepCreator : WhileStepCreatorBase
    {
        private IPathStepBuilder _stepBuilder;

        public ReservedCompareWhileStepCreator(IPathStepBuilder stepBuilder)
        {
            _stepBuilder = stepBuilder;
        }

        protected override IWhileStep CreateStep(IEnumerable<IStep> steps, IExpression condition)
        {
            var binaryCondition = condition as BinaryOperatorExpression;
            if (binaryCondition == null)
                return null;

            // The first two operands are read by index, which presumes the binary expression
            // yields at least two.
            var oprands = binaryCondition.Expressions.ToList();
            var priEx1 = oprands[0] as PrimitiveExpression;
            var priEx2 = oprands[1] as PrimitiveExpression;
            if (priEx1 == null)
                return null;
            if (priEx2 == null)
                return null;

            var token1 = priEx1.InnerToken as ReservedWordToken;
            if (token1 == null)
                return null;
            var token2 = priEx2.InnerToken;
            // Passing this check is not enough for MixCtrl or IrRx, whose creators also need the
            // right operand to convert to an integer.
            if (!(token2 is NumberToken) && !(token2 is IdentifierToken))
                return null;

            var finalOPType = StepCreatorUtil.ConvertToOpType(binaryCondition.Id);
            if (finalOPType == null)
                return null;

            var stepCreator = GetCreator(token1.Id);
            if (stepCreator == null)
                return null;

            var compareStep = stepCreator.Create(priEx1, finalOPType.Value, priEx2);
            if (compareStep == null)
                return null;

            // The collection preserves the order of the source body steps.
            var comStep = new StepCollection();
            foreach (var pathStep in steps)
            {
                comStep.Steps.Add(_stepBuilder.BuildStep(pathStep));
            }

            compareStep.Step = comStep;
            return compareStep;
        }

        /// <summary>
        /// MixCtrl, IrRx and ScRx are the only reserved words with a creator; the rest map to null,
        /// which makes CreateStep return null.
        /// </summary>
        private static ReservedCompareWhileStepCreator.IReservedCompareStepCreator GetCreatorImpl(ReservedWordId keyword)
        {
            switch (keyword)
            {
                case ReservedWordId.MixCtrl:
                    return new MixCtrlCreator();
                case ReservedWordId.IrRx:
                    return new IrRxCreator();
                case ReservedWordId.ScRx:
                    return new ScRxCreator();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Null results are cached too, so each keyword goes through GetCreatorImpl at most once
        /// per instance.
        /// </summary>
        private readonly Dictionary<ReservedWordId, IReservedCompareStepCreator> _cache = new Dictionary<ReservedWordId, IReservedCompareStepCreator>();

        private IReservedCompareStepCreator GetCreator(ReservedWordId keyword)
        {
            IReservedCompareStepCreator creator;
            if (!_cache.TryGetValue(keyword, out creator))
            {
                creator = GetCreatorImpl(keyword);
                _cache[keyword] = creator;
            }
            return creator;
        }

        /// <summary>
        /// Implementations receive both operands and the mapped operator. The step type a creator
        /// builds stands for the reserved word, and the right operand supplies the compared value.
        /// </summary>
        private interface IReservedCompareStepCreator
        {
            StepWhileBase Create(PrimitiveExpression lhs, ConditionalOpType opType, PrimitiveExpression rhs);
        }

        private class MixCtrlCreator : IReservedCompareStepCreator
        {
            public StepWhileBase Create(PrimitiveExpression lhs, ConditionalOpType opType,
                PrimitiveExpression rhs)
            {
                NumberModel compareValue;
                // The converted integer and its location, not the original expression, form the
                // compared operand; a value that fails to convert rejects the loop.
                if (!StepCreatorUtil.TryConvertToInt(rhs, out compareValue))
                    return null;
                var comStep = new StepWhileMixCtrl()
                {
                    Value = new Operand(compareValue.Value) { Location = compareValue.Location },
                    OpType = opType,
                };
                return comStep;
            }
        }

        private class IrRxCreator : IReservedCompareStepCreator
        {
            public StepWhileBase Create(PrimitiveExpression lhs, ConditionalOpType opType,
                PrimitiveExpression rhs)
            {
                NumberModel compareValue;
                if (!StepCreatorUtil.TryConvertToInt(rhs, out compareValue))
                    return null;
                var comStep = new StepWhileIrRx
                {
                    Value = new Operand(compareValue.Value) { Location = compareValue.Location },
                    OpType = opType,
                };
                return comStep;
            }
        }

        private class ScRxCreator : IReservedCompareStepCreator
        {
            public StepWhileBase Create(PrimitiveExpression lhs, ConditionalOpType opType,
                PrimitiveExpression rhs)
            {
                // ScRx re-checks the token kind and builds its operand straight from the right
                // expression, so an identifier stays an identifier instead of being converted to a
                // number.
                if (!(rhs.InnerToken is NumberToken) && !(rhs.InnerToken is IdentifierToken))
                    return null;

                var operand = StepCreatorUtil.CreateOperand(rhs);
                var comStep = new StepWhileScRx()
                {
                    Op = operand,
                    OpType = opType,
                };
                return comStep;
            }
        }
    }
}
