namespace Quaneno.QCode
{
    /// <summary>
    /// UNKNOWN is -1 so that GPIO and PWM keep the values 0 and 1.
    /// </summary>
    internal enum NY9TOutputType
    {
        /// <summary>
        /// 未指定を表します。
        /// </summary>
        UNKNOWN = -1,

        /// <summary>
        /// デジタル出力として使用することを指定します。
        /// </summary>
        GPIO = 0,

        /// <summary>
        /// PWM 出力として使用することを指定します。
        /// </summary>
        PWM = 1,
    }
}
