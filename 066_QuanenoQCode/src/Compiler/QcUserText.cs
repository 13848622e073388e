/*
 * Holds the fixed strings the compiler matches in user code: path names, option keys, file keys
 * and one LED string key. The text of each constant is what counts, not the constant's name.
 */
namespace Quaneno.QCode.Compiler
{
    /// <summary>
    /// Every member is a const string, so each use is replaced by its text at compile time. The
    /// values cannot change at run time and can serve as switch case labels and attribute
    /// arguments.
    /// </summary>
    internal static class QcUserText
    {
        /// <summary>
        /// The texts vary in case and form, so "1ms" and "Int_1ms" are different strings, as are
        /// "PowerOn" and "Before_PowerOn".
        /// </summary>
        public const string Path1ms = "1ms";
        public const string Path1sec = "1sec";
        public const string Path2ms = "2ms";
        public const string Path256us = "256us";
        public const string Path4ms = "4ms";
        public const string Path4sec = "4sec";
        public const string Path500ms = "500ms";
        public const string Path512us = "512us";
        public const string Path8ms = "8ms";
        public const string PathBeforePowerOn = "Before_PowerOn";
        public const string PathEnforceCalibrate = "Enforce_Calibrate";
        public const string PathI2cError = "I2C_Error";
        public const string PathI2cRX = "I2C_RX";
        public const string PathI2cTxOk = "I2C_TX_Ok";
        public const string PathInt256us = "Int_256us";
        public const string PathInt512us = "Int_512us";
        public const string PathInt1ms = "Int_1ms";
        public const string PathInt16ms = "Int_16ms";
        public const string PathInt500ms = "Int_500ms";
        public const string PathInterrupt = "Interrupt";
        public const string PathIntTmr = "Int_Tmr";
        public const string PathIntTmr0 = "Int_Tmr0";
        public const string PathIntTmr1 = "Int_Tmr1";
        public const string PathIntTmr2 = "Int_Tmr2";
        public const string PathIntTmr3 = "Int_Tmr3";
        public const string PathIntTmrPwma = "Int_PWMA";
        public const string PathIntTmrPwmb = "Int_PWMB";
        public const string PathIntCmp = "Int_CMP";
        public const string PathIoExpCommFail = "IoExp_CommFail";
        public const string PathIrRx = "IR_RX";
        public const string PathKRecordTimeout = "KRecord_Timeout";
        /// <summary>
        /// The Lvd names come in several forms: Lvd alone, the levels Lvd_Lv5 down to Lvd_Lv1,
        /// digit-and-v names such as Lvd_2v0, and Lvd_max. Each is a distinct string.
        /// </summary>
        public const string PathLvd = "Lvd";
        public const string PathLvdLv5 = "Lvd_Lv5";
        public const string PathLvdLv4 = "Lvd_Lv4";
        public const string PathLvdLv3 = "Lvd_Lv3";
        public const string PathLvdLv2 = "Lvd_Lv2";
        public const string PathLvdLv1 = "Lvd_Lv1";
        public const string PathLvd2V0 = "Lvd_2v0";
        public const string PathLvd2V2 = "Lvd_2v2";
        public const string PathLvd2V4 = "Lvd_2v4";
        public const string PathLvd2V6 = "Lvd_2v6";
        public const string PathLvd2V7 = "Lvd_2v7";
        public const string PathLvd2V8 = "Lvd_2v8";
        public const string PathLvd3V0 = "Lvd_3v0";
        public const string PathLvd3V2 = "Lvd_3v2";
        public const string PathLvd3V3 = "Lvd_3v3";
        public const string PathLvd3V4 = "Lvd_3v4";
        public const string PathLvd3V6 = "Lvd_3v6";
        public const string PathLvd4V1 = "Lvd_4v1";
        public const string PathLvdMax = "Lvd_max";
        public const string PathMain = "Main";
        public const string PathPitchDetected = "Pitch_Detected";
        public const string PathPowerOn = "PowerOn";
        public const string PathRtc2Hz = "RTC_2Hz";
        public const string PathRtc64Hz = "RTC_64Hz";
        public const string PathRtc1024Hz = "RTC_1024Hz";
        public const string PathRtc4096Hz = "RTC_4096Hz";
        public const string PathRtc16384Hz = "RTC_16384Hz";
        public const string PathScRx = "SC_RX";
        public const string PathSlRx = "SL_RX";
        public const string PathSleep = "Sleep";
        public const string PathSoundDetected = "Sound_Detected";
        public const string PathSoundMuted = "Sound_Muted";
        public const string PathSpiEraseEnd = "SPI_EraseEnd";
        public const string PathSpiEraseTimeout = "SPI_EraseTimeout";
        public const string PathUartRX = "UART_RX";
        public const string PathVRGCTimeout = "VRGC_Timeout";
        /// <summary>
        /// The constant name and its text differ in word order here: PathVRTagAddFail holds
        /// "VT_AddTagFail". The three VT texts begin with VT_, while the others in this group begin
        /// with VR_ or VRGC_.
        /// </summary>
        public const string PathVRTagAddFail = "VT_AddTagFail";
        public const string PathVRTagBeforeRecord = "VT_BeforeRecord";
        public const string PathVRTagBeforeTraining = "VT_BeforeTraining";
        public const string PathVRUnknown = "VR_Unknown";
        public const string PathWakeup = "Wakeup";
        public const string PathWaveIDRX = "WaveID_RX";

        // Option string
        public const string OptionTestFrequencyWarping = "test_frequency_warping";
        /// <summary>
        /// The option keys are written in mixed styles: "test_frequency_warping" and "vrfile" are
        /// lower case, while the rest are capitalised with underscores.
        /// </summary>
        public const string OptionVRAdapt = "VR_Adapt";
        public const string OptionVRApplication = "VR_Application";
        public const string OptionVRFile = "vrfile";
        public const string OptionVRTimeoutExtend = "VR_Timeout_Extend";
        public const string OptionVTTagCount = "VT_TagCount";
        public const string OptionPwmIoMultiPins = "Multi_Pins";

        // File String
        public const string FileSpi0 = "SPI0_File";
        /// <summary>
        /// The SPI1 and UDR file keys share the _File ending with SPI0_File.
        /// </summary>
        public const string FileSpi1 = "SPI1_File";
        public const string FileUdr = "UDR_File";

        // Other SPI file related string
        public const string LedStr_SingleLedCounts = "Single_LedCount";
    }
}
