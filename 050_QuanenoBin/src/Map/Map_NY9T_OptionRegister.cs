/*
 * Defines the NY9T option table. Its constructor assigns one register description per OptionItem
 * through the inherited indexer, and most pair a default value with a map from raw codes to typed
 * values plus numeric position arguments. FrameRate instead uses a MultiRegister built from two
 * IntRegister parts, and three items use a bare IntRegister with no map or default. Subclasses
 * such as the NY9TS02A map run this constructor first and then add or reassign entries.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Map
{
    internal class Map_NY9T_OptionRegister : BaseOptionRegister
    {
        /// <summary>
        /// Each OptionItem key is assigned exactly once in this constructor.
        /// </summary>
        internal Map_NY9T_OptionRegister()
        {
            // Register<T> takes the default first, then the code-to-value map, then numeric
            // arguments. Most one-bit maps pass two numbers, and every two-bit map passes a third
            // argument of 2.
            this[OptionItem.Voltage] = new Register<VoltageType>(VoltageType.V30, new Dictionary<int, VoltageType>
            {
                { 0b0, VoltageType.V30 },
                { 0b1, VoltageType.V45 }
            }, 31, 0, 3);

            // Four entries share first argument 48: OpCcb uses second argument 0, BaseTime1 uses
            // 1, BaseTime2 uses 2 and this one uses 3.
            this[OptionItem.OscillatorClock] = new Register<OscillatorClockType>(OscillatorClockType.K400, new Dictionary<int, OscillatorClockType>
            {
                { 0b0, OscillatorClockType.K200 },
                { 0b1, OscillatorClockType.K400 }
            }, 48, 3);

            // Shares first argument 49 with LvrAlwaysOn, which uses second argument 2.
            this[OptionItem.LVR] = new Register<SwitchType>(SwitchType.Enabled, new Dictionary<int, SwitchType>
            {
                { 0b0, SwitchType.Disabled },
                { 0b1, SwitchType.Enabled }
            }, 49, 1);

            // Instead of one position, this takes two IntRegister parts, (79, 0) and (80, 4), for
            // its two-bit codes. Codes 0b01 and 0b10 both decode to SM16, so that value has two
            // codes.
            this[OptionItem.FrameRate] = new MultiRegister<TimeType>(TimeType.SM32, new Dictionary<int, TimeType>
            {
                { 0b00, TimeType.SM8 },
                { 0b01, TimeType.SM16 },
                { 0b10, TimeType.SM16 },
                { 0b11, TimeType.SM32 }
            }, new IntRegister(79, 0), new IntRegister(80, 4));

            // SlowGreenMode, TouchWakeUp and TouchKeyDetection use first argument 79 with second
            // arguments 1, 2 and 4, alongside FrameRate's (79, 0) part.
            this[OptionItem.SlowGreenMode] = new Register<SwitchType>(SwitchType.Enabled, new Dictionary<int, SwitchType>
            {
                { 0b0, SwitchType.Disabled },
                { 0b1, SwitchType.Enabled }
            }, 79, 1);

            this[OptionItem.TouchWakeUp] = new Register<TouchWakeUpType>(TouchWakeUpType.All, new Dictionary<int, TouchWakeUpType>
            {
                { 0b0, TouchWakeUpType.PA0 },
                { 0b1, TouchWakeUpType.All }
            }, 79, 2);

            this[OptionItem.TouchKeyDetection] = new Register<TouchKeyDetectionType>(TouchKeyDetectionType.SingleKey, new Dictionary<int, TouchKeyDetectionType>
            {
                { 0b0, TouchKeyDetectionType.MultiKey },
                { 0b1, TouchKeyDetectionType.SingleKey }
            }, 79, 4);

            // Codes are not in value order: 0b10 gives S1, 0b00 gives S2, 0b01 gives S4 and 0b11
            // gives the default S6.
            this[OptionItem.Debounce] = new Register<DebounceTimeType>(DebounceTimeType.S6, new Dictionary<int, DebounceTimeType>
            {
                { 0b00, DebounceTimeType.S2 },
                { 0b01, DebounceTimeType.S4 },
                { 0b10, DebounceTimeType.S1 },
                { 0b11, DebounceTimeType.S6 }
            }, 80, 0, 2);

            this[OptionItem.SampleTime] = new Register<TimeType>(TimeType.SM2, new Dictionary<int, TimeType>
            {
                { 0b0, TimeType.SM1 },
                { 0b1, TimeType.SM2 }
            }, 80, 4);

            this[OptionItem.ScanMode] = new Register<ScanModeType>(ScanModeType.Preset, new Dictionary<int, ScanModeType>
            {
                { 0b0, ScanModeType.Custom },
                { 0b1, ScanModeType.Preset }
            }, 81, 0);

            this[OptionItem.BaseTime1] = new Register<TimeType>(TimeType.SM4, new Dictionary<int, TimeType>
            {
                { 0b0, TimeType.SM1 },
                { 0b1, TimeType.SM4 }
            }, 48, 1);

            this[OptionItem.BaseTime2] = new Register<TimeType>(TimeType.S4, new Dictionary<int, TimeType>
            {
                { 0b0, TimeType.SM500 },
                { 0b1, TimeType.S4 }
            }, 48, 2);

            // LvrAlwaysOn, BigCb and OpCcb get a bare IntRegister with no value map or default.
            // BigCb passes a third argument of 2, like the two-bit maps.
            this[OptionItem.LvrAlwaysOn] = new IntRegister(49, 2);

            this[OptionItem.BigCb] = new IntRegister(81, 2, 2);

            this[OptionItem.OpCcb] = new IntRegister(48, 0);

            // The code sense is inverted compared with LVR and SlowGreenMode: 0 means Enabled and
            // 1 means Disabled, which is the default. SensSmtenb uses the same inverted map.
            this[OptionItem.TouchKeyAntiInterference] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>
            {
                { 0b0, SwitchType.Enabled },
                { 0b1, SwitchType.Disabled }
            }, 83, 1);

            // Entries at first argument 83 use second arguments 1, 5, 6 and 7; BiasSelb (83, 7) is
            // assigned further down.
            this[OptionItem.Matrixb] = new Register<MatrixbType>(MatrixbType.PWM, new Dictionary<int, MatrixbType>
            {
                { 0b0, MatrixbType.Key },
                { 0b1, MatrixbType.PWM }
            }, 83, 5);

            this[OptionItem.ActiveHlb] = new Register<ActiveHlbType>(ActiveHlbType.ACTH, new Dictionary<int, ActiveHlbType>
            {
                { 0b0, ActiveHlbType.ACTL },
                { 0b1, ActiveHlbType.ACTH }
            }, 83, 6);

            this[OptionItem.CalTimesSel] = new Register<CalTimesSelType>(CalTimesSelType.Fix, new Dictionary<int, CalTimesSelType>
            {
                { 0b0, CalTimesSelType.Times },
                { 0b1, CalTimesSelType.Fix }
            }, 84, 0);

            this[OptionItem.CalFixTimes] = new Register<TimeType>(TimeType.SM2, new Dictionary<int, TimeType>
            {
                { 0b0, TimeType.SM1 },
                { 0b1, TimeType.SM2 }
            }, 84, 1);

            this[OptionItem.SensSmtenb] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>
            {
                { 0b0, SwitchType.Enabled },
                { 0b1, SwitchType.Disabled }
            }, 84, 2);

            this[OptionItem.SensOpt] = new Register<SensOptType>(SensOptType.SENS, new Dictionary<int, SensOptType>
            {
                { 0b0, SensOptType.Different },
                { 0b1, SensOptType.SENS }
            }, 84, 3);

            // Codes 0b01 and 0b11 both decode to Disabled, and the default Small is the value for
            // 0b10.
            this[OptionItem.HysteresisLevel] = new Register<HysteresisLevelType>(HysteresisLevelType.Small, new Dictionary<int, HysteresisLevelType>
            {
                { 0b00, HysteresisLevelType.Large },
                { 0b01, HysteresisLevelType.Disabled },
                { 0b10, HysteresisLevelType.Small },
                { 0b11, HysteresisLevelType.Disabled }
            }, 84, 2, 2);

            this[OptionItem.PwmIoFrameRate] = new Register<FrequencyType>(FrequencyType.Hz128, new Dictionary<int, FrequencyType>
            {
                { 0b0, FrequencyType.Hz4000 },
                { 0b1, FrequencyType.Hz128 }
            }, 84, 8);

            this[OptionItem.BiasSelb] = new Register<ObroriaType>(ObroriaType.BASE, new Dictionary<int, ObroriaType>
            {
                { 0b0, ObroriaType.MORE },
                { 0b1, ObroriaType.BASE }
            }, 83, 7);

            // The four G*Factorb entries share one map shape, in which code 0 gives X2 and code 1
            // gives the default X1. They differ only in first argument, 67 to 70, and all use
            // second argument 6.
            this[OptionItem.G1Factorb] = new Register<TimesType>(TimesType.X1, new Dictionary<int, TimesType>
            {
                { 0b0, TimesType.X2 },
                { 0b1, TimesType.X1 }
            }, 67, 6);

            this[OptionItem.G2Factorb] = new Register<TimesType>(TimesType.X1, new Dictionary<int, TimesType>
            {
                { 0b0, TimesType.X2 },
                { 0b1, TimesType.X1 }
            }, 68, 6);

            this[OptionItem.G3Factorb] = new Register<TimesType>(TimesType.X1, new Dictionary<int, TimesType>
            {
                { 0b0, TimesType.X2 },
                { 0b1, TimesType.X1 }
            }, 69, 6);

            this[OptionItem.G4Factorb] = new Register<TimesType>(TimesType.X1, new Dictionary<int, TimesType>
            {
                { 0b0, TimesType.X2 },
                { 0b1, TimesType.X1 }
            }, 70, 6);
        }
    }
}
