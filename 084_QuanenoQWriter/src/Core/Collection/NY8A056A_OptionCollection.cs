/*
 * Reads the NY8A056A options straight from the bin file, with the global title set and NY8A056A
 * rules, without the NY8A051C base. Its constructor registers 20 options in one pass. The list
 * overlaps the NY8B071A and NY8B062D collections, which use the same rules and titles, but it adds
 * PowerOnMode and leaves out the two VinVref inputs.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QWriter.Core.Collection
{
    /// <summary>
    /// Stores NY8A056A options.
    /// </summary>
    internal class NY8A056A_OptionCollection : Abstract_OptionCollection
    {
        /// <inheritdoc />
        protected override Abstract_TitleCollection TitleCollection { get; } = new Global_TitleCollection();

        /// <inheritdoc />
        protected override System.Collections.Generic.Dictionary<OptionItem, IRule> Rules { get; } = new NY8A056A_RuleCollection();

        /// <summary>
        /// Creates <see cref="NY8A056A_OptionCollection"/> instance.
        /// </summary>
        /// <param name="binFile"></param>
        public NY8A056A_OptionCollection(IBinFile binFile) : base(binFile)
        {
            this[OptionItem.HighOscillator] = GenerateOptionResult<OscillatorType>(OptionItem.HighOscillator);
            this[OptionItem.LowOscillator] = GenerateOptionResult<OscillatorType>(OptionItem.LowOscillator);
            this[OptionItem.OscillatorClock] = GenerateOptionResult<OscillatorClockType>(OptionItem.OscillatorClock);
            this[OptionItem.InstructionClockType] = GenerateOptionResult<InstructionClockType>(OptionItem.InstructionClockType);
            // LowVoltageReset is read as LvrSettingType, not as a switch.
            this[OptionItem.LowVoltageReset] = GenerateOptionResult<LvrSettingType>(OptionItem.LowVoltageReset);
            this[OptionItem.Voltage] = GenerateOptionResult<VoltageType>(OptionItem.Voltage);
            this[OptionItem.WDT] = GenerateOptionResult<SwitchType>(OptionItem.WDT);
            this[OptionItem.WDTPresetWindow] = GenerateOptionResult<WDTEventType>(OptionItem.WDTPresetWindow);
            this[OptionItem.WDTPresetTime] = GenerateOptionResult<TimeType>(OptionItem.WDTPresetTime);
            // SleepMode is read as a SwitchType, the same type used for WDT and PowerOnMode.
            this[OptionItem.SleepMode] = GenerateOptionResult<SwitchType>(OptionItem.SleepMode);
            this[OptionItem.SleepTime] = GenerateOptionResult<TimeType>(OptionItem.SleepTime);
            this[OptionItem.Timer0ClockSource] = GenerateOptionResult<Timer0SourceType>(OptionItem.Timer0ClockSource);
            // IrCurrent is read here, which NY8B062D does not do although it uses the same rules.
            this[OptionItem.IrCurrent] = GenerateOptionResult<IrCurrentType>(OptionItem.IrCurrent);

            // VDD gets its own VoltageType entry, separate from Voltage above.
            this[OptionItem.VDD] = GenerateOptionResult<VoltageType>(OptionItem.VDD);
            this[OptionItem.StartupClockMode] = GenerateOptionResult<StartupClockType>(OptionItem.StartupClockMode);
            this[OptionItem.ExternalClockToInstClock] = GenerateOptionResult<ExternalClockToInstClockType>(OptionItem.ExternalClockToInstClock);
            this[OptionItem.ReadBlOutputData] = GenerateOptionResult<ReadOutputDataType>(OptionItem.ReadBlOutputData);
            // None of the other collections here read PowerOnMode.
            this[OptionItem.PowerOnMode] = GenerateOptionResult<SwitchType>(OptionItem.PowerOnMode);
            this[OptionItem.HighOscBackupPowerDownDisable] = GenerateOptionResult<ExternalCrystalOscillatorBackupDisableType>(OptionItem.HighOscBackupPowerDownDisable);
            // TrimOffsetValue comes last; no VinVref entries follow, unlike NY8B071A and NY8B062D.
            this[OptionItem.TrimOffsetValue] = GenerateOptionResult<TrimOffset>(OptionItem.TrimOffsetValue);
        }
    }
}
