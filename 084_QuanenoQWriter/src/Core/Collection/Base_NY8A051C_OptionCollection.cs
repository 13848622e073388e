/*
 * Shared base for the NY8A051x and NY8A053x collections: its constructor reads 18 options from the
 * bin file with the NY8A051A title set and NY8A051C rules, and subclasses add chip-specific
 * options after it returns. A subclass that overrides Rules or TitleCollection changes which rule
 * and titles these 18 reads get, because the properties are virtual and their initializers run
 * before this constructor.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QWriter.Core.Collection
{
    internal abstract class Base_NY8A051C_OptionCollection : Abstract_OptionCollection
    {
        /// <inheritdoc />
        protected override Abstract_TitleCollection TitleCollection { get; } = new NY8A051A_TitleCollection();

        /// <inheritdoc />
        protected override System.Collections.Generic.Dictionary<OptionItem, IRule> Rules { get; } = new NY8A051C_RuleCollection();

        protected Base_NY8A051C_OptionCollection(IBinFile binFile) : base(binFile)
        {
            // The type argument is the type asked of the bin file for that option; several options
            // share one, as HighOscillator and LowOscillator do.
            this[OptionItem.HighOscillator] = GenerateOptionResult<OscillatorType>(OptionItem.HighOscillator);
            this[OptionItem.LowOscillator] = GenerateOptionResult<OscillatorType>(OptionItem.LowOscillator);
            this[OptionItem.OscillatorClock] = GenerateOptionResult<OscillatorClockType>(OptionItem.OscillatorClock);
            this[OptionItem.InstructionClockType] = GenerateOptionResult<InstructionClockType>(OptionItem.InstructionClockType);
            this[OptionItem.LowVoltageReset] = GenerateOptionResult<LvrSettingType>(OptionItem.LowVoltageReset);
            this[OptionItem.Voltage] = GenerateOptionResult<VoltageType>(OptionItem.Voltage);
            this[OptionItem.WDT] = GenerateOptionResult<SwitchType>(OptionItem.WDT);
            this[OptionItem.WDTPresetWindow] = GenerateOptionResult<WDTEventType>(OptionItem.WDTPresetWindow);
            this[OptionItem.WDTPresetTime] = GenerateOptionResult<TimeType>(OptionItem.WDTPresetTime);
            // SleepTime is registered here but SleepMode is not; NY8A051B and NY8A053B add it in
            // their own constructors.
            this[OptionItem.SleepTime] = GenerateOptionResult<TimeType>(OptionItem.SleepTime);
            this[OptionItem.Timer0ClockSource] = GenerateOptionResult<Timer0SourceType>(OptionItem.Timer0ClockSource);

            this[OptionItem.VDD] = GenerateOptionResult<VoltageType>(OptionItem.VDD);
            this[OptionItem.StartupClockMode] = GenerateOptionResult<StartupClockType>(OptionItem.StartupClockMode);
            this[OptionItem.ExternalClockToInstClock] = GenerateOptionResult<ExternalClockToInstClockType>(OptionItem.ExternalClockToInstClock);
            this[OptionItem.ReadBlOutputData] = GenerateOptionResult<ReadOutputDataType>(OptionItem.ReadBlOutputData);
            this[OptionItem.TrimOffsetValue] = GenerateOptionResult<TrimOffset>(OptionItem.TrimOffsetValue);
            // VinVref_A and VinVref_B are read as separate entries of the same InputVoltageLevel
            // type.
            this[OptionItem.VinVref_A] = GenerateOptionResult<InputVoltageLevel>(OptionItem.VinVref_A);
            this[OptionItem.VinVref_B] = GenerateOptionResult<InputVoltageLevel>(OptionItem.VinVref_B);
        }
    }
}
