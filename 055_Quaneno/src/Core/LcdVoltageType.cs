namespace Quaneno.Core
{
    /// <summary>
    /// LCD bias voltage type.
    /// </summary>
    public enum LcdVoltageType
    {
        /// <summary>
        /// The member values 0 to 3 follow declaration order. Unknown is -1.
        /// </summary>
        Unknown = -1,
        /// <summary>
        /// The default value of 0 is V1X.
        /// </summary>
        V1X = 0,
        V2X = 1,
        V3X = 2,
        VLCD = 3
    }
}
