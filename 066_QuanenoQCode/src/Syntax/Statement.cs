/*
 * Statement node kinds: a plain base, a declaration whose identifier is its first child, an
 * expression assignment, and an option sub-declaration that groups declarations.
 */
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Syntax
{    
    public class Statement : Node, IStatement
    {
    }

    public class DeclarationStatement : Statement
    {
        public DeclarationStatement(IToken identifier)
        {
            this.AppendChildren(identifier);
            this.Identifier = identifier;
        }

        public IToken Identifier { get; private set; }

        public IEnumerable<IToken> Values
        {
            get
            {
                // Needs at least one child INode, or First throws; the values are that node's
                // token children.
                return Children.OfType<INode>().First().Children.OfType<IToken>();
            }
        }
    }

    public class ExpressionAssignStatement : Statement
    {
        public IExpression Expression
        {
            get
            {
                return Children.OfType<IExpression>().FirstOrDefault();
            }
        }
    }

    public class OptionSubDeclarationStatement : Statement
    {
        /// <summary>
        /// Set by callers and not added as a child, so it takes no part in the span.
        /// </summary>
        public IToken Identifier { get; set; }
        public IEnumerable<DeclarationStatement> Statements
        {
            get
            {
                return Children.OfType<DeclarationStatement>();
            }
        }
    }
}
