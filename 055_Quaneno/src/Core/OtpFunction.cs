namespace Quaneno.Core
{
    /// <summary>
    /// OTPオプションの機能を表す列挙型です。
    /// </summary>
    public enum OtpFunction
    {
        /// <summary>
        /// ハードウェアブランキングを表します。
        /// </summary>
        HARDWARE_BLANKING = 0,
        /// <summary>
        /// ハードウェアチェックサムを表します。
        /// </summary>
        HARDWARE_CHECKSUM = 1,
        /// <summary>
        /// コードチェックサムを表します。
        /// </summary>
        CODE_CHECKSUM = 7,
        /// <summary>
        /// DACボリュームコントロールを表します。
        /// </summary>
        DAC_VOLUME_CONTROL = 2,
        /// <summary>
        /// 外部クロックを表します。
        /// </summary>
        EXTERNAL_OSCILLATOR = 3,
        /// <summary>
        /// 消去制限を表します。
        /// </summary>
        LIMITED_WRITING_TIMES_ERASE = 4,
        /// <summary>
        /// Resetピンを表します。
        /// </summary>
        RESET = 5
    }
}
