namespace Quaneno.QCode.Syntax
{
    /// <summary>
    /// 数字Token
    /// </summary>
    public interface INumberToken : IToken
    {
        /// <summary>
        /// 数字值
        /// </summary>
        int Value { get; }
    }
}
