namespace Quaneno.QCode.Syntax
{
    /// <summary>
    /// 可编辑Token
    /// </summary>
    public interface IEditableToken : IToken
    {
        /// <summary>
        /// 设置值
        /// </summary>
        void SetValue(string value);

    }
}
