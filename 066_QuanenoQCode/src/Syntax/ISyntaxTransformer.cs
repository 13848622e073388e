namespace Quaneno.QCode.Syntax
{
    /// <summary>
    /// 转字符串
    /// </summary>
    interface ISyntaxTransformer
    {
        /// <summary>
        /// 转换成字符串
        /// </summary>
        string Transform(string sourceText);
    }
}
