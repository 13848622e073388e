namespace Quaneno.QCode.Syntax
{
    /// <summary>
    /// QCode 时间Token
    /// </summary>
    public interface ITimeToken : IToken
    {
        /// <summary>
        /// 以秒为单位的时间
        /// </summary>
        double TimeInSeconds { get; }

        /// <summary>
        /// 以ms为单位的时间
        /// </summary>
        double TimeInMs { get; }

        /// <summary>
        /// 以us为单位的时间
        /// </summary>
        double TimeInUs { get; }
    }
}
