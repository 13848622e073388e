using System.Linq;

namespace Quaneno.QCode.Syntax
{
    public class UnaryOperatorExpression : Node, IExpression
    {
        public IExpression Expression
        {
            get
            {
                return Children.OfType<IExpression>().FirstOrDefault();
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
            get
            {
                return Children.OfType<Operator>().FirstOrDefault();
            }
        }

        /// <summary>
        /// INCREMENT and DECREMENT are printed after the operand, every other operator before it.
        /// Both the operator and the operand must be present.
        /// </summary>
        public override string ToString()
        {
            var oid = this.Id;
            if (oid == OperatorId.INCREMENT || oid == OperatorId.DECREMENT)
            {
                return Expression.ToString() + Op.ToString();
            }
            return Op.ToString() + Expression.ToString();
        }
    }
}
