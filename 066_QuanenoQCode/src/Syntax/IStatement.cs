namespace Quaneno.QCode.Syntax
{
    /// <summary>
    /// Statement of a section.
    /// </summary>
    public interface IStatement : INode
    {
    }
}
