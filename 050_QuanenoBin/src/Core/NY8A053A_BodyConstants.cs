/*
 * Inherits from NY8A051A but reads LVR voltages from NY8A053ALvrList, at address 5, bit 0, length
 * 8.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    internal class NY8A053A_BodyConstants : NY8A051A_BodyConstants
    {
        public override Register<VoltageType> GetLvrRegister(OtpId otpId, int ver, OscillatorClockType osc, InstructionClockType instruction)
        {
            return new Register<VoltageType>(VoltageType.V18,
                new NY8A053ALvrList().GetLvrVoltageList(ver, osc, instruction), address: 5, startBit: 0, length: 8);
        }

        /// <summary>
        /// Replaces the inherited pin options rather than extending them, so only instruction clock
        /// and reset are offered.
        /// </summary>
        public override OptionItem[] PinOptions
        {
            get
            {
                return new[] { OptionItem.InstructionClock, OptionItem.Reset };
            }
        }
    }
}
