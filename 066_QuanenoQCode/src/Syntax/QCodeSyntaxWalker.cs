/*
 * Visitor base that walks depth-first through every child in order by calling each child's Accept.
 * Errors, trivia and tokens are ignored unless a subclass overrides them.
 */
namespace Quaneno.QCode.Syntax
{
    public abstract class QCodeSyntaxWalker : IVisitor
    {
        public virtual void AcceptError(ErrorNode error)
        {
        }

        public virtual void AcceptTrivia(Trivia trivia)
        {
        }

        public virtual void AcceptNode(INode node)
        {
            foreach (var child in node.Children)
            {
                child.Accept(this);
            }
        }

        public virtual void AcceptToken(IToken token)
        {
        }
    }
}
