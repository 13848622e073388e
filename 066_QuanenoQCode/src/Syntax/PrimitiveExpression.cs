/*
 * Leaf expression that wraps one token together with its operand kind. The token becomes the first
 * child at construction, so the node's span starts as the token's span. ToString defers to the
 * token.
 */
namespace Quaneno.QCode.Syntax
{
    public class PrimitiveExpression : Node, IExpression
    {
        public PrimitiveExpression(OperandId id, IElement token)
        {
            this.OperandType = id;
            this.InnerToken = token;
            AppendChildren(token);
        }

        public IElement InnerToken
        {
            get;
            private set;
        }

        public OperandId OperandType
        {
            get;
            set;
        }

        public override string ToString()
        {
            return InnerToken.ToString();
        }
    }
}
