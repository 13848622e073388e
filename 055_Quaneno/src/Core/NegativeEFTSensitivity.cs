namespace Quaneno.Core
{
    /// <summary>
    /// NegativeEFT感度を表します
    /// </summary>
    public enum NegativeEFTSensitivity
    {
        /// <summary>
        /// The low
        /// </summary>
        Low,
        /// <summary>
        /// The normal
        /// </summary>
        Normal,
        /// <summary>
        /// The unknown
        /// </summary>
        Unknown = -1
    }
}
