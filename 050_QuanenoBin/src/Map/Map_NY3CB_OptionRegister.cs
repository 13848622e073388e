/*
 * Defines the chip-wide NY3CB options by filling a BaseOptionRegister, keyed by OptionItem, in its
 * constructor. Most entries are a Register pairing a default enum value with a table from integer
 * codes to enum values, plus three trailing numbers. Two entries are MultiRegisters that combine
 * several IntRegisters under one table, and two are bare IntRegisters given a hex format string.
 * Many options share a first number and differ in the second. InternalFeedback also uses 227, the
 * first number used by the OKY1 pin options in Map_NY3CB_PinsOptionRegister.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.Bin.Map
{
    internal class Map_NY3CB_OptionRegister : BaseOptionRegister
    {
        internal Map_NY3CB_OptionRegister()
        {
            this[OptionItem.Voltage] = new Register<VoltageType>(VoltageType.V30, new Dictionary<int, VoltageType>()
            {
                { 0, VoltageType.V30 },
                { 1, VoltageType.V45 },
            }, 248, 2, 1);
            this[OptionItem.PWM] = new Register<PWMTypes>(PWMTypes.Normal, new Dictionary<int, PWMTypes>()
            {
                { 0, PWMTypes.Normal },
                { 1, PWMTypes.Large },
            }, 224, 0, 1);
            // In this table code 0 means Enabled, so the default Enabled is code 0. POPInterrupt
            // and OpCc use the same inverted table but default to Disabled, which is code 1.
            this[OptionItem.LVR] = new Register<SwitchType>(SwitchType.Enabled, new Dictionary<int, SwitchType>()
            {
                { 0, SwitchType.Enabled },
                { 1, SwitchType.Disabled },
            }, 224, 4, 1);
            this[OptionItem.ToggleOnOff] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
            {
                { 0, SwitchType.Disabled },
                { 1, SwitchType.Enabled },
            }, 226, 2, 1);
            // ToggleOnOffKey selects a pin as its value; its third number is 2 but the table has
            // only three codes, so code 3 has no entry.
            this[OptionItem.ToggleOnOffKey] = new Register<PinType>(PinType.OKY1, new Dictionary<int, PinType>()
            {
                { 0, PinType.OKY1 },
                { 1, PinType.IO1 },
                { 2, PinType.IO2 },
            }, 225, 5, 2);
            this[OptionItem.PowerOnPlay] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
            {
                { 0, SwitchType.Disabled },
                { 1, SwitchType.Enabled },
            }, 226, 4, 1);
            this[OptionItem.PowerOnLoop] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
            {
                { 0, SwitchType.Disabled },
                { 1, SwitchType.Enabled },
            }, 226, 3, 1);
            // This table is inverted like LVR: code 1 is Disabled, which is also the default.
            this[OptionItem.POPInterrupt] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
            {
                { 0, SwitchType.Enabled },
                { 1, SwitchType.Disabled },
            }, 236, 6, 1);

            // InternalFeedback is built from three IntRegisters, the first two at 227 with second
            // numbers 4 and 5 and the third at 228. Its table lists only codes 7, 6, 5 and 3, with
            // 7 mapping to the default None, so any other code has no entry.
            this[OptionItem.InternalFeedback] = new MultiRegister<InternalFeedbackType>(InternalFeedbackType.None, new Dictionary<int, InternalFeedbackType>()
            {
                { 7, InternalFeedbackType.None },
                { 6, InternalFeedbackType.IO2_To_OKY1 },
                { 5, InternalFeedbackType.OKY1_To_OKY1 },
                { 3, InternalFeedbackType.OKY1_To_IO1 },
            },
            new IntRegister(227, 4, 1),
            new IntRegister(227, 5, 1),
            new IntRegister(228, 6, 1)
            );

            // AntiNoise and Busy1Gating both use first number 235, at second numbers 6 and 7.
            this[OptionItem.AntiNoise] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
            {
                { 0, SwitchType.Disabled },
                { 1, SwitchType.Enabled },
            }, 235, 6, 1);

            this[OptionItem.LvrAlwaysOn] = new Register<LvrAlwaysOnType>(LvrAlwaysOnType.Sysenb, new Dictionary<int, LvrAlwaysOnType>()
            {
                { 0, LvrAlwaysOnType.Always },
                { 1, LvrAlwaysOnType.Sysenb },
            }, 224, 3, 1);

            // Dsqn is a plain IntRegister rather than an enum Register; read as .NET composite
            // formatting, its format string renders a value such as 26 as 0x1A.
            this[OptionItem.Dsqn] = new IntRegister(242, 0, 5, "0x{0:X2}");

            this[OptionItem.Busy1Gating] = new Register<Busy1GatingType>(Busy1GatingType.Vss, new Dictionary<int, Busy1GatingType>()
            {
                { 0, Busy1GatingType.Vss },
                { 1, Busy1GatingType.Lvrn },
            }, 235, 7, 1);

            // OpCc shares first number 248 with Voltage (second number 2) and PonbPmos (second
            // number 7).
            this[OptionItem.OpCc] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
            {
                { 0, SwitchType.Enabled },
                { 1, SwitchType.Disabled },
            }, 248, 0, 1);

            this[OptionItem.PonbPmos] = new Register<PonbPmosOnType>(PonbPmosOnType.Coding, new Dictionary<int, PonbPmosOnType>()
            {
                { 0, PonbPmosOnType.Coding },
                { 1, PonbPmosOnType.NotCoding },
            }, 248, 7, 1);

            // PowerOn shares first number 249 with the first IntRegister of LvrLevel below, using
            // second number 0 where LvrLevel uses 6.
            this[OptionItem.PowerOn] = new IntRegister(249, 0, 4, "0x{0:X2}");
            // DeglitchLevel is the fourth entry at 224, after PWM at 0, LvrAlwaysOn at 3 and LVR
            // at 4; its table covers all four codes its third number 2 accompanies elsewhere.
            this[OptionItem.DeglitchLevel] = new Register<DeglitchLevelType>(DeglitchLevelType.None, new Dictionary<int, DeglitchLevelType>()
            {
                { 0, DeglitchLevelType.None },
                { 1, DeglitchLevelType.F9216 },
                { 2, DeglitchLevelType.K4608 },
                { 3, DeglitchLevelType.K2304 },
            }, 224, 6, 2);

            // LvrLevel combines IntRegister(249, 6, 2) with IntRegister(245, 7, 1); only codes 0
            // through 5 are listed, and code 0 maps to the default V18.
            this[OptionItem.LvrLevel] = new MultiRegister<VoltageType>(VoltageType.V18, new Dictionary<int, VoltageType>()
            {
                { 0, VoltageType.V18 },
                { 1, VoltageType.V17 },
                { 2, VoltageType.V16 },
                { 3, VoltageType.V15 },
                { 4, VoltageType.V14 },
                { 5, VoltageType.V13 },
            },
            new IntRegister(249, 6, 2),
            new IntRegister(245, 7, 1)
            );

            // PWMAntiNoise lists three codes with third number 2, so code 3 has no entry; code 0
            // maps to the default Positive0DB.
            this[OptionItem.PWMAntiNoise] = new Register<Decibel>(Decibel.Positive0DB, new Dictionary<int, Decibel>()
            {
                { 0, Decibel.Positive0DB },
                { 1, Decibel.Negative3DB },
                { 2, Decibel.Negative6DB },
            }, 244, 6, 2);
            // Dictionary lookup ignores insertion order, so listing code 1 before 0 changes
            // nothing. OneWire shares first number 245 with LvrLevel's second IntRegister, at
            // second number 6 rather than 7.
            this[OptionItem.OneWire] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
            {
                { 1, SwitchType.Enabled },
                { 0, SwitchType.Disabled },
            }, 245, 6, 1);
        }
    }
}
