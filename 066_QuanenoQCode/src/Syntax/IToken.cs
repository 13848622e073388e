namespace Quaneno.QCode.Syntax
{
    /// <summary>
    /// Token 是树的叶子节点
    /// </summary>
    public interface IToken : IElement
    {
        /// <summary>
        /// Token的原始文本
        /// </summary>
        string OriginalText { get; }
    }
}
