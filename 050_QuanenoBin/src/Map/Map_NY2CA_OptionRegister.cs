/*
 * Fills an option table for the NY2CA map, mapping option items to register descriptions. The
 * constructor writes one entry per OptionItem it covers into the indexer inherited from
 * BaseOptionRegister. Each entry is a Register<T> built from one number triple, or a
 * MultiRegister<T> built from several IntRegister triples. Every entry also carries a
 * first-argument value and a dictionary from integer code to option value. Several on/off options
 * and their pin options are built from identical numbers, so editing one side of such a pair
 * without the other splits them apart.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Map
{
    /// <summary>
    /// Holds no fields of its own; all state lives in the base indexer that the constructor fills.
    /// </summary>
    internal class Map_NY2CA_OptionRegister : BaseOptionRegister
    {
        /// <summary>
        /// Performs all setup in one pass. No assignment reads another entry back, so reordering
        /// the assignments does not change what gets stored.
        /// </summary>
        internal Map_NY2CA_OptionRegister()
        {
            // The triple (8448, 2, 1) sits just below InternalFeedback1's first triple (8448, 3,
            // 1). Moving either one risks overlapping the other.
            this[OptionItem.NoiseTrigger] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>
            {
                [0] = SwitchType.Disabled,
                [1] = SwitchType.Enabled
            }, 8448, 2, 1);
            // Three IntRegisters, each ending in 1, pair with codes 0 through 7. Only code 7 maps
            // to Disabled; codes 0 to 6 all map to Enabled.
            this[OptionItem.InternalFeedback1] = new MultiRegister<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>
            {
                [0] = SwitchType.Enabled,
                [1] = SwitchType.Enabled,
                [2] = SwitchType.Enabled,
                [3] = SwitchType.Enabled,
                [4] = SwitchType.Enabled,
                [5] = SwitchType.Enabled,
                [6] = SwitchType.Enabled,
                [7] = SwitchType.Disabled
            }, new IntRegister(8448, 3, 1), new IntRegister(8449, 4, 1), new IntRegister(8450, 0, 1));
            // Uses exactly the same three IntRegisters as InternalFeedback1, so both options are
            // built from the same code. Even codes map to OKY1. Codes 1 and 5 map to IO1, and
            // codes 3 and 7 map to IO2. Code 7 still names IO2 even though InternalFeedback1 calls
            // it Disabled.
            this[OptionItem.InternalFeedbackKey] = new MultiRegister<PinType>(PinType.OKY1, new Dictionary<int, PinType>
            {
                [0] = PinType.OKY1,
                [1] = PinType.IO1,
                [2] = PinType.OKY1,
                [3] = PinType.IO2,
                [4] = PinType.OKY1,
                [5] = PinType.IO1,
                [6] = PinType.OKY1,
                [7] = PinType.IO2
            }, new IntRegister(8448, 3, 1), new IntRegister(8449, 4, 1), new IntRegister(8450, 0, 1));
            // Shares (8464, 4, 1) with MotorRecover1 further down. Code 0 is the only entry here,
            // and it pairs with MotorRecover1's Enabled. Code 1, MotorRecover1's Disabled, has no
            // pin entry.
            this[OptionItem.MotorRecover1OutputKey] = new Register<PinType>(PinType.IO1, new Dictionary<int, PinType>
            {
                [0] = PinType.IO1
            }, 8464, 4, 1);
            // Built like InternalFeedback1 but from different positions: 8448 bit-group 7, 8450
            // group 5 and 8451 group 4. InternalFeedback2Key at the end of the constructor reuses
            // these same three.
            this[OptionItem.InternalFeedback2] = new MultiRegister<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>
            {
                [0] = SwitchType.Enabled,
                [1] = SwitchType.Enabled,
                [2] = SwitchType.Enabled,
                [3] = SwitchType.Enabled,
                [4] = SwitchType.Enabled,
                [5] = SwitchType.Enabled,
                [6] = SwitchType.Enabled,
                [7] = SwitchType.Disabled
            }, new IntRegister(8448, 7, 1), new IntRegister(8450, 5, 1), new IntRegister(8451, 4, 1));
            // Only codes 1 and 2 are listed. Codes 0 and 3, which two IntRegisters ending in 1
            // would also allow, have no pin entry.
            this[OptionItem.MotorRecover1InputKey] = new MultiRegister<PinType>(PinType.OKY2, new Dictionary<int, PinType>
            {
                [1] = PinType.IO3,
                [2] = PinType.OKY2
            }, new IntRegister(8449, 0, 1), new IntRegister(8450, 6, 1));
            // Shares both IntRegisters with ModeSwitchKey. Codes 0 to 2 map to Enabled and code 3
            // to Disabled.
            this[OptionItem.ModeSwitch] = new MultiRegister<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>
            {
                [0] = SwitchType.Enabled,
                [1] = SwitchType.Enabled,
                [2] = SwitchType.Enabled,
                [3] = SwitchType.Disabled
            }, new IntRegister(8450, 1, 1), new IntRegister(8451, 5, 1));
            // Listed codes are only 1 (IO4) and 2 (IO2). Code 0 therefore counts as Enabled in
            // ModeSwitch but has no pin here.
            this[OptionItem.ModeSwitchKey] = new MultiRegister<PinType>(PinType.IO2, new Dictionary<int, PinType>
            {
                [1] = PinType.IO4,
                [2] = PinType.IO2
            }, new IntRegister(8450, 1, 1), new IntRegister(8451, 5, 1));
            // Code 0 maps to Oppl, the same value passed first, and code 1 maps to Gp. IO4_OPPL
            // follows the same mapping at (8452, 1, 1).
            this[OptionItem.IO3_OPPL] = new Register<OpplType>(OpplType.Oppl, new Dictionary<int, OpplType>
            {
                [0] = OpplType.Oppl,
                [1] = OpplType.Gp
            }, 8451, 0, 1);
            // Single-entry dictionary at (8451, 6, 1). Unlike MotorRecover1InputKey, it uses a
            // plain Register rather than a MultiRegister.
            this[OptionItem.MotorRecover2InputKey] = new Register<PinType>(PinType.IO4, new Dictionary<int, PinType>
            {
                [0] = PinType.IO4
            }, 8451, 6, 1);
            this[OptionItem.PowerOnPlay] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>
            {
                [0] = SwitchType.Disabled,
                [1] = SwitchType.Enabled
            }, 8452, 0, 1);
            this[OptionItem.IO4_OPPL] = new Register<OpplType>(OpplType.Oppl, new Dictionary<int, OpplType>
            {
                [0] = OpplType.Oppl,
                [1] = OpplType.Gp
            }, 8452, 1, 1);
            // Last argument 2 with four codes 0 to 3. This entry's triple sits next to
            // ToggleOnOff2Key's (8458, 4, 2) and below MatrixCombination's (8458, 6, 2), so
            // widening it would collide with both.
            this[OptionItem.ToggleOnOff1Key] = new Register<PinType>(PinType.OKY1, new Dictionary<int, PinType>
            {
                [0] = PinType.OKY1,
                [1] = PinType.IO1,
                [2] = PinType.IO2,
                [3] = PinType.IO3
            }, 8458, 2, 2);
            // Same layout as ToggleOnOff1Key, but code 0 is OKY2 and code 1 is IO4 instead of OKY1
            // and IO1. Codes 2 and 3 still map to IO2 and IO3.
            this[OptionItem.ToggleOnOff2Key] = new Register<PinType>(PinType.OKY2, new Dictionary<int, PinType>
            {
                [0] = PinType.OKY2,
                [1] = PinType.IO4,
                [2] = PinType.IO2,
                [3] = PinType.IO3
            }, 8458, 4, 2);
            // Number 8459 hosts several entries side by side: MatrixCombination's (0, 2), then
            // positions 2 through 7 for PowerOnLoop, SecondaryInput, ToggleOnOff1, LoopOnOff1,
            // EdgeLoop1 and ToggleOnOff2.
            this[OptionItem.PowerOnLoop] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>
            {
                [0] = SwitchType.Disabled,
                [1] = SwitchType.Enabled
            }, 8459, 2, 1);
            this[OptionItem.SecondaryInput] = new Register<SentencesModeType>(SentencesModeType.First, new Dictionary<int, SentencesModeType>
            {
                [0] = SentencesModeType.First,
                [1] = SentencesModeType.Second
            }, 8459, 3, 1);
            this[OptionItem.ToggleOnOff1] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>
            {
                [0] = SwitchType.Disabled,
                [1] = SwitchType.Enabled
            }, 8459, 4, 1);
            this[OptionItem.LoopOnOff1] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>
            {
                [0] = SwitchType.Disabled,
                [1] = SwitchType.Enabled
            }, 8459, 5, 1);
            this[OptionItem.EdgeLoop1] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>
            {
                [0] = SwitchType.Disabled,
                [1] = SwitchType.Enabled
            }, 8459, 6, 1);
            this[OptionItem.ToggleOnOff2] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>
            {
                [0] = SwitchType.Disabled,
                [1] = SwitchType.Enabled
            }, 8459, 7, 1);
            // Positions 0, 1 and 4 to 7 of 8460 go to LoopOnOff2, EdgeLoop2, AlarmLoop,
            // Alarm_Snooze, AlarmInput and VoiceSelect1.
            this[OptionItem.LoopOnOff2] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>
            {
                [0] = SwitchType.Disabled,
                [1] = SwitchType.Enabled
            }, 8460, 0, 1);
            this[OptionItem.EdgeLoop2] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>
            {
                [0] = SwitchType.Disabled,
                [1] = SwitchType.Enabled
            }, 8460, 1, 1);
            this[OptionItem.AlarmLoop] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>
            {
                [0] = SwitchType.Disabled,
                [1] = SwitchType.Enabled
            }, 8460, 4, 1);
            this[OptionItem.Alarm_Snooze] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>
            {
                [0] = SwitchType.Disabled,
                [1] = SwitchType.Enabled
            }, 8460, 5, 1);
            // Code 0 maps to IO2, matching the value passed first, and code 1 maps to IO1.
            this[OptionItem.AlarmInput] = new Register<PinType>(PinType.IO2, new Dictionary<int, PinType>
            {
                [0] = PinType.IO2,
                [1] = PinType.IO1
            }, 8460, 6, 1);
            this[OptionItem.VoiceSelect1] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>
            {
                [0] = SwitchType.Disabled,
                [1] = SwitchType.Enabled
            }, 8460, 7, 1);
            this[OptionItem.LevelSequential1] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>
            {
                [0] = SwitchType.Disabled,
                [1] = SwitchType.Enabled
            }, 8461, 1, 1);
            this[OptionItem.VoiceSelect2] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>
            {
                [0] = SwitchType.Disabled,
                [1] = SwitchType.Enabled
            }, 8463, 0, 1);
            this[OptionItem.LevelSequential2] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>
            {
                [0] = SwitchType.Disabled,
                [1] = SwitchType.Enabled
            }, 8463, 2, 1);
            this[OptionItem.PowerOnResetStrength] = new Register<PullHighResistorType>(PullHighResistorType.Weak, new Dictionary<int, PullHighResistorType>
            {
                [0] = PullHighResistorType.Weak,
                [1] = PullHighResistorType.Strong
            }, 8463, 5, 1);
            // Inverted mapping: code 0 means Enabled and code 1 means Disabled. The first
            // argument, Disabled, corresponds to code 1, not code 0.
            this[OptionItem.LVR] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>
            {
                [0] = SwitchType.Enabled,
                [1] = SwitchType.Disabled
            }, 8463, 6, 1);
            this[OptionItem.LvrAlwaysOn] = new Register<LvrAlwaysOnType>(LvrAlwaysOnType.Always, new Dictionary<int, LvrAlwaysOnType>
            {
                [0] = LvrAlwaysOnType.Always,
                [1] = LvrAlwaysOnType.Sysenb
            }, 8463, 7, 1);
            this[OptionItem.Lvr0] = new Register<LvrType>(LvrType.Low, new Dictionary<int, LvrType>
            {
                [0] = LvrType.Low,
                [1] = LvrType.High
            }, 8464, 0, 1);
            this[OptionItem.Lvr1] = new Register<LvrType>(LvrType.Low, new Dictionary<int, LvrType>
            {
                [0] = LvrType.Low,
                [1] = LvrType.High
            }, 8464, 1, 1);
            this[OptionItem.Tone1PatchSetting] = new Register<PatchSettingType>(PatchSettingType.Off, new Dictionary<int, PatchSettingType>
            {
                [0] = PatchSettingType.Off,
                [1] = PatchSettingType.On
            }, 8464, 2, 1);
            this[OptionItem.Tone2PatchSetting] = new Register<PatchSettingType>(PatchSettingType.Off, new Dictionary<int, PatchSettingType>
            {
                [0] = PatchSettingType.Off,
                [1] = PatchSettingType.On
            }, 8464, 3, 1);
            // Inverted like LVR. It shares (8464, 4, 1) with MotorRecover1OutputKey, so code 0
            // yields Enabled here and IO1 there.
            this[OptionItem.MotorRecover1] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>
            {
                [0] = SwitchType.Enabled,
                [1] = SwitchType.Disabled
            }, 8464, 4, 1);
            // Inverted mapping, sharing (8464, 5, 1) with MotorRecover2OutputKey, whose only code,
            // 0, pairs with Enabled here.
            this[OptionItem.MotorRecover2] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>
            {
                [0] = SwitchType.Enabled,
                [1] = SwitchType.Disabled
            }, 8464, 5, 1);
            this[OptionItem.MotorRecover2OutputKey] = new Register<PinType>(PinType.IO2, new Dictionary<int, PinType>
            {
                [0] = PinType.IO2
            }, 8464, 5, 1);
            // Code 0 maps to Large and code 1 to Normal. The first argument, Normal, matches code
            // 1.
            this[OptionItem.PWM] = new Register<PWMTypes>(PWMTypes.Normal, new Dictionary<int, PWMTypes>
            {
                [0] = PWMTypes.Large,
                [1] = PWMTypes.Normal
            }, 8464, 7, 1);
            this[OptionItem.Tone1EnvelopeLength] = new Register<EnvelopeLengthType>(EnvelopeLengthType.Beat1, new Dictionary<int, EnvelopeLengthType>
            {
                [0] = EnvelopeLengthType.Beat1,
                [1] = EnvelopeLengthType.Beat2
            }, 8465, 1, 1);
            this[OptionItem.Tone2EnvelopeLength] = new Register<EnvelopeLengthType>(EnvelopeLengthType.Beat1, new Dictionary<int, EnvelopeLengthType>
            {
                [0] = EnvelopeLengthType.Beat1,
                [1] = EnvelopeLengthType.Beat2
            }, 8465, 2, 1);
            // Last argument 2 leaves room for four codes, but only 0 to 2 are listed, so code 3
            // has no RecoverSignalType entry.
            this[OptionItem.MotorRecover1Signal] = new Register<RecoverSignalType>(RecoverSignalType.DC, new Dictionary<int, RecoverSignalType>
            {
                [0] = RecoverSignalType.DC,
                [1] = RecoverSignalType.H160,
                [2] = RecoverSignalType.H320
            }, 8466, 4, 2);
            // Same three signal values as MotorRecover1Signal, but the code is spread over two
            // IntRegisters: (8467, 7, 1) and (8468, 0, 1). Code 3 again has no entry.
            this[OptionItem.MotorRecover2Signal] = new MultiRegister<RecoverSignalType>(RecoverSignalType.DC, new Dictionary<int, RecoverSignalType>
            {
                [0] = RecoverSignalType.DC,
                [1] = RecoverSignalType.H160,
                [2] = RecoverSignalType.H320
            }, new IntRegister(8467, 7, 1), new IntRegister(8468, 0, 1));
            this[OptionItem.DopM8S4] = new Register<DopM8S4Type>(DopM8S4Type.Reset8, new Dictionary<int, DopM8S4Type>
            {
                [0] = DopM8S4Type.Reset8,
                [1] = DopM8S4Type.M8S4
            }, 8472, 0, 1);
            this[OptionItem.LoopEnd1] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>
            {
                [0] = SwitchType.Disabled,
                [1] = SwitchType.Enabled
            }, 8473, 0, 1);
            this[OptionItem.LoopEnd2] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>
            {
                [0] = SwitchType.Disabled,
                [1] = SwitchType.Enabled
            }, 8473, 1, 1);
            this[OptionItem.PowerOnPlay_2nd] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>
            {
                [0] = SwitchType.Disabled,
                [1] = SwitchType.Enabled
            }, 8473, 2, 1);
            // Code 0 maps to OFF_128 and code 1 to OFF_64. The first argument is OFF_128.
            this[OptionItem.D64Off] = new Register<D64OffType>(D64OffType.OFF_128, new Dictionary<int, D64OffType>
            {
                [0] = D64OffType.OFF_128,
                [1] = D64OffType.OFF_64
            }, 8473, 3, 1);
            // The first argument, S6, corresponds to code 2 rather than code 0. Codes 0 to 3 run
            // S4, S5, S6, S7 in order.
            this[OptionItem.MotorRecoverTime] = new Register<TimeType>(TimeType.S6, new Dictionary<int, TimeType>
            {
                [0] = TimeType.S4,
                [1] = TimeType.S5,
                [2] = TimeType.S6,
                [3] = TimeType.S7
            }, 8474, 0, 2);
            // Four IntRegisters whose last arguments add up to 6, drawn from 8450, 8451, 8458 and
            // 8459. Code 63, the largest six-bit value, maps to No, which is also the first
            // argument. Only seven of the possible codes are listed, for example 0 for x43 and 50
            // for x22.
            this[OptionItem.MatrixCombination] = new MultiRegister<MatrixCombinationType>(MatrixCombinationType.No, new Dictionary<int, MatrixCombinationType>
            {
                [0] = MatrixCombinationType.x43,
                [2] = MatrixCombinationType.x42,
                [32] = MatrixCombinationType.x33,
                [34] = MatrixCombinationType.x32,
                [48] = MatrixCombinationType.x23,
                [50] = MatrixCombinationType.x22,
                [63] = MatrixCombinationType.No
            }, new IntRegister(8450, 7, 1), new IntRegister(8451, 7, 1), new IntRegister(8458, 6, 2), new IntRegister(8459, 0, 2));
            // Uses InternalFeedback2's three IntRegisters. Even codes map to OKY2, codes 1 and 5
            // to IO3, and codes 3 and 7 to IO4, mirroring InternalFeedbackKey with OKY2, IO3 and
            // IO4 in place of OKY1, IO1 and IO2.
            this[OptionItem.InternalFeedback2Key] = new MultiRegister<PinType>(PinType.OKY2, new Dictionary<int, PinType>
            {
                [0] = PinType.OKY2,
                [1] = PinType.IO3,
                [2] = PinType.OKY2,
                [3] = PinType.IO4,
                [4] = PinType.OKY2,
                [5] = PinType.IO3,
                [6] = PinType.OKY2,
                [7] = PinType.IO4
            }, new IntRegister(8448, 7, 1), new IntRegister(8450, 5, 1), new IntRegister(8451, 4, 1));
        }
    }
}
