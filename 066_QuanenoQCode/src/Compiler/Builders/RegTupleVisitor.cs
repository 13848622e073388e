/*
 * Collects a register operand for each identifier token in walk order and ignores all other
 * tokens.
 */
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.Builders
{
    class RegTupleVisitor:Syntax.QCodeSyntaxWalker
    {
        public readonly List<Operand> Operands = new List<Operand>();


        public override void AcceptToken(Syntax.IToken token)
        {
            if (token is Syntax.IdentifierToken)
                Operands.Add(StepCreatorUtil.CreateRegOperand((Syntax.IKeywordToken)(Syntax.IdentifierToken)token));
        }

    }
}
