/*
 * Builds a fixed table that ties each option of one map to its set of enum values, a default, and
 * a place given as a hex address plus two small numbers. The constructor does all the work. It
 * assigns one Register per OptionItem through the indexer, so the table is complete as soon as the
 * object exists, and nothing here changes it later. Each Register carries its own dictionary from
 * raw integer to enum value, and that dictionary is where the encoding of every option lives.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Map
{
    /// <summary>
    /// Has no members of its own. The constructor fills the option table through the indexer that
    /// BaseOptionRegister supplies.
    /// </summary>
    class Map_NY1AA_OptionRegister : BaseOptionRegister
    {
        /// <summary>
        /// Several options share one address and are told apart by the fourth argument. At 0x107
        /// the values 0, 1, 2, 3, 5, 6 and 7 are each used once, so a new option there must not
        /// reuse one of them.
        /// </summary>
        internal Map_NY1AA_OptionRegister()
        {
            // Most switch options map raw 0 to Disabled and raw 1 to Enabled, with Disabled as the
            // default.
            this[OptionItem.PowerOnPlay] = new Register<SwitchType>(SwitchType.Disabled, new() { { 0, SwitchType.Disabled }, { 1, SwitchType.Enabled } }, 0x107, 2, 1);
            this[OptionItem.PowerOnSentence] = new Register<PowerOnSentenceType>(PowerOnSentenceType.PowerOnPlay, new() { { 0, PowerOnSentenceType.PowerOnPlay }, { 1, PowerOnSentenceType.OKY } }, 0x107, 0, 1);
            this[OptionItem.PowerOnLoop] = new Register<SwitchType>(SwitchType.Disabled, new() { { 0, SwitchType.Disabled }, { 1, SwitchType.Enabled } }, 0x107, 5, 1);
            // The mapping is inverted here: raw 0 means Enabled and raw 1 means Disabled, so the
            // Disabled default stands for raw 1. LVR, PauseResume, LevelStop and
            // PowerOnLoop_LoopOnOff use the same inverted form, so copying a line between the two
            // groups flips the meaning.
            this[OptionItem.ModeSwitch] = new Register<SwitchType>(SwitchType.Disabled, new() { { 0, SwitchType.Enabled }, { 1, SwitchType.Disabled } }, 0x102, 1, 1);
            this[OptionItem.PowerOnPlay_2nd] = new Register<SwitchType>(SwitchType.Disabled, new() { { 0, SwitchType.Disabled }, { 1, SwitchType.Enabled } }, 0x10D, 7, 1);
            this[OptionItem.LVR] = new Register<SwitchType>(SwitchType.Disabled, new() { { 0, SwitchType.Enabled }, { 1, SwitchType.Disabled } }, 0x10C, 6, 1);
            this[OptionItem.ToggleOnOff] = new Register<SwitchType>(SwitchType.Disabled, new() { { 0, SwitchType.Disabled }, { 1, SwitchType.Enabled } }, 0x107, 6, 1);
            this[OptionItem.PauseResume] = new Register<SwitchType>(SwitchType.Disabled, new() { { 0, SwitchType.Enabled }, { 1, SwitchType.Disabled } }, 0x107, 3, 1);
            this[OptionItem.NoiseTrigger] = new Register<SwitchType>(SwitchType.Disabled, new() { { 0, SwitchType.Disabled }, { 1, SwitchType.Enabled } }, 0x100, 3, 1);
            this[OptionItem.EdgeLoop] = new Register<SwitchType>(SwitchType.Disabled, new() { { 0, SwitchType.Disabled }, { 1, SwitchType.Enabled } }, 0x108, 1, 1);
            this[OptionItem.LoopOnOff] = new Register<SwitchType>(SwitchType.Disabled, new() { { 0, SwitchType.Disabled }, { 1, SwitchType.Enabled } }, 0x108, 0, 1);
            this[OptionItem.LoopEnd] = new Register<SwitchType>(SwitchType.Disabled, new() { { 0, SwitchType.Disabled }, { 1, SwitchType.Enabled } }, 0x10B, 2, 1);
            this[OptionItem.LevelSequential] = new Register<SwitchType>(SwitchType.Disabled, new() { { 0, SwitchType.Disabled }, { 1, SwitchType.Enabled } }, 0x10B, 0, 1);
            this[OptionItem.LevelStop] = new Register<SwitchType>(SwitchType.Disabled, new() { { 0, SwitchType.Enabled }, { 1, SwitchType.Disabled } }, 0x10A, 5, 1);
            this[OptionItem.OutputCurrent] = new Register<CurrentType>(CurrentType.A20000, new() { { 0, CurrentType.A20000 }, { 1, CurrentType.A30000 } }, 0x11C, 0, 8);
            this[OptionItem.PowerOnLoop_Sequential] = new Register<SwitchType>(SwitchType.Disabled, new() { { 0, SwitchType.Disabled }, { 1, SwitchType.Enabled } }, 0x107, 7, 1);
            this[OptionItem.POPInterrupt] = new Register<SwitchType>(SwitchType.Disabled, new() { { 0, SwitchType.Disabled }, { 1, SwitchType.Enabled } }, 0x107, 1, 1);
            this[OptionItem.PowerOnPlay_Toggle_Pause] = new Register<SwitchType>(SwitchType.Disabled, new() { { 0, SwitchType.Disabled }, { 1, SwitchType.Enabled } }, 0x11B, 7, 1);
            this[OptionItem.Reset_Strength] = new Register<PullHighResistorType>(PullHighResistorType.Weak, new() { { 0, PullHighResistorType.Weak }, { 1, PullHighResistorType.Strong } }, 0x10C, 5, 1);
            // Four raw values go with a last argument of 2, as sixteen go with 4 further down. The
            // default V165 is raw 3, not raw 0, and the order of the voltages does not follow
            // their size.
            this[OptionItem.LvrLevel] = new Register<VoltageType>(VoltageType.V165, new() { { 0, VoltageType.V188 }, { 1, VoltageType.V17 }, { 2, VoltageType.V18 }, { 3, VoltageType.V165 } }, 0x10D, 5, 2);
            this[OptionItem.TimeBase] = new Register<TimeBaseType>(TimeBaseType.T12, new() { { 0, TimeBaseType.T12 }, { 1, TimeBaseType.Normal } }, 0x114, 0, 1);
            this[OptionItem.IO1_NoiseTrigger] = new Register<SwitchType>(SwitchType.Disabled, new() { { 0, SwitchType.Disabled }, { 1, SwitchType.Enabled } }, 0x101, 3, 1);
            this[OptionItem.PowerOnLoop_LoopOnOff] = new Register<SwitchType>(SwitchType.Disabled, new() { { 0, SwitchType.Enabled }, { 1, SwitchType.Disabled } }, 0x11B, 0, 1);
            // Raw 0 means no trim, 1 to 8 are the positive steps and 9 to 15 the negative ones,
            // giving sixteen keys for a last argument of 4. Read as start 1 and width 4, this
            // field covers positions 1 to 4. That fits between the other entries at 0x11B, which
            // sit at 0, 5, 6 and 7, so all eight positions are used once.
            this[OptionItem.CurrentTrim] = new Register<CurrentTrimType>(CurrentTrimType.Zero, new() { { 0, CurrentTrimType.Zero }, { 1, CurrentTrimType.Positive4 }, { 2, CurrentTrimType.Positive8 }, { 3, CurrentTrimType.Positive13 }, { 4, CurrentTrimType.Positive17 }, { 5, CurrentTrimType.Positive21 }, { 6, CurrentTrimType.Positive25 }, { 7, CurrentTrimType.Positive28 }, { 8, CurrentTrimType.Positive32 }, { 9, CurrentTrimType.Minus5 }, { 10, CurrentTrimType.Minus9 }, { 11, CurrentTrimType.Minus14 }, { 12, CurrentTrimType.Minus18 }, { 13, CurrentTrimType.Minus24 }, { 14, CurrentTrimType.Minus29 }, { 15, CurrentTrimType.Minus34 } }, 0x11B, 1, 4);
            this[OptionItem.CurrentTrimOption] = new Register<CurrentTrimOptionType>(CurrentTrimOptionType.Fuse, new() { { 0, CurrentTrimOptionType.Fuse }, { 1, CurrentTrimOptionType.Register } }, 0x11B, 5, 1);
            // This is the last entry at 0x11B; it takes position 6, between CurrentTrimOption at 5
            // and PowerOnPlay_Toggle_Pause at 7.
            this[OptionItem.CurrentTrimModule] = new Register<CurrentTrimModuleType>(CurrentTrimModuleType.VT, new() { { 0, CurrentTrimModuleType.VT }, { 1, CurrentTrimModuleType.BJT } }, 0x11B, 6, 1);
        }
    }
}
