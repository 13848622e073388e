namespace Quaneno.QCode.Syntax
{
    /// <summary>
    /// 自定义名称Token
    /// 用于表示标识符和别名
    /// </summary>
    public interface IKeywordToken : IToken
    {
        /// <summary>
        /// 文本
        /// </summary>
        string Name { get;}
    }
}
