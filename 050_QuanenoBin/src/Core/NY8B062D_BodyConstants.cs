/*
 * Chip settings derived from NY8B071A that drop the IR transmit current and noise filter options
 * and the pull-high resistor and constant sink pin options, and take LVR voltages from
 * NY8B062DLvrList.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    internal class NY8B062D_BodyConstants : NY8B071A_BodyConstants
    {
        public override OptionItem[] Options
        {
            get
            {
                return OptionsRemoveSynthesis(base.Options, new[]
                {
                    OptionItem.IrTxCurrent,
                    OptionItem.NoiseFilter,
                });
            }
        }

        public override OptionItem[] PinOptions
        {
            get
            {
                return OptionsRemoveSynthesis(base.PinOptions, new[]
                {
                    OptionItem.PullHighResistor,
                    OptionItem.ConstantSink,
                });
            }
        }

        /// <summary>
        /// otpId is not used; the voltage list depends only on ver, osc and instruction, and the
        /// register covers word 6 from bit 6, eight bits wide.
        /// </summary>
        public override Register<VoltageType> GetLvrRegister(OtpId otpId, int ver, OscillatorClockType osc, InstructionClockType instruction)
        {
            return new Register<VoltageType>(VoltageType.V18, new NY8B062DLvrList().GetLvrVoltageList(ver, osc, instruction), 6, 6, 8);
        }
    }
}
