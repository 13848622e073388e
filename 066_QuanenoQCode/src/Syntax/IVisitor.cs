/*
 * Visitor over QCode syntax trees, with one callback each for nodes, tokens, error nodes and
 * trivia.
 */
namespace Quaneno.QCode.Syntax
{
    /// <summary>
    /// QCode 语法树访问器
    /// </summary>
    public interface IVisitor
    {
        void AcceptNode(INode node);

        void AcceptToken(IToken token);

        void AcceptError(ErrorNode error);

        void AcceptTrivia(Trivia trivia);
    }
}
