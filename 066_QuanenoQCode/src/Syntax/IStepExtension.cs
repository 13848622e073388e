namespace Quaneno.QCode.Syntax
{
    /// <summary>
    /// Extension written after a step, such as a repeat count or a background level list.
    /// </summary>
    public interface IStepExtension : INode
    {
    }
}
