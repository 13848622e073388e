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
        RESET = 5,

        // Names the tools use: one that respells or restates a member above shares its value.
        /// <summary>AutoComparison</summary>
        AutoComparison = 8,
        /// <summary>BlankCheck</summary>
        BlankCheck = 9,
        /// <summary>BlankCheckHardware</summary>
        BlankCheckHardware = 10,
        /// <summary>CheckSum_ForFixedFileSize</summary>
        CheckSum_ForFixedFileSize = 11,
        /// <summary>Another name for CODE_CHECKSUM.</summary>
        CodeChecksum = CODE_CHECKSUM,
        /// <summary>DAC_CONTROL</summary>
        DAC_CONTROL = 12,
        /// <summary>DisableResetOption</summary>
        DisableResetOption = 13,
        /// <summary>ExternalReset</summary>
        ExternalReset = 14,
        /// <summary>FDBDigitalMode</summary>
        FDBDigitalMode = 15,
        /// <summary>InternalBlankCheckRead</summary>
        InternalBlankCheckRead = 16,
        /// <summary>OTPX2</summary>
        OTPX2 = 17,
        /// <summary>Oscillator_Ext_XTAL_Int_XTAL</summary>
        Oscillator_Ext_XTAL_Int_XTAL = 18,
        /// <summary>OtpPwm</summary>
        OtpPwm = 19,
        /// <summary>Profiling</summary>
        Profiling = 20,
        /// <summary>QCode</summary>
        QCode = 21,
        /// <summary>QUAD</summary>
        QUAD = 22,
        /// <summary>SecurityCode</summary>
        SecurityCode = 23,
        /// <summary>SupportULL</summary>
        SupportULL = 24,
        /// <summary>VerifyHardware</summary>
        VerifyHardware = 25
    }
}
