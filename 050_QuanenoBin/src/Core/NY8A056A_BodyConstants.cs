/*
 * Supplies the chip-level and pin-level option lists for this chip, an LVR voltage register, and a
 * version-keyed special register. The option lists are fixed arrays rebuilt on each access. The
 * LVR register takes its voltage list from NY8A056ALvrList, chosen by configuration version,
 * oscillator clock and instruction clock. The special-register table holds one start-up time
 * decoder. Note that InstructionClock appears in both Options and PinOptions.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using System;

namespace Quaneno.Bin.Core
{
    #region NY8A056A_BodyConstants 類別
    internal class NY8A056A_BodyConstants : AbstractBodyConstants
    {

        #region 方法

        public override OptionItem[] Options
        {
            get
            {
                // The array order is the order callers receive. It includes Configuration_Version
                // and StartUpTime, which the version-keyed register below decodes.
                return new OptionItem[] {
                    OptionItem.Voltage,
                    OptionItem.HighOscillatorFrequency,
                    OptionItem.LowOscillatorFrequency,
                    OptionItem.OscillatorClock,
                    OptionItem.InstructionClock,
                    OptionItem.WDT,
                    OptionItem.WDTEvent,
                    OptionItem.Timer0Source,
                    OptionItem.IrTxCurrent,
                    OptionItem.WDTTimeBase,
                    OptionItem.NoiseFilter,
                    OptionItem.LvrSetting,
                    OptionItem.Configuration_Version,
                    OptionItem.External_OscillatorClock,
                    OptionItem.StartupClock,
                    OptionItem.ExternalClockToInstClock,
                    OptionItem.ReadOutputData,
                    OptionItem.Timer16bitMode,
                    OptionItem.ElxtBackupControl,
                    OptionItem.StartUpTime,
                    OptionItem.CheckBit };
            }
        }

        public override OptionItem[] PinOptions
        {
            get
            {
                // Six pin-level options, returned as a new array on each call.
                return new OptionItem[] {
                    OptionItem.InstructionClock,
                    OptionItem.Reset,
                    OptionItem.PullHighResistor,
                    OptionItem.ComparatorInput,
                    OptionItem.LargeSink,
                    OptionItem.ConstantSink };
            }
        }

        /// <summary>
        /// The voltage mapping depends only on ver, osc and instruction, which are passed to
        /// NY8A056ALvrList. V18 is the default value, and the arguments 6, 6, 8 describe the
        /// register field.
        /// </summary>
        public override Register<VoltageType> GetLvrRegister(OtpId otpId, int ver, OscillatorClockType osc, InstructionClockType instruction)
        {
            return new Register<VoltageType>(VoltageType.V18, new NY8A056ALvrList().GetLvrVoltageList(ver, osc, instruction), 6, 6, 8);
        }

        /// <summary>
        /// Returns one entry whose integer key is 2. It pairs StartUpTime with a decoder that
        /// combines two IntRegister fields into an index from 0 to 7.
        /// </summary>
        public override Tuple<int, Tuple<OptionItem, BaseRegister>[]>[] GetConfigurationVersionSpecialRegister
        {
            get
            {
                // Indexes 0–3 give SM288, SM72, SM4_5 and SM18, while indexes 4–7 all give SU140.
                // For example, index 6 shows SU140, and SM18 is the default.
                return new Tuple<int, Tuple<OptionItem, BaseRegister>[]>[] {
                    Tuple.Create(2,new Tuple<OptionItem, BaseRegister>[]{Tuple.Create(OptionItem.StartUpTime, (BaseRegister)new MultiRegister<TimeType>(
                           TimeType.SM18,
                           new System.Collections.Generic.Dictionary<int, TimeType>() {
                           { 0, TimeType.SM288 },
                           { 1, TimeType.SM72 },
                           { 2, TimeType.SM4_5},
                           { 3, TimeType.SM18 },
                           { 4, TimeType.SU140 },
                           { 5, TimeType.SU140 },
                           { 6, TimeType.SU140 },
                           { 7, TimeType.SU140 } },
                           new IntRegister(6, 2, 2),
                           new IntRegister(7, 6, 1))) })
                };
            }
        }
        #endregion
    }
    #endregion
}
