namespace Quaneno.Bin.Core
{
    /// <summary>
    /// The options of the assembler (Nyasm) bin files under the names of their bin functions. Each
    /// names the option item that the bin file readers fill for that function.
    /// </summary>
    public static class BinFunctionTool
    {
        public const OptionItem AsmVersion = OptionItem.AsmVersion;
        public const OptionItem BaseTime2 = OptionItem.BaseTime2;
        public const OptionItem BuzzerFullScale = OptionItem.BuzzerCurrent;
        public const OptionItem CalFixTimes = OptionItem.CalFixTimes;
        /// <summary>External low crystal oscillator type.</summary>
        public const OptionItem ElxtOscType = OptionItem.LowOscillatorFrequency;
        /// <summary>Brown-out (low voltage) reset on or off; LVR is its level.</summary>
        public const OptionItem EnableBOR = OptionItem.LVR;
        public const OptionItem HighOSCSelect = OptionItem.HighOscillatorFrequency;
        public const OptionItem InputSchmittMode = OptionItem.InputVoltageSchmittTrigger;
        public const OptionItem IrCarrierPowerFullScale = OptionItem.IrTxCurrent;
        public const OptionItem IrTxCarrierInternal = OptionItem.IrCarry;
        public const OptionItem LVR = OptionItem.LvrSetting;
        public const OptionItem LargeSinkCurrent = OptionItem.LargeSink;
        public const OptionItem LcdLedDrvVoltageExtInt = OptionItem.LcdRegulator;
        public const OptionItem LcdLedSelect = OptionItem.Lcd;
        public const OptionItem LowPowerExtCaptLevelEnable = OptionItem.LowPowerExtCaptLevelEnable;
        public const OptionItem PinConnect = OptionItem.PinConnect;
        public const OptionItem PinIoMode = OptionItem.PinIOMode;
        public const OptionItem PinNtIoMode = OptionItem.PinNtIoMode;
        public const OptionItem Pin_FactorB = OptionItem.Pin_FactorB;
        public const OptionItem Pin_InputType = OptionItem.PinInputType;
        public const OptionItem Pin_OutCurrent = OptionItem.OutputCurrent;
        public const OptionItem Pin_Output = OptionItem.OutputInitial;
        public const OptionItem Pin_TscanUse = OptionItem.TScan;
        public const OptionItem Pin_Type = OptionItem.PinType;
        public const OptionItem SinkCurrent = OptionItem.SinkCurrent;
        public const OptionItem TPNoScan = OptionItem.TPNoScan;
        public const OptionItem Timer0Src = OptionItem.Timer0Source;
        public const OptionItem VlcdSource = OptionItem.VlcdSource;
        public const OptionItem WdtEnable = OptionItem.WDT;
    }
}
