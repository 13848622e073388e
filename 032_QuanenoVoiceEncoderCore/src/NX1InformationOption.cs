/*
 * Holds the NX1 demo settings as eight rule-bound options, each built with a default value and the
 * given rules table, and keeps them in step when the table changes. Voice output, high clock
 * frequency and interpolation are chip-series variants that also take the series of the NX1
 * default body from MaskRomManager. ChangeRuleTable forwards a table to every setting, but only
 * when it is an NX1 table.
 */
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Core;


using static Quaneno.VoiceEncoder.Core.Factory.OptionFactory;

namespace Quaneno.VoiceEncoder.Core
{
    public class NX1InformationOption : BaseOption<ItemType>, IOption
    {
        public ListRuleOption_ChipSeries<VoiceOutputTypes> VoiceOutput { get; }
        public ListRuleOption<PercentageTypes> PpGain { get; }
        public ListRuleOption<VolumeTypes> Volume { get; }
        public ListRuleOption_ChipSeries<OscillatorClockType> HighClockFrequency { get; }
        public ListRuleOption<VoltageType> VoltageSupply { get; }
        public ListRuleOption<PWMTypes> PWM { get; }
        public ListRuleOption<SpeakerType> Speaker { get; }
        public ListRuleOption_ChipSeries<InterpolationType> Interpolation { get; }

        public NX1InformationOption(Rules.RulesTable ruleTable) : base(ItemType.Option, true)
        {
            // The default body is looked up once for each chip-series setting, three times in all.
            VoiceOutput = new ListRuleOption_ChipSeries<VoiceOutputTypes>(VoiceOutputTypes.Push_Pull, true, ItemType.DemoVoiceOutput, ChipSeries.NX1, Quaneno.Core.MaskRomManager.GetBody(NX1_DEFAULT_BODY).Series, ruleTable);
            PpGain = new ListRuleOption<PercentageTypes>(PercentageTypes.Percentage83, true, ChipSeries.NX1, ItemType.DemoPpGain, ruleTable);
            Volume = new ListRuleOption<VolumeTypes>(VolumeTypes.Volume15, true, ChipSeries.NX1, ItemType.DemoVolume, ruleTable);
            HighClockFrequency = new ListRuleOption_ChipSeries<OscillatorClockType>(OscillatorClockType.M32, true, ItemType.DemoHighClockFrequency, ChipSeries.NX1, Quaneno.Core.MaskRomManager.GetBody(NX1_DEFAULT_BODY).Series, ruleTable);
            // Voltage supply, PWM and speaker pass false as the second argument, while the other
            // five settings pass true.
            VoltageSupply = new ListRuleOption<VoltageType>(VoltageType.V33, false, ChipSeries.NX1, ItemType.DemoVoltageSupply, ruleTable);
            PWM = new ListRuleOption<PWMTypes>(PWMTypes.Normal, false, ChipSeries.NX1, ItemType.DemoPWM, ruleTable);
            Speaker = new ListRuleOption<SpeakerType>(SpeakerType.Ohm8, false, ChipSeries.NX1, ItemType.DemoSpeaker, ruleTable);
            Interpolation = new ListRuleOption_ChipSeries<InterpolationType>(InterpolationType.Four, true, ItemType.DemoInterpolation, ChipSeries.NX1, Quaneno.Core.MaskRomManager.GetBody(NX1_DEFAULT_BODY).Series, ruleTable);
        }

        // 當更新ICBody時細項規則列表也要同步更新
        public void ChangeRuleTable(Rules.RulesTable ruleTable)
        {
            // Any table other than an NX1 table is ignored, so all eight settings keep their
            // current rules.
            if (ruleTable is Rules.RuleTable_NX1)
            {
                VoiceOutput.ChangeRuleTable(ruleTable);
                PpGain.ChangeRuleTable(ruleTable);
                Volume.ChangeRuleTable(ruleTable);
                HighClockFrequency.ChangeRuleTable(ruleTable);
                VoltageSupply.ChangeRuleTable(ruleTable);
                PWM.ChangeRuleTable(ruleTable);
                Speaker.ChangeRuleTable(ruleTable);
                Interpolation.ChangeRuleTable(ruleTable);
            }
        }
    }
}
