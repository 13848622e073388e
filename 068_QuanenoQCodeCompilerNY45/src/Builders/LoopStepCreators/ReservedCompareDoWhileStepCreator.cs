/*
 * Builds do-while steps whose loop condition compares a reserved word with a number or identifier.
 * CreateStep checks the condition shape and operator, then picks a creator by the reserved word's
 * id through a per-instance cache. Only once a typed comparison step exists does it build each
 * body step with the shared path step builder and put them into a StepCollection attached as that
 * step's body. Null is returned at the first failed check, so no body steps are built for a
 * rejected condition.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.Builders.LoopStepCreators
{
    internal class ReservedCompareDoWhileStepCreator : DoWhileStepCreatorBase
    {
        private IPathStepBuilder _stepBuilder;

        public ReservedCompareDoWhileStepCreator(IPathStepBuilder stepBuilder)
        {
            _stepBuilder = stepBuilder;
        }

        protected override IDoWhileStep CreateStep(IEnumerable<IStep> steps, IExpression condition)
        {
            var binaryCondition = condition as BinaryOperatorExpression;
            if (binaryCondition == null)
                return null;

            // Indexing the first two entries assumes the binary expression carries at least two
            // operands.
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
            // A right operand that is a number or identifier passes here, but the MixCtrl and IrRx
            // creators further require it to convert to an integer.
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

            // Body steps keep their source order in the collection.
            var comStep = new StepCollection();
            foreach (var pathStep in steps)
            {
                comStep.Steps.Add(_stepBuilder.BuildStep(pathStep));
            }

            compareStep.Step = comStep;
            return compareStep;
        }

        /// <summary>
        /// Only MixCtrl, IrRx and ScRx have creators; any other reserved word yields null, which
        /// the cache then stores.
        /// </summary>
        private static ReservedCompareDoWhileStepCreator.IReservedCompareStepCreator GetCreatorImpl(ReservedWordId keyword)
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
        /// A null entry is cached as well, so an unsupported reserved word is looked up once per
        /// instance.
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
        /// Creators read the mapped operator and the right operand; which creator was chosen fixes
        /// what the value is compared against.
        /// </summary>
        private interface IReservedCompareStepCreator
        {
            StepDoWhileBase Create(PrimitiveExpression lhs, ConditionalOpType opType, PrimitiveExpression rhs);
        }

        private class MixCtrlCreator : IReservedCompareStepCreator
        {
            public StepDoWhileBase Create(PrimitiveExpression lhs, ConditionalOpType opType,
                PrimitiveExpression rhs)
            {
                NumberModel compareValue;
                // The compared value becomes an Operand holding the converted integer and its
                // location, so a right operand that does not convert to an integer rejects the
                // loop.
                if (!StepCreatorUtil.TryConvertToInt(rhs, out compareValue))
                    return null;
                var comStep = new StepDoWhileMixCtrl()
                {
                    Value = new Operand(compareValue.Value) { Location = compareValue.Location },
                    OpType = opType,
                };
                return comStep;
            }
        }

        private class IrRxCreator : IReservedCompareStepCreator
        {
            public StepDoWhileBase Create(PrimitiveExpression lhs, ConditionalOpType opType,
                PrimitiveExpression rhs)
            {
                NumberModel compareValue;
                if (!StepCreatorUtil.TryConvertToInt(rhs, out compareValue))
                    return null;
                var comStep = new StepDoWhileIrRx
                {
                    Value = new Operand(compareValue.Value) { Location = compareValue.Location },
                    OpType = opType,
                };
                return comStep;
            }
        }

        private class ScRxCreator : IReservedCompareStepCreator
        {
            public StepDoWhileBase Create(PrimitiveExpression lhs, ConditionalOpType opType,
                PrimitiveExpression rhs)
            {
                // Unlike MixCtrl and IrRx, ScRx keeps the right operand as written, so an
                // identifier is carried through as an operand rather than converted to a number.
                if (!(rhs.InnerToken is NumberToken) && !(rhs.InnerToken is IdentifierToken))
                    return null;

                var operand = StepCreatorUtil.CreateOperand(rhs);
                var comStep = new StepDoWhileScRx()
                {
                    Op = operand,
                    OpType = opType,
                };
                return comStep;
            }
        }
    }
}
