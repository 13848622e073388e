/*
 * ROM usage figures for EV and OTP, with OTP also given as an unaligned byte count.
 */
namespace Quaneno.QSpeech.Core
{
	public class RomsizeResult
	{
		public int EV_ROMUsed { get; set; }

		public int OTP_ROMUsed { get; set; }

		public int OTP_ROMUsed_Byte { get; set; }
	}
}
