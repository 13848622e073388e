/*
 * Binary operator node holding two operand expressions and an Operator child; Id reports the
 * operator kind, or UNKNOWN when no operator child exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Syntax
{
    public class BinaryOperatorExpression : Node, IExpression
    {
        public IEnumerable<IExpression> Expressions
        {
            get
            {
                return Children.OfType<IExpression>();
            }
        }

        public OperatorId Id
        {
            get
            {
                var op = Op;
                if (op == null)
                {
                    return OperatorId.UNKNOWN;
                }
                return op.OperatorType;
            }
        }

        Operator Op
        {
            get {
                return Children.OfType<Operator>().FirstOrDefault();
            }
        }

        public override string ToString()
        {
            var expr = Expressions.ToList();
            // With fewer than two operands, ToString falls back to "Node [n]".
            if (expr.Count < 2)
            {
                return base.ToString();
            }
            // Prints the first operand, the operator text and the second operand with no spaces,
            // for example "a+b"; a missing operator prints nothing between them.
            return expr[0].ToString() + Op?.ToString() + expr[1].ToString();
        }
    }
}
