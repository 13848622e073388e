/*
 * Pairs the EV and OTP byte buffers of one mute encoding and holds the array references as passed.
 */
namespace Quaneno.QTone.Core
{
	internal class MuteEncodeResult
	{
		internal byte[] EvBuffer { get; }
		internal byte[] OtpBuffer { get; }
		internal MuteEncodeResult(byte[] evBuffer,byte[] otpBuffer)
		{
			EvBuffer = evBuffer;
			OtpBuffer = otpBuffer;
		}
	}
}
