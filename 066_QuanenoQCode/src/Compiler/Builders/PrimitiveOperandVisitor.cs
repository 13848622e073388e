/*
 * Builds one operand per primitive expression in a subtree, in walk order; a primitive is
 * converted whole and its children are not visited.
 */
using System.Collections.Generic;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.Builders
{
    class PrimitiveOperandVisitor : Syntax.QCodeSyntaxWalker
    {
        public PrimitiveOperandVisitor()
        {
            Operands = new List<Operand>();
        }

        public List<Operand> Operands { get; set; }

        public override void AcceptNode(INode node)
        {
            if (node is PrimitiveExpression)
            {
                Operands.Add(StepCreatorUtil.CreateOperand((PrimitiveExpression)node));
            }
            else
            {
                base.AcceptNode(node);
            }
        }
    }
}
