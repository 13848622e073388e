/*
 * Builds do-while steps whose loop condition compares one of the reserved words ir_rx, sc_rx,
 * i2c_rx or uart_rx with a number or identifier. CreateStep checks the condition's shape, maps the
 * operator and picks a per-keyword inner creator, cached per instance, to build the typed step.
 * Returning null at any point declines the condition. Only after a step is produced are the loop
 * body's steps built through the injected path step builder and attached as a StepCollection.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.IxbeZo.Builders.LoopStepCreators
{
    internal class ReservedCompareDoWhileStepCreator : DoWhileStepCreatorBase
    {
        #region - Members -

        private IPathStepBuilder _stepBuilder;
        /// <summary>
        /// Caches the creator for each keyword, including null for unsupported keywords, so each
        /// keyword goes through the switch once per instance.
        /// </summary>
        private readonly Dictionary<ReservedWordId, IReservedCompareStepCreator> _cache = new Dictionary<ReservedWordId, IReservedCompareStepCreator>();
        #endregion

        #region - Constructor -

        public ReservedCompareDoWhileStepCreator(IPathStepBuilder stepBuilder)
        {
            _stepBuilder = stepBuilder;
        }

        #endregion

        #region - Override Methods -

        protected override IDoWhileStep CreateStep(IEnumerable<IStep> steps, IExpression condition)
        {
            BinaryOperatorExpression expr = condition as BinaryOperatorExpression;
            if (expr == null)
                return null;

            // Only the first two sub-expressions are read, and both must be primitive expressions.
            var arr = expr.Expressions.ToList();
            var leftPrimExpr = arr[0] as PrimitiveExpression;
            var rightPrimExpr = arr[1] as PrimitiveExpression;

            if (leftPrimExpr == null)
                return null;

            if (rightPrimExpr == null)
                return null;

            var lhs = leftPrimExpr.InnerToken as ReservedWordToken;

            if (lhs == null)
                return null;

            if (lhs.Id == ReservedWordId.port)
                return null;

            var rhs = rightPrimExpr.InnerToken;
            // Only a number or identifier is accepted on the right, as in `uart_rx == 10` or
            // `uart_rx == x`. The empty branch just lets these through.
            if (rhs is NumberToken || rhs is IdentifierToken)
            {

            }
            else
            {
                return null;
            }

            var opType = StepCreatorUtil.ConvertToOpType(expr.Id);
            if (opType == null)
                return null;

            // Any reserved word other than the four handled in GetCreatorImpl gives null here, and
            // the condition is declined.
            IReservedCompareStepCreator reservedCompareStepCreator = GetCreator(lhs.Id);
            if (reservedCompareStepCreator == null)
                return null;

            StepDoWhileBase doWhileStep = reservedCompareStepCreator.Create(leftPrimExpr, opType.Value, rightPrimExpr);
            if (doWhileStep == null)
                return null;

            // The body is built only once the condition is accepted. Each body step is built by
            // BuildStep and added in source order.
            var collection = new StepCollection();
            foreach (var expressionStep in steps)
            {
                collection.Steps.Add(_stepBuilder.BuildStep(expressionStep));
            }
            doWhileStep.Step = collection;

            return doWhileStep;
        }

        #endregion

        #region - Method -

        private static IReservedCompareStepCreator GetCreatorImpl(ReservedWordId keyword)
        {
            switch (keyword)
            {
                case ReservedWordId.ir_rx:
                    return new IrRxCreator();
                case ReservedWordId.sc_rx:
                    return new ScRxCreator();
                case ReservedWordId.i2c_rx:
                    return new I2cRxCreator();
                case ReservedWordId.uart_rx:
                    return new UartRxCreator();
                default:
                    return null;
            }
        }

        private IReservedCompareStepCreator GetCreator(ReservedWordId keyword)
        {
            IReservedCompareStepCreator creator;
            if (_cache.TryGetValue(keyword, out creator))
                return creator;

            creator = GetCreatorImpl(keyword);
            _cache[keyword] = creator;

            return creator;
        }
        #endregion

        #region - Inner Class -

        class IrRxCreator : IReservedCompareStepCreator
        {
            #region IReservedCompareStepCreator Members

            public StepDoWhileBase Create(PrimitiveExpression lhs, ConditionalOpType opType, PrimitiveExpression rhs)
            {
                NumberModel number;
                // The right side must convert through TryConvertToInt. The step then stores a
                // constant operand that keeps the number's location, so only values that convert
                // are accepted.
                if (StepCreatorUtil.TryConvertToInt(rhs, out number) == false)
                    return null;

                var step = new StepDoWhileIrRx
                           {
                               Value = new Operand(number.Value) {Location = number.Location},
                               OpType = opType
                           };

                return step;
            }

            #endregion
        }

        class ScRxCreator : IReservedCompareStepCreator
        {
            #region IReservedCompareStepCreator Members

            public StepDoWhileBase Create(PrimitiveExpression lhs, ConditionalOpType opType, PrimitiveExpression rhs)
            {
                var rhsValue = rhs.InnerToken;
                // The right side is limited to a number or identifier token, and CreateOperand
                // builds the operand, so no integer conversion is made here as in IrRxCreator.
                if (rhsValue is NumberToken || rhsValue is IdentifierToken)
                {
                    
                }
                else
                {
                    return null;
                }

                var op = StepCreatorUtil.CreateOperand(rhs);
                var step = new StepDoWhileScRx
                {
                    Op = op,
                    OpType = opType
                };

                return step;
            }

            #endregion
        }

        class I2cRxCreator : IReservedCompareStepCreator
        {
            #region IReservedCompareStepCreator Members

            public StepDoWhileBase Create(PrimitiveExpression lhs, ConditionalOpType opType, PrimitiveExpression rhs)
            {
                var rhsValue = rhs.InnerToken;
                // Same check and operand building as ScRxCreator, producing a StepDoWhileI2cRx.
                if (rhsValue is NumberToken || rhsValue is IdentifierToken)
                {
                    
                }
                else
                {
                    return null;
                }

                var op = StepCreatorUtil.CreateOperand(rhs);
                var step = new StepDoWhileI2cRx
                {
                    Op = op,
                    OpType = opType
                };
                
                return step;
            }

            #endregion
        }

        class UartRxCreator : IReservedCompareStepCreator
        {
            #region IReservedCompareStepCreator Members

            public StepDoWhileBase Create(PrimitiveExpression lhs, ConditionalOpType opType, PrimitiveExpression rhs)
            {
                var rhsValue = rhs.InnerToken;
                // Same check and operand building as ScRxCreator, producing a StepDoWhileUartRx.
                if (rhsValue is NumberToken || rhsValue is IdentifierToken)
                {
                    
                }
                else
                {
                    return null;
                }

                var op = StepCreatorUtil.CreateOperand(rhs);
                var step = new StepDoWhileUartRx
                           {
                               Op = op,
                               OpType = opType
                           };

                return step;
            }

            #endregion
        }
        /// <summary>
        /// An implementation returns a loop step without a body, or null to decline; CreateStep
        /// attaches the body afterwards.
        /// </summary>
        interface IReservedCompareStepCreator
        {
            StepDoWhileBase Create(PrimitiveExpression lhs, ConditionalOpType opType, PrimitiveExpression rhs);
        }
        #endregion
    }
}
