namespace Quaneno.QCode.Syntax
{
    /// <summary>
    /// 保留字Token
    /// </summary>
    public interface IReservedKeywordToken : IKeywordToken
    {
        /// <summary>
        /// 保留字ｉｄ
        /// </summary>
        ReservedWordId Id { get; }

    }
}
