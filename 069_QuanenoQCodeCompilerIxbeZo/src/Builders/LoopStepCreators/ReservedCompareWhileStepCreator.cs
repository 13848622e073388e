/*
 * Turns a while loop whose condition compares a reserved word with a number or identifier, as in
 * scrx == 1, into a while step made for that word. CreateStep checks the shape of the binary
 * expression and maps its operator to a ConditionalOpType. It then takes a per-keyword creator
 * from a cache that is filled on first use, and that creator builds the step from the right-hand
 * side. The body statements are compiled and attached only after a step exists. Every failed check
 * returns null.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;
using Quaneno.QCode.Syntax;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.IxbeZo.Builders.LoopStepCreators
{
    class ReservedCompareWhileStepCreator : WhileStepCreatorBase
    {
        IPathStepBuilder _stepBuilder;
        /// <summary>
        /// Holds one entry per keyword looked up, including null for keywords without a creator, so
        /// GetCreatorImpl runs at most once per keyword per instance.
        /// </summary>
        readonly Dictionary<ReservedWordId, IReservedCompareStepCreator> _cache = new Dictionary<ReservedWordId, IReservedCompareStepCreator>();

        public ReservedCompareWhileStepCreator(IPathStepBuilder stepBuilder)
        {
            _stepBuilder = stepBuilder;
        }

        protected override IWhileStep CreateStep(IEnumerable<IStep> steps, IExpression condition)
        {
            // reserved_word operator exp
            // scrx == 1
            BinaryOperatorExpression expr = condition as BinaryOperatorExpression;
            if (expr == null)
            {
                return null;
            }
            // Only the first two operands are used; both must be primitive expressions and the
            // left one must hold a reserved word.
            var list = expr.Expressions.ToList();
            var left_expr = list[0] as PrimitiveExpression;
            var right_expr = list[1] as PrimitiveExpression;
            if (left_expr == null)
            {
                return null;
            }
            if (right_expr == null)
            {
                return null;
            }
            var left_token = left_expr.InnerToken as ReservedWordToken;
            if (left_token == null)
            {
                return null;
            }
            // OUT on the left is rejected here; GetCreatorImpl would also return null for it.
            if (left_token.Id == ReservedWordId.OUT)
            {
                return null;
            }
            var right_token = right_expr.InnerToken;
            // The right side must be a number or an identifier token; the ScRx, I2cRx and UartRx
            // creators repeat this check.
            if (!(right_token is NumberToken || right_token is IdentifierToken))
            {
                return null;
            }
            // Operators that ConvertToOpType cannot map come back as null and stop the
            // translation.
            ConditionalOpType? opType = StepCreatorUtil.ConvertToOpType(expr.Id);
            if (opType == null)
            {
                return null;
            }
            var creator = GetCreator(left_token.Id);
            if (creator == null)
            {
                return null;
            }
            var step = creator.Create(left_expr, opType.Value, right_expr);
            if (step == null)
            {
                return null;
            }
            // The body is compiled only once the condition has been fully accepted, so a rejected
            // condition builds no body steps.
            var substeps = new StepCollection();
            foreach (var step_itr in steps)
            {
                substeps.Steps.Add(_stepBuilder.BuildStep(step_itr));
            }
            step.Step = substeps;
            return step;
        }

        /// <summary>
        /// Only IRRX, SCRX, I2CRX and UARTRX have creators; any other keyword gives null, and
        /// GetCreator caches that null as well.
        /// </summary>
        static IReservedCompareStepCreator GetCreatorImpl(ReservedWordId keyword)
        {
            if (keyword == ReservedWordId.IRRX)
            {
                return new IrRxCreator();
            }
            else if (keyword == ReservedWordId.SCRX)
            {
                return new ScRxCreator();
            }
            else if (keyword == ReservedWordId.I2CRX)
            {
                return new I2cRxCreator();
            }
            else if (keyword == ReservedWordId.UARTRX)
            {
                return new UartRxCreator();
            }
            return null;
        }

        IReservedCompareStepCreator GetCreator(ReservedWordId keyword)
        {
            IReservedCompareStepCreator creator;
            if (_cache.TryGetValue(keyword, out creator))
            {
                return creator;
            }
            creator = GetCreatorImpl(keyword);
            // Storing a null creator too keeps later lookups for an unsupported keyword from
            // calling GetCreatorImpl again.
            _cache[keyword] = creator;
            return creator;
        }

        /// <summary>
        /// Each implementation turns the right-hand side into the compare value of its own step
        /// type; none of the four reads the lhs argument.
        /// </summary>
        interface IReservedCompareStepCreator
        {
            StepWhileBase Create(PrimitiveExpression lhs, ConditionalOpType opType, PrimitiveExpression rhs);
        }

        class IrRxCreator : IReservedCompareStepCreator
        {
            /// <summary>
            /// IRRX needs a right side that TryConvertToInt accepts. The converted number is
            /// wrapped in a new Operand that carries the literal's location, so irrx == 5 gives
            /// Value 5 with the given OpType.
            /// </summary>
            public StepWhileBase Create(PrimitiveExpression lhs, ConditionalOpType opType, PrimitiveExpression rhs)
            {
                NumberModel compareValue;
                if (!StepCreatorUtil.TryConvertToInt(rhs, out compareValue))
                {
                    return null;
                }
                return new StepWhileIrRx()
                {
                    Value = new Operand(compareValue.Value)
                    {
                        Location = compareValue.Location
                    },
                    OpType = opType
                };
            }
        }

        class ScRxCreator : IReservedCompareStepCreator
        {
            /// <summary>
            /// The right side is kept as an operand built by CreateOperand, so either a number or
            /// an identifier can serve as the compare value.
            /// </summary>
            public StepWhileBase Create(PrimitiveExpression lhs, ConditionalOpType opType, PrimitiveExpression rhs)
            {
                if (!(rhs.InnerToken is NumberToken || rhs.InnerToken is IdentifierToken))
                {
                    return null;
                }
                var val = StepCreatorUtil.CreateOperand(rhs);
                return new StepWhileScRx()
                {
                    Op = val,
                    OpType = opType
                };
            }
        }

        class I2cRxCreator : IReservedCompareStepCreator
        {
            public StepWhileBase Create(PrimitiveExpression lhs, ConditionalOpType opType, PrimitiveExpression rhs)
            {
                if (!(rhs.InnerToken is NumberToken || rhs.InnerToken is IdentifierToken))
                {
                    return null;
                }
                var val = StepCreatorUtil.CreateOperand(rhs);
                return new StepWhileI2cRx()
                {
                    Op = val,
                    OpType = opType
                };
            }
        }

        class UartRxCreator : IReservedCompareStepCreator
        {
            public StepWhileBase Create(PrimitiveExpression lhs, ConditionalOpType opType, PrimitiveExpression rhs)
            {
                if (!(rhs.InnerToken is NumberToken || rhs.InnerToken is IdentifierToken))
                {
                    return null;
                }
                var val = StepCreatorUtil.CreateOperand(rhs);
                return new StepWhileUartRx()
                {
                    Op = val,
                    OpType = opType
                };
            }
        }
    }
}
