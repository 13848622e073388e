/*
 * Collects the nine NX1 chip settings into one option object. Each setting gets a default value,
 * an enabled flag, its item type and the shared rule table. VoiceOutput, HighClockFrequency and
 * Interpolation are chip-series options, so they also take the series of the body that
 * MaskRomManager returns for the NX1 default body. SPIAccessMode takes its default from the
 * access-mode collection indexed by that same body. ChangeRuleTable later moves every setting onto
 * a new rule table, but only when that table is an NX1 one.
 */
using Quaneno.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Core.Rules;


namespace Quaneno.SpiEncoder.Core
{
    public class NX1InformationOption : BaseOption<ItemType>, IOption
    {
        public ListRuleOption_ChipSeries<VoiceOutputTypes> VoiceOutput { get; }
        public ListRuleOption<PercentageTypes> PpGain { get; }
        public ListRuleOption<VolumeTypes> Volume { get; }
        public ListRuleOption_ChipSeries<OscillatorClockType> HighClockFrequency { get; }
        public ListRuleOption<VoltageType> VoltageSupply { get; }
        public ListRuleOption<PWMTypes> PWM { get; }
        public ListRuleOption<SpeakerTypes> Speaker { get; }
        public ListRuleOption<SPIFlashModeType> SPIAccessMode { get; }
        public ListRuleOption_ChipSeries<InterpolationTypes> Interpolation { get; }

        /// <summary>
        /// VoltageSupply, PWM, Speaker and Interpolation start disabled, and the other five start
        /// enabled. The two constructor forms order their arguments differently: the chip-series
        /// form puts ItemType before ChipSeries, and the plain form puts it after.
        /// </summary>
        public NX1InformationOption(Quaneno.SpiEncoder.Core.Rules.RulesTable ruleTable) : base(ItemType.Option, true)
        {
            // GetBody is looked up again for each chip-series option, always with the NX1 default
            // body key, so all three get the same series.
            VoiceOutput = new ListRuleOption_ChipSeries<VoiceOutputTypes>(VoiceOutputTypes.Push_Pull, true, ItemType.DemoVoiceOutput, ChipSeries.NX1, Quaneno.Core.MaskRomManager.GetBody(OptionFactory.NX1_DEFAULT_BODY).Series, ruleTable);
            PpGain = new ListRuleOption<PercentageTypes>(PercentageTypes.Percentage83, true, ChipSeries.NX1, ItemType.DemoPpGain, ruleTable);
            Volume = new ListRuleOption<VolumeTypes>(VolumeTypes.Volume15, true, ChipSeries.NX1, ItemType.DemoVolume, ruleTable);
            HighClockFrequency = new ListRuleOption_ChipSeries<OscillatorClockType>(OscillatorClockType.C_32000, true, ItemType.DemoHighClockFrequency, ChipSeries.NX1, Quaneno.Core.MaskRomManager.GetBody(OptionFactory.NX1_DEFAULT_BODY).Series, ruleTable);
            VoltageSupply = new ListRuleOption<VoltageType>(VoltageType._5_1, false, ChipSeries.NX1, ItemType.DemoVoltageSupply, ruleTable);
            PWM = new ListRuleOption<PWMTypes>(PWMTypes.Frame8, false, ChipSeries.NX1, ItemType.DemoPWM, ruleTable);
            Speaker = new ListRuleOption<SpeakerTypes>(SpeakerTypes.Ohm8, false, ChipSeries.NX1, ItemType.DemoSpeaker, ruleTable);
            // The default SPI mode is read from the collection with the NX1 default body as key,
            // so a change to that body constant also changes this default.
            SPIAccessMode = new ListRuleOption<SPIFlashModeType>(OptionFactory.DEFAULT_SPI_ACCESS_MODE_COLLECTION[OptionFactory.NX1_DEFAULT_BODY], true, ChipSeries.NX1, ItemType.DemoSPIAccessMode, ruleTable);
            Interpolation = new ListRuleOption_ChipSeries<InterpolationTypes>(InterpolationTypes.Four, false, ItemType.DemoInterpolation, ChipSeries.NX1, Quaneno.Core.MaskRomManager.GetBody(OptionFactory.NX1_DEFAULT_BODY).Series, ruleTable);
        }

        public void ChangeRuleTable(Quaneno.SpiEncoder.Core.Rules.RulesTable ruleTable)
        {
            // A null table or a table of any other type fails this type test, so every option
            // keeps its previous rules.
            if (ruleTable is RulesTable_NX1)
            {
                VoiceOutput.ChangeRuleTable(ruleTable);
                PpGain.ChangeRuleTable(ruleTable);
                Volume.ChangeRuleTable(ruleTable);
                HighClockFrequency.ChangeRuleTable(ruleTable);
                VoltageSupply.ChangeRuleTable(ruleTable);
                PWM.ChangeRuleTable(ruleTable);
                Speaker.ChangeRuleTable(ruleTable);
                SPIAccessMode.ChangeRuleTable(ruleTable);
                Interpolation.ChangeRuleTable(ruleTable);
            }
        }
    }
}
