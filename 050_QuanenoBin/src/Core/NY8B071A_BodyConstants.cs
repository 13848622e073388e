/*
 * Base of these chip settings, built directly on AbstractBodyConstants: it names the full option
 * and pin-option lists that descendants trim or extend, and builds the LVR register from
 * NY8B071ALvrList.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    internal class NY8B071A_BodyConstants : AbstractBodyConstants
    {
        /// <summary>
        /// Twenty entries, returned as a new array on every read, so a caller that changes the
        /// result does not alter later reads or the lists subclasses derive from it.
        /// </summary>
        public override OptionItem[] Options
        {
            get
            {
                return new[]
                {
                    OptionItem.Voltage,
                    OptionItem.HighOscillatorFrequency,
                    OptionItem.LowOscillatorFrequency,
                    OptionItem.OscillatorClock,
                    OptionItem.InstructionClock,
                    OptionItem.WDT,
                    OptionItem.VoltageInputHighLevel, OptionItem.VoltageInputLowLevel,
                    OptionItem.WDTEvent,
                    OptionItem.Timer0Source,
                    OptionItem.IrTxCurrent,
                    OptionItem.WDTTimeBase,
                    OptionItem.NoiseFilter,
                    OptionItem.LvrSetting,
                    OptionItem.StartupClock,
                    OptionItem.ExternalClockToInstClock,
                    OptionItem.ReadOutputData,
                    OptionItem.ElxtBackupControl,
                    OptionItem.StartUpTime,
                    OptionItem.CheckBit,
                };
            }
        }

        /// <summary>
        /// Six pin-level entries, also rebuilt on each read; InstructionClock appears here as well
        /// as in Options.
        /// </summary>
        public override OptionItem[] PinOptions
        {
            get
            {
                return new[]
                {
                    OptionItem.InstructionClock,
                    OptionItem.Reset,
                    OptionItem.PullHighResistor,
                    OptionItem.ComparatorInput,
                    OptionItem.LargeSink, OptionItem.ConstantSink,
                };
            }
        }

        /// <summary>
        /// otpId is ignored; the voltage list is chosen by ver, osc and instruction, then placed as
        /// an 8-bit field at word 6 bit 6 with V18 as the first argument.
        /// </summary>
        public override Register<VoltageType> GetLvrRegister(OtpId otpId, int ver, OscillatorClockType osc, InstructionClockType instruction)
        {
            return new Register<VoltageType>(VoltageType.V18, new NY8B071ALvrList().GetLvrVoltageList(ver, osc, instruction), 6, 6, 8);
        }
    }
}
