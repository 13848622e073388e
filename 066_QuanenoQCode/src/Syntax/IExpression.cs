namespace Quaneno.QCode.Syntax
{
    /// <summary>
    /// Expression node of the syntax tree.
    /// </summary>
    public interface IExpression : INode
    {
    }
}
