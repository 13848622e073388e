/*
 * Builds the NY3DB option table: each OptionItem is bound to a register object built from a
 * default value, a dictionary from raw integers to typed settings, and trailing numbers passed to
 * its constructor. Enum options use Register<T>. Options assembled from several parts use
 * MultiRegister<T> with IntRegister pieces. Plain numeric options use IntRegister with a hex
 * format string. Every entry is created once, in the constructor, and stored through the base
 * class indexer.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.Bin.Map
{
    internal class Map_NY3DB_OptionRegister : BaseOptionRegister
    {
        internal Map_NY3DB_OptionRegister()
        {
            // Raw polarity differs per option. LVR, POPInterrupt, POPInterrupt_2nd, PauseResume,
            // OpCc, TableRandom and OneWire map 0 to Enabled, while the other SwitchType options
            // map 1 or higher to Enabled. Check the dictionary when copying a neighbouring line.
            this[OptionItem.Voltage] = new Register<VoltageType>(VoltageType.V30, new Dictionary<int, VoltageType>() { { 0, VoltageType.V30 }, { 1, VoltageType.V45 } }, 536, 2, 1);
            this[OptionItem.PWM] = new Register<PWMTypes>(PWMTypes.Normal, new Dictionary<int, PWMTypes>() { { 0, PWMTypes.Normal }, { 1, PWMTypes.Large } }, 512, 0, 1);
            this[OptionItem.LVR] = new Register<SwitchType>(SwitchType.Enabled, new Dictionary<int, SwitchType>() { { 0, SwitchType.Enabled }, { 1, SwitchType.Disabled } }, 512, 4, 1);
            this[OptionItem.ToggleOnOff] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>() { { 0, SwitchType.Disabled }, { 1, SwitchType.Enabled } }, 514, 2, 1);
            this[OptionItem.ToggleOnOffKey] = new Register<PinType>(PinType.OKY1, new Dictionary<int, PinType>() { { 0, PinType.OKY1 }, { 1, PinType.OKY2 }, { 2, PinType.IO1 }, { 3, PinType.IO2 }, { 4, PinType.IO3 } }, 513, 5, 3);
            // SpecialSc and SpecialScKey are built from the same numbers 514, 0, 2, so one raw
            // value yields both state and key. Raw 1 gives Enabled with OKY2, raw 2 gives Enabled
            // with IO3, and raw 0 gives Disabled with no key entry.
            this[OptionItem.SpecialSc] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>() { { 0, SwitchType.Disabled }, { 1, SwitchType.Enabled }, { 2, SwitchType.Enabled } }, 514, 0, 2);
            this[OptionItem.SpecialScKey] = new Register<PinType>(PinType.OKY2, new Dictionary<int, PinType>() { { 1, PinType.OKY2 }, { 2, PinType.IO3 } }, 514, 0, 2);
            this[OptionItem.PowerOnPlay] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>() { { 0, SwitchType.Disabled }, { 1, SwitchType.Enabled } }, 514, 4, 1);
            this[OptionItem.PowerOnLoop] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>() { { 0, SwitchType.Disabled }, { 1, SwitchType.Enabled } }, 514, 3, 1);
            // Because the mapping is inverted, the default Disabled corresponds to raw 1 here and
            // in POPInterrupt_2nd.
            this[OptionItem.POPInterrupt] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>() { { 0, SwitchType.Enabled }, { 1, SwitchType.Disabled } }, 524, 6, 1);
            this[OptionItem.POPInterrupt_2nd] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>() { { 0, SwitchType.Enabled }, { 1, SwitchType.Disabled } }, 524, 7, 1);
            this[OptionItem.ModeSwitch] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>() { { 0, SwitchType.Disabled }, { 1, SwitchType.Enabled } }, 512, 5, 1);
            // There is no key 0: raw 2 selects IO1, which is the default, and raw 1 selects IO3.
            this[OptionItem.ModeSwitchKey] = new Register<PinType>(PinType.IO1, new Dictionary<int, PinType>() { { 2, PinType.IO1 }, { 1, PinType.IO3 } }, 513, 1, 2);
            this[OptionItem.TwoKeyPriority] = new Register<KeyPriorityType>(KeyPriorityType.FirstKey, new Dictionary<int, KeyPriorityType>() { { 0, KeyPriorityType.FirstKey }, { 1, KeyPriorityType.LastKey } }, 514, 5, 1);
            this[OptionItem.MotorRecover] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>() { { 0, SwitchType.Disabled }, { 1, SwitchType.Enabled } }, 514, 6, 1);
            // The two parts repeat the numbers of OpRcv2 (518, 4, 1) and OpRcv1 (516, 5, 1), so
            // these three options are built from the same places. Keys 2 and 1 pick OKY2 or IO3.
            this[OptionItem.MotorRecoverInputKey] = new MultiRegister<PinType>(PinType.OKY2, new Dictionary<int, PinType>() { { 2, PinType.OKY2 }, { 1, PinType.IO3 } }, new IntRegister(518, 4, 1), new IntRegister(516, 5, 1));
            this[OptionItem.MotorRecoverSignal] = new Register<RecoverSignalType>(RecoverSignalType.DC, new Dictionary<int, RecoverSignalType>() { { 0, RecoverSignalType.DC }, { 1, RecoverSignalType.H60 }, { 2, RecoverSignalType.H120 } }, 522, 6, 2);
            // Keys are listed in reverse order, but raw 1 still means Disabled, which is the
            // default.
            this[OptionItem.PauseResume] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>() { { 1, SwitchType.Disabled }, { 0, SwitchType.Enabled } }, 514, 7, 1);
            this[OptionItem.AntiNoise] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>() { { 0, SwitchType.Disabled }, { 1, SwitchType.Enabled } }, 537, 7, 1);
            // Three parts feed one lookup keyed only 7, 6, 5 and 3. Any other combined value has
            // no InternalFeedbackType entry, and 7 gives the default None.
            this[OptionItem.InternalFeedback] = new MultiRegister<InternalFeedbackType>(InternalFeedbackType.None, new Dictionary<int, InternalFeedbackType>() { { 7, InternalFeedbackType.None }, { 6, InternalFeedbackType.OKY2_To_OKY1 }, { 5, InternalFeedbackType.OKY1_To_OKY1 }, { 3, InternalFeedbackType.OKY1_To_OKY2 } }, new IntRegister(515, 4, 1), new IntRegister(515, 5, 1), new IntRegister(516, 4, 1));
            this[OptionItem.LvrAlwaysOn] = new Register<LvrAlwaysOnType>(LvrAlwaysOnType.Sysenb, new Dictionary<int, LvrAlwaysOnType>() { { 0, LvrAlwaysOnType.Always }, { 1, LvrAlwaysOnType.Sysenb } }, 512, 3, 1);
            // The Dsqn values are plain integers shown as two-digit hex by the format string; for
            // example, 26 formats as "0x1A".
            this[OptionItem.Dsqn1] = new IntRegister(530, 0, 7, "0x{0:X2}");
            this[OptionItem.Dsqn1P1] = new IntRegister(531, 0, 7, "0x{0:X2}");
            this[OptionItem.Dsqn2] = new IntRegister(532, 0, 6, "0x{0:X2}");
            this[OptionItem.Dsqn2P1] = new IntRegister(533, 0, 6, "0x{0:X2}");
            this[OptionItem.RandomRc] = new Register<RandomRcType>(RandomRcType.Disable, new Dictionary<int, RandomRcType>() { { 0, RandomRcType.Disable}, { 1, RandomRcType.RC}}, 535, 5, 1);
            this[OptionItem.OpCc] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>() { { 0, SwitchType.Enabled }, { 1, SwitchType.Disabled } }, 536, 0, 1);
            this[OptionItem.PonbPmos] = new Register<PonbPmosOnType>(PonbPmosOnType.Coding, new Dictionary<int, PonbPmosOnType>() { { 0, PonbPmosOnType.Coding }, { 1, PonbPmosOnType.NotCoding } }, 536, 7, 1);
            // PowerOn is also a plain integer formatted as two-digit hex.
            this[OptionItem.PowerOn] = new IntRegister(537, 0, 4, "0x{0:X2}");
            this[OptionItem.ScQio] = new Register<ScQioType>(ScQioType.Qio2nd, new Dictionary<int, ScQioType>() { { 0, ScQioType.Qio2nd }, { 1, ScQioType.Scale } }, 515, 6, 1);
            this[OptionItem.TableRandom] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>() { { 1, SwitchType.Disabled }, { 0, SwitchType.Enabled } }, 524, 0, 1);
            this[OptionItem.OKYSentence] = new Register<OKYSentenceType>(OKYSentenceType.T64, new Dictionary<int, OKYSentenceType>() { { 1, OKYSentenceType.T128 }, { 0, OKYSentenceType.T64 } }, 524, 5, 1);
            this[OptionItem.OpRcv1] = new Register<RecoverType>(RecoverType.Normal, new Dictionary<int, RecoverType>() { { 1, RecoverType.Recover }, { 0, RecoverType.Normal } }, 516, 5, 1);
            this[OptionItem.OpRcv2] = new Register<RecoverType>(RecoverType.Normal, new Dictionary<int, RecoverType>() { { 1, RecoverType.Recover }, { 0, RecoverType.Normal } }, 518, 4, 1);
            // The parts reuse 532 and 530, the numbers of Dsqn2 and Dsqn1, but with other trailing
            // pairs. Keys 0 to 5 step the level down from V18 to V13, and V18 at key 0 is the
            // default.
            this[OptionItem.LvrLevel] = new MultiRegister<VoltageType>(VoltageType.V18, new Dictionary<int, VoltageType>() { { 0, VoltageType.V18 }, { 1, VoltageType.V17 }, { 2, VoltageType.V16 }, { 3, VoltageType.V15 }, { 4, VoltageType.V14 }, { 5, VoltageType.V13 } }, new IntRegister(532, 6, 2), new IntRegister(530, 7, 1));
            // Keys 0, 1 and 2 select 0 dB, −3 dB and −6 dB. The numbers 533, 6, 2 share 533 with
            // Dsqn2P1.
            this[OptionItem.PWMAntiNoise] = new Register<Decibel>(Decibel.Positive0DB, new Dictionary<int, Decibel>() { { 0, Decibel.Positive0DB }, { 1, Decibel.Negative3DB }, { 2, Decibel.Negative6DB } }, 533, 6, 2);
            // Like TableRandom and PauseResume, raw 0 means Enabled, so the Disabled default
            // corresponds to raw 1.
            this[OptionItem.OneWire] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>() { { 1, SwitchType.Disabled }, { 0, SwitchType.Enabled } }, 541, 0, 1);
        }
    }
}
