namespace Quaneno.QCode.Syntax
{
    /// <summary>
    /// QCode 频率标记
    /// </summary>
    public interface IFrequencyToken : IToken
    {
        /// <summary>
        /// 以Hz为单位的频率
        /// </summary>
        double ValueInHz { get;}

        /// <summary>
        /// 以KHz为单位的频率
        /// </summary>
        double ValueInKHz { get; }

        /// <summary>
        /// 以MHz为单位的频率
        /// </summary>
        double ValueInMHz { get; }
    }
}
