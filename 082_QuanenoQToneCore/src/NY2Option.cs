/*
 * Builds the chip-level option set for an NY2 series part. The constructor creates one rule-backed
 * option per setting, each tied to an ItemType and to the shared RulesTable passed in, and exposes
 * them as properties with private setters, so the set is fixed after construction. Plain settings
 * use ListRuleOption. Settings paired with a key or input use ListRuleOption_Toggle with a second
 * ItemType, and the two motor-recover settings use ListRuleOption_MotoRecover with four ItemTypes.
 * The series and ruleEnable flag go to every child, except as noted at MotorRecoverTime.
 */
using Quaneno.Core;
using Quaneno.QTone.Core.Collection;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QTone.Core
{
    /// <summary>
    /// NY2系列解决方案选项
    /// <para> NY2系列 </para>
    /// </summary>
    public class NY2Option : BaseOption<ItemType>, IOption
    {
        /// <summary>
        /// The base is registered under ItemType.Option. series and ruleTable go unchanged to each
        /// child option, and ruleEnable, which defaults to true, reaches every child except
        /// MotorRecoverTime.
        /// </summary>
        public NY2Option(ChipSeries series, RulesTable ruleTable, bool ruleEnable = true)
            : base(ItemType.Option, true, series)
        {
            // The first argument of each option is its starting value, here VoltageType.V3_6.
            VDD = new ListRuleOption<VoltageType>(VoltageType.V3_6, true, series, ItemType.VDD, ruleTable, ruleEnable);

            PWM = new ListRuleOption<PWMTypes>(PWMTypes.PWM2, true, series, ItemType.PWM, ruleTable, ruleEnable);

            // LVR starts Off, while PowerOnPlay and most other switch options below start On.
            LVR = new ListRuleOption<SwitchType>(SwitchType.Off, true, series, ItemType.LVR, ruleTable, ruleEnable);

            PowerOnPlay = new ListRuleOption<SwitchType>(SwitchType.On, true, series, ItemType.PowerOnPlay, ruleTable, ruleEnable);

            // PowerOnLoop is the first option built with false as its second argument.
            // POPModeSwitch, AlarmLoop, MatrixCombination, the LoopOnOff, EdgeLoop and LoopEnd
            // pairs and MotorRecoverTime do the same, and all other options here pass true.
            PowerOnLoop = new ListRuleOption<SwitchType>(SwitchType.On, false, series, ItemType.PowerOnLoop, ruleTable, ruleEnable);

            // A toggle option gets two ItemTypes: the setting itself, ModeSwitch, and its
            // companion item, ModeSwitchInput. Both are looked up in the same rule table.
            ModeSwitch = new ListRuleOption_Toggle<SwitchType>(SwitchType.On, true, series, ItemType.ModeSwitch, ItemType.ModeSwitchInput, ruleTable, ruleEnable);

            POPModeSwitch = new ListRuleOption<SwitchType>(SwitchType.On, false, series, ItemType.POP_ModeSwitch, ruleTable, ruleEnable);

            // AlarmSnooze follows the same toggle pattern, with AlarmSnoozeKey as its companion
            // item.
            AlarmSnooze = new ListRuleOption_Toggle<SwitchType>(SwitchType.On, true, series, ItemType.AlarmSnooze, ItemType.AlarmSnoozeKey, ruleTable, ruleEnable);

            AlarmLoop = new ListRuleOption<SwitchType>(SwitchType.On, false, series, ItemType.AlarmLoop, ruleTable, ruleEnable);

            // MatrixCombination starts at MatrixCombinationType.Off, unlike the switch options
            // around it that start On.
            MatrixCombination = new ListRuleOption<MatrixCombinationType>(MatrixCombinationType.Off, false, series, ItemType.MatrixCombination, ruleTable, ruleEnable);

            // Paired settings get a separate option for the _2nd item type, so the two can hold
            // different values and follow different rules.
            VoiceSelect = new ListRuleOption<SwitchType>(SwitchType.On, true, series, ItemType.VoiceSelect, ruleTable, ruleEnable);

            VoiceSelect_2nd = new ListRuleOption<SwitchType>(SwitchType.On, true, series, ItemType.VoiceSelect_2nd, ruleTable, ruleEnable);

            ToggleOnOff = new ListRuleOption_Toggle<SwitchType>(SwitchType.On, true, series, ItemType.Toggle, ItemType.ToggleKey, ruleTable, ruleEnable);

            ToggleOnOff_2nd = new ListRuleOption_Toggle<SwitchType>(SwitchType.On, true, series, ItemType.Toggle_2nd, ItemType.ToggleKey_2nd, ruleTable, ruleEnable);

            LoopOnOff = new ListRuleOption<SwitchType>(SwitchType.On, false, series, ItemType.LoopOnOff, ruleTable, ruleEnable);

            LoopOnOff_2nd = new ListRuleOption<SwitchType>(SwitchType.On, false, series, ItemType.LoopOnOff_2nd, ruleTable, ruleEnable);

            EdgeLoop = new ListRuleOption<SwitchType>(SwitchType.On, false, series, ItemType.EdgeLoop, ruleTable, ruleEnable);

            EdgeLoop_2nd = new ListRuleOption<SwitchType>(SwitchType.On, false, series, ItemType.EdgeLoop_2nd, ruleTable, ruleEnable);

            LoopEnd = new ListRuleOption<SwitchType>(SwitchType.On, false, series, ItemType.LoopEnd, ruleTable, ruleEnable);

            LoopEnd_2nd = new ListRuleOption<SwitchType>(SwitchType.On, false, series, ItemType.LoopEnd_2nd, ruleTable, ruleEnable);

            NoiseTrigger = new ListRuleOption<SwitchType>(SwitchType.On, true, series, ItemType.NoiseTrigger, ruleTable, ruleEnable);

            LevelSequential = new ListRuleOption<SwitchType>(SwitchType.On, true, series, ItemType.LevelSequential, ruleTable, ruleEnable);

            LevelSequential_2nd = new ListRuleOption<SwitchType>(SwitchType.On, true, series, ItemType.LevelSequential_2nd, ruleTable, ruleEnable);

            // InternalFeedback and InternalFeedback_2nd are toggle options, each with its own key
            // item type.
            InternalFeedback = new ListRuleOption_Toggle<SwitchType>(SwitchType.On, true, series, ItemType.InternalFeedback, ItemType.InternalFeedbackKey, ruleTable, ruleEnable);

            InternalFeedback_2nd = new ListRuleOption_Toggle<SwitchType>(SwitchType.On, true, series, ItemType.InternalFeedback_2nd, ItemType.InternalFeedbackKey_2nd, ruleTable, ruleEnable);

            // The motor-recover option takes its enable item plus output, sensor-input and
            // recovering-signal item types, with RecoverSignalType.RisingEdge as the starting
            // value for the signal part.
            MotorRecover1 = new ListRuleOption_MotoRecover<SwitchType, RecoverSignalType>(SwitchType.On, true, series, ItemType.MotorRecover1, ItemType.MotorRecover1_MotorOutput, ItemType.MotorRecover1_SeneorInput, ItemType.MotorRecover1_RecoveringSignal, RecoverSignalType.RisingEdge, ruleTable, ruleEnable);

            // MotorRecover2 mirrors MotorRecover1 with its own four item types, so the two are
            // configured separately.
            MotorRecover2 = new ListRuleOption_MotoRecover<SwitchType, RecoverSignalType>(SwitchType.On, true, series, ItemType.MotorRecover2, ItemType.MotorRecover2_MotorOutput, ItemType.MotorRecover2_SeneorInput, ItemType.MotorRecover2_RecoveringSignal, RecoverSignalType.RisingEdge, ruleTable, ruleEnable);

            // The last argument is the literal true rather than ruleEnable. Rules stay enabled for
            // this option even when the constructor is called with ruleEnable false.
            MotorRecoverTime = new ListRuleOption<TimeType>(TimeType.Time10Minute, false, series, ItemType.MotorRecover_Time, ruleTable, true);

            // Tone2EnvelopeAsTone1 and Tone2PatchAsTone1 are independent switches, both starting
            // On.
            Tone2EnvelopeAsTone1 = new ListRuleOption<SwitchType>(SwitchType.On, true, series, ItemType.Tone2EnvelopeAsTone1, ruleTable, ruleEnable);

            Tone2PatchAsTone1 = new ListRuleOption<SwitchType>(SwitchType.On, true, series, ItemType.Tone2PatchAsTone1, ruleTable, ruleEnable);

            // Channel starts at ChannelModeType.SingleChannel16.
            Channel = new ListRuleOption<ChannelModeType>(ChannelModeType.SingleChannel16, true, series, ItemType.Channel, ruleTable, ruleEnable);

        }

        #region property

        /// <summary>
        /// Rule
        /// </summary>
        public ListRuleOption<VoltageType> VDD { get; private set; }

        /// <summary>
        /// Rule
        /// </summary>
        public ListRuleOption<SwitchType> PowerOnPlay { get; private set; }

        /// <summary>
        /// Rule 
        /// </summary>
        public ListRuleOption<SwitchType> PowerOnLoop { get; private set; }

        /// <summary>
        /// Rule
        /// </summary>
        public ListRuleOption_Toggle<SwitchType> ModeSwitch { get; private set; }

        /// <summary>
        /// Rule
        /// </summary>
        public ListRuleOption<SwitchType> POPModeSwitch { get; private set; }

        /// <summary>
        /// Rule
        /// </summary>
        public ListRuleOption_Toggle<SwitchType> AlarmSnooze { get; private set; }

        /// <summary>
        /// Rule
        /// </summary>
        public ListRuleOption<SwitchType> VoiceSelect { get; private set; }

        /// <summary>
        /// Rule
        /// </summary>
        public ListRuleOption<SwitchType> AlarmLoop { get; private set; }

        /// <summary>
        /// Rule
        /// </summary>
        public ListRuleOption<MatrixCombinationType> MatrixCombination { get; private set; }

        /// <summary>
        /// Rule
        /// </summary>
        public ListRuleOption<SwitchType> VoiceSelect_2nd { get; private set; }

        /// <summary>
        /// Rule
        /// </summary>
        public ListRuleOption_Toggle<SwitchType> ToggleOnOff { get; private set; }

        /// <summary>
        /// Rule
        /// </summary>
        public ListRuleOption_Toggle<SwitchType> ToggleOnOff_2nd { get; private set; }

        /// <summary>
        /// Rule
        /// </summary>
        public ListRuleOption<SwitchType> LoopOnOff { get; private set; }

        /// <summary>
        /// Rule
        /// </summary>
        public ListRuleOption<SwitchType> LoopOnOff_2nd { get; private set; }

        /// <summary>
        /// Rule
        /// </summary>
        public ListRuleOption<SwitchType> EdgeLoop { get; private set; }

        /// <summary>
        /// Rule
        /// </summary>
        public ListRuleOption<SwitchType> EdgeLoop_2nd { get; private set; }

        /// <summary>
        /// Rule
        /// </summary>
        public ListRuleOption<SwitchType> LoopEnd { get; private set; }

        /// <summary>
        /// Rule
        /// </summary>
        public ListRuleOption<SwitchType> LoopEnd_2nd { get; private set; }

        /// <summary>
        /// Rule
        /// </summary>
        public ListRuleOption<SwitchType> NoiseTrigger { get; private set; }

        /// <summary>
        /// PWM starts at PWMTypes.PWM2 in the constructor. Like every property here, it is assigned
        /// only there.
        /// </summary>
        public ListRuleOption<PWMTypes> PWM { get; private set; }

        /// <summary>
        /// Rule
        /// </summary>
        public ListRuleOption<SwitchType> LVR { get; private set; }

        /// <summary>
        /// Rule
        /// </summary>
        public ListRuleOption<SwitchType> LevelSequential { get; private set; }

        /// <summary>
        /// Rule
        /// </summary>
        public ListRuleOption<SwitchType> LevelSequential_2nd { get; private set; }

        /// <summary>
        /// Rule
        /// </summary>
        public ListRuleOption_Toggle<SwitchType> InternalFeedback { get; private set; }

        /// <summary>
        /// Rule
        /// </summary>
        public ListRuleOption_Toggle<SwitchType> InternalFeedback_2nd { get; private set; }

        /// <summary>
        /// Rule
        /// </summary>
        public ListRuleOption_MotoRecover<SwitchType, RecoverSignalType> MotorRecover1 { get; private set; }

        /// <summary>
        /// Rule
        /// </summary>
        public ListRuleOption_MotoRecover<SwitchType, RecoverSignalType> MotorRecover2 { get; private set; }

        /// <summary>
        /// Rule
        /// </summary>
        public ListRuleOption<TimeType> MotorRecoverTime { get; private set; }

        /// <summary>
        /// Rule
        /// </summary>
        public ListRuleOption<SwitchType> Tone2EnvelopeAsTone1 { get; private set; }

        /// <summary>
        /// Rule
        /// </summary>
        public ListRuleOption<SwitchType> Tone2PatchAsTone1 { get; private set; }

        /// <summary>
        /// Rule
        /// </summary>
        public ListRuleOption<ChannelModeType> Channel { get; private set; }

        #endregion
    }
}
