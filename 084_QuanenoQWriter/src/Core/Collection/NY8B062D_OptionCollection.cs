/*
 * Reads the NY8B062D options from the bin file with the global title set and NY8A056A rules,
 * directly on the abstract base. Its constructor registers 19 options. Compared with NY8B071A,
 * which uses the same rules and titles, it leaves out SleepMode and IrCurrent and keeps everything
 * else in the same order.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QWriter.Core.Collection
{
    /// <summary>
    /// Stores NY8B062D options.
    /// </summary>
    internal class NY8B062D_OptionCollection : Abstract_OptionCollection
    {
        /// <inheritdoc />
        protected override Abstract_TitleCollection TitleCollection { get; } = new Global_TitleCollection();

        /// <inheritdoc />
        protected override System.Collections.Generic.Dictionary<OptionItem, IRule> Rules { get; } = new NY8A056A_RuleCollection();

        /// <summary>
        /// Creates <see cref="NY8B062D_OptionCollection"/> instance.
        /// </summary>
        /// <param name="binFile"></param>
        public NY8B062D_OptionCollection(IBinFile binFile) : base(binFile)
        {
            // Options are read in the order listed, each with its own TryGetOption call on the bin
            // file. A failed read still produces an entry, holding a null value.
            this[OptionItem.HighOscillator] = GenerateOptionResult<OscillatorType>(OptionItem.HighOscillator);
            this[OptionItem.LowOscillator] = GenerateOptionResult<OscillatorType>(OptionItem.LowOscillator);
            this[OptionItem.OscillatorClock] = GenerateOptionResult<OscillatorClockType>(OptionItem.OscillatorClock);
            this[OptionItem.InstructionClockType] = GenerateOptionResult<InstructionClockType>(OptionItem.InstructionClockType);
            this[OptionItem.LowVoltageReset] = GenerateOptionResult<LvrSettingType>(OptionItem.LowVoltageReset);
            this[OptionItem.Voltage] = GenerateOptionResult<VoltageType>(OptionItem.Voltage);
            this[OptionItem.WDT] = GenerateOptionResult<SwitchType>(OptionItem.WDT);
            this[OptionItem.WDTPresetWindow] = GenerateOptionResult<WDTEventType>(OptionItem.WDTPresetWindow);
            this[OptionItem.WDTPresetTime] = GenerateOptionResult<TimeType>(OptionItem.WDTPresetTime);
            // SleepTime is read even though no SleepMode entry is registered for this chip.
            this[OptionItem.SleepTime] = GenerateOptionResult<TimeType>(OptionItem.SleepTime);
            // Timer0ClockSource ends the first group; no IrCurrent entry follows here, unlike
            // NY8B071A and NY8A056A.
            this[OptionItem.Timer0ClockSource] = GenerateOptionResult<Timer0SourceType>(OptionItem.Timer0ClockSource);

            this[OptionItem.VDD] = GenerateOptionResult<VoltageType>(OptionItem.VDD);
            this[OptionItem.StartupClockMode] = GenerateOptionResult<StartupClockType>(OptionItem.StartupClockMode);
            this[OptionItem.ExternalClockToInstClock] = GenerateOptionResult<ExternalClockToInstClockType>(OptionItem.ExternalClockToInstClock);
            this[OptionItem.ReadBlOutputData] = GenerateOptionResult<ReadOutputDataType>(OptionItem.ReadBlOutputData);
            this[OptionItem.HighOscBackupPowerDownDisable] = GenerateOptionResult<ExternalCrystalOscillatorBackupDisableType>(OptionItem.HighOscBackupPowerDownDisable);
            // VinVref_A and VinVref_B are separate entries that share the InputVoltageLevel type.
            this[OptionItem.VinVref_A] = GenerateOptionResult<InputVoltageLevel>(OptionItem.VinVref_A);
            this[OptionItem.VinVref_B] = GenerateOptionResult<InputVoltageLevel>(OptionItem.VinVref_B);
            // The rule for each option comes from NY8A056A_RuleCollection, and an option with no
            // entry there gets a null rule.
            this[OptionItem.TrimOffsetValue] = GenerateOptionResult<TrimOffset>(OptionItem.TrimOffsetValue);
        }
    }
}
