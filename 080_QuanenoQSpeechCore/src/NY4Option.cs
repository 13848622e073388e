/*
 * Gathers the chip-wide settings for a series under one ItemType.Option node. Each setting is a
 * rule-backed option built from a default value, a true or false flag, the series, its own item
 * type, and the shared rule table and rule-enable flag. Most settings are plain list options. The
 * toggle, motor-recover and volume-select variants take extra item types for the linked inputs or
 * outputs they configure. Apart from construction there is no logic: each getter returns the
 * instance made in the constructor for as long as the object exists.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core
{
    public class NY4Option : BaseOption<ItemType>
    {
        /// <summary>
        /// The order of creation has no effect here, since no option reads another during
        /// construction.
        /// </summary>
        public NY4Option(ChipSeries series, RulesTable ruleTable, bool ruleEnable = true) : base(ItemType.Option, true, series)
        {
            // The enum is written with its namespace because, inside this class, the bare name
            // PlaySpeed refers to the PlaySpeed property, and PlaySpeed.F4300 would not resolve to
            // the enum member.
            PlaySpeed = new ListRuleOption<PlaySpeed>(QSpeech.Core.PlaySpeed.F4300, true, series, ItemType.PlaySpeed, ruleTable, ruleEnable);
            Reset = new ListRuleOption<SwitchType>(SwitchType.Enable, true, series, ItemType.Reset, ruleTable, ruleEnable);
            VDD = new ListRuleOption<VoltageType>(VoltageType.V480, true, series, ItemType.VDD, ruleTable, ruleEnable);
            PWM = new ListRuleOption<PWMTypes>(PWMTypes.DirOutput, true, series, ItemType.PWM, ruleTable, ruleEnable);
            // Toggle options take a second item type, here ModeSwitchInput, for the setting that
            // goes with the switch.
            ModeSwitch = new ListRuleOption_Toggle<SwitchType>(SwitchType.Enable, true, series, ItemType.ModeSwitch, ItemType.ModeSwitchInput, ruleTable, ruleEnable);
            PowerOnPlay = new ListRuleOption<SwitchType>(SwitchType.Enable, true, series, ItemType.PowerOnPlay, ruleTable, ruleEnable);
            // The second-set power-on options and the loop and interrupt options pass false where
            // the first-set options pass true.
            PowerOnPlay_2nd = new ListRuleOption<SwitchType>(SwitchType.Enable, false, series, ItemType.PowerOnPlay_2nd, ruleTable, ruleEnable);
            PowerOnLoop = new ListRuleOption<SwitchType>(SwitchType.Enable, false, series, ItemType.PowerOnLoop, ruleTable, ruleEnable);
            PowerOnLoop_2nd = new ListRuleOption<SwitchType>(SwitchType.Enable, false, series, ItemType.PowerOnLoop, ruleTable, ruleEnable);
            TableRandom = new ListRuleOption<SwitchType>(SwitchType.Enable, true, series, ItemType.TableRandom, ruleTable, ruleEnable);
            POPInterrupt = new ListRuleOption<SwitchType>(SwitchType.Enable, false, series, ItemType.POPInterrupt, ruleTable, ruleEnable);
            POPInterrupt_2nd = new ListRuleOption<SwitchType>(SwitchType.Enable, false, series, ItemType.POPInterrupt, ruleTable, ruleEnable);
            MatrixCombination = new ListRuleOption<MatrixCombinationType>(MatrixCombinationType.Disable, true, series, ItemType.MatrixCombination, ruleTable, ruleEnable);
            MatrixGnd = new ListRuleOption<SwitchType>(SwitchType.Enable, true, series, ItemType.MatrixGnd, ruleTable, ruleEnable);
            PullHighResistor = new ListRuleOption<ResistanceType>(ResistanceType.K750, true, series, ItemType.PullHigh_Resistor, ruleTable, ruleEnable);
            // Each motor recover takes four item types: the switch, its motor output, its sensor
            // input, and a recovering-signal item. Both recovers use the same recovering-signal
            // item type and start at Wait_low.
            MotorRecover1 = new ListRuleOption_MotoRecover<SwitchType, RecoverSignalType>(SwitchType.Enable, true, series, ItemType.MotorRecover1, ItemType.MotorRecover1_MotorOutput, ItemType.MotorRecover1_SeneorInput, ItemType.MotorRecover_RecoveringSignal, RecoverSignalType.Wait_low, ruleTable, ruleEnable);
            MotorRecover2 = new ListRuleOption_MotoRecover<SwitchType, RecoverSignalType>(SwitchType.Enable, true, series, ItemType.MotorRecover2, ItemType.MotorRecover2_MotorOutput, ItemType.MotorRecover2_SeneorInput, ItemType.MotorRecover_RecoveringSignal, RecoverSignalType.Wait_low, ruleTable, ruleEnable);
            // The default is an integer cast to TimeType rather than a named member. C# allows the
            // cast whether or not the enum defines that value.
            MotorRecoverTime = new ListRuleOption<TimeType>((TimeType)600000, false, series, ItemType.MotorRecover_Time, ruleTable, ruleEnable);
            PauseResume = new ListRuleOption_Toggle<SwitchType>(SwitchType.Enable, true, series, ItemType.PauseResume, ItemType.PauseResumeInput, ruleTable, ruleEnable);
            Oky1Select = new ListRuleOption_Toggle<SwitchType>(SwitchType.Enable, true, series, ItemType.Oky1Select, ItemType.Oky1Input, ruleTable, ruleEnable);
            Oky2Select = new ListRuleOption_Toggle<SwitchType>(SwitchType.Enable, false, series, ItemType.Oky2Select, ItemType.Oky2Input, ruleTable, ruleEnable);
            FlashDynamic = new ListRuleOption<FlashDynamicType>(FlashDynamicType.Normal, true, series, ItemType.FlashDynamic, ruleTable, ruleEnable);
            TestMode = new ListRuleOption_Toggle<SwitchType>(SwitchType.Enable, true, series, ItemType.TestMode, ItemType.TestMode_Output, ruleTable, ruleEnable);
            // PackageTest is the only switch here that starts at Disable. Every other SwitchType
            // setting starts at Enable.
            PackageTest = new ListRuleOption<SwitchType>(SwitchType.Disable, true, series, ItemType.PackageTest, ruleTable, ruleEnable);
            // Volume select takes three linked item types besides its own: one input, one for the
            // high input and one for the low input.
            VolumeSelect = new ListRuleOption_VolumeSelect<SwitchType>(SwitchType.Enable, true, series, ItemType.VolumeSelect, ItemType.VolumeSelectInput, ItemType.VolumeSelectInputHigh, ItemType.VolumeSelectInputLow, ruleTable, ruleEnable);
            PWMSoundQuality = new ListRuleOption<QualityType>(QualityType.FormerPart, true, series, ItemType.PWMSoundQuality, ruleTable, ruleEnable);
            KeyTrigger = new ListRuleOption<OutputInitialType>(OutputInitialType.Low, true, series, ItemType.KeyTrigger, ruleTable, ruleEnable);
            AudioOutputToBuzzer = new ListRuleOption<SwitchType>(SwitchType.Enable, true, series, ItemType.AudioOutputToBuzzer, ruleTable, ruleEnable);


        }

        /// <summary>
        /// The property type is qualified for the same reason as in the constructor.
        /// </summary>
        public ListRuleOption<QSpeech.Core.PlaySpeed> PlaySpeed { get; }
        public ListRuleOption<SwitchType> Reset { get; }
        public ListRuleOption<VoltageType> VDD { get; }
        public ListRuleOption<PWMTypes> PWM { get; }
        public ListRuleOption_Toggle<SwitchType> ModeSwitch { get; }
        public ListRuleOption<SwitchType> PowerOnPlay { get; }
        public ListRuleOption<SwitchType> PowerOnPlay_2nd { get; }
        public ListRuleOption<SwitchType> PowerOnLoop { get; }
        public ListRuleOption<SwitchType> PowerOnLoop_2nd { get; }
        public ListRuleOption<SwitchType> TableRandom { get; }
        public ListRuleOption<SwitchType> POPInterrupt { get; }
        public ListRuleOption<SwitchType> POPInterrupt_2nd { get; }
        public ListRuleOption<MatrixCombinationType> MatrixCombination { get; }
        public ListRuleOption<ResistanceType> PullHighResistor { get; }
        public ListRuleOption_MotoRecover<SwitchType, RecoverSignalType> MotorRecover1 { get; }
        public ListRuleOption_MotoRecover<SwitchType, RecoverSignalType> MotorRecover2 { get; }
        public ListRuleOption<TimeType> MotorRecoverTime { get; }
        public ListRuleOption_Toggle<SwitchType> PauseResume { get; }
        /// <summary>
        /// Declaration order differs from construction order, which affects nothing here.
        /// </summary>
        public ListRuleOption<SwitchType> MatrixGnd { get; }
        public ListRuleOption_Toggle<SwitchType> Oky1Select { get; }
        public ListRuleOption_Toggle<SwitchType> Oky2Select { get; }
        public ListRuleOption<FlashDynamicType> FlashDynamic { get; }
        public ListRuleOption_Toggle<SwitchType> TestMode { get; }
        public ListRuleOption<SwitchType> PackageTest { get; }
        public ListRuleOption_VolumeSelect<SwitchType> VolumeSelect { get; }
        public ListRuleOption<QualityType> PWMSoundQuality { get; }
        public ListRuleOption<OutputInitialType> KeyTrigger { get; }
        /// <summary>
        /// All properties are get-only, so callers change option values but can never swap the
        /// option objects.
        /// </summary>
        public ListRuleOption<SwitchType> AudioOutputToBuzzer { get; }
    }
}
