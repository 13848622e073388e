/*
 * Reuses the NY8A053E body description and adds the SmallSink pin option. LVR voltages come from
 * NY8A052ELvrList, read from the same field NY8A053E uses: address 6, starting at bit 6, eight
 * bits long.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    internal class NY8A052E_BodyConstants : NY8A053E_BodyConstants
    {
        public override OptionItem[] PinOptions
        {
            get
            {
                return OptionsAddSynthesis(base.PinOptions, new[]
                {
                    OptionItem.SmallSink,
                });
            }
        }

        public override Register<VoltageType> GetLvrRegister(OtpId otpId, int ver, OscillatorClockType osc, InstructionClockType instruction)
        {
            return new Register<VoltageType>(VoltageType.V18,
                new NY8A052ELvrList().GetLvrVoltageList(ver, osc, instruction), address: 6, startBit: 6, length: 8);
        }
    }
}
