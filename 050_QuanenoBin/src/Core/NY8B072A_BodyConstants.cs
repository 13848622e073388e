/*
 * Chip settings identical to NY8B071A except that LVR voltages come from NY8B062DLvrList, the same
 * table NY8B062D uses.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    internal class NY8B072A_BodyConstants : NY8B071A_BodyConstants
    {
        public override Register<VoltageType> GetLvrRegister(OtpId otpId, int ver, OscillatorClockType osc, InstructionClockType instruction)
        {
            return new Register<VoltageType>(VoltageType.V18, new NY8B062DLvrList().GetLvrVoltageList(ver, osc, instruction), 6, 6, 8);
        }
    }
}
