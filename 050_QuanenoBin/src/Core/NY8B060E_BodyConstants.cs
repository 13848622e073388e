/*
 * Chip settings that keep everything inherited from the NY8B062D settings except the LVR register,
 * whose voltages come from NY8B060ELvrList instead.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Tuple = System.Tuple;

namespace Quaneno.Bin.Core
{
    internal class NY8B060E_BodyConstants : NY8B062D_BodyConstants
    {
        public override Register<VoltageType> GetLvrRegister(OtpId otpId, int ver, OscillatorClockType osc, InstructionClockType instruction)
        {
            return new Register<VoltageType>(VoltageType.V18, new NY8B060ELvrList().GetLvrVoltageList(ver, osc, instruction), 6, 6, 8);
        }
    }
}
