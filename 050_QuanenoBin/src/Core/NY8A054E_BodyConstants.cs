/*
 * Adds the Schmitt-trigger input option to the NY8A054D lists and narrows the LVR field to seven
 * bits at address 6, bit 6. LVR voltages come from NY8A054ELvrList.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
	internal class NY8A054E_BodyConstants : NY8A054D_BodyConstants
	{
		public override Register<VoltageType> GetLvrRegister(OtpId otpId, int ver, OscillatorClockType osc, InstructionClockType instruction)
		{
			return new Register<VoltageType>(VoltageType.V18, new NY8A054ELvrList().GetLvrVoltageList(ver, osc, instruction), address: 6,
				startBit: 6, length: 7);
		}

		public override OptionItem[] Options
		{
			get
			{
				return OptionsAddSynthesis(base.Options, new[]
				{
					OptionItem.InputVoltageSchmittTrigger,
				});
			}
		}
	}
}
