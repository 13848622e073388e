/*
 * Extends the NY8AE51D body with EEPROM write-timeout and timeout-period options. LVR voltages
 * come from NY8AE51FLvrList, read from the same field as before: address 6, bit 6, eight bits.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    internal class NY8AE51F_BodyConstants : NY8AE51D_BodyConstants
    {
        public override OptionItem[] Options
        {
            get
            {
                return OptionsAddSynthesis(base.Options, new[]
                {
                    OptionItem.EEPROMWriteTimeout,
                    OptionItem.EEPROMTimeoutPeriod,
                });
            }
        }

        public override Register<VoltageType> GetLvrRegister(OtpId otpId, int ver, OscillatorClockType osc, InstructionClockType instruction)
        {
            return new Register<VoltageType>(VoltageType.V18,
                new NY8AE51FLvrList().GetLvrVoltageList(ver, osc, instruction), address: 6, startBit: 6, length: 8);
        }
    }
}
