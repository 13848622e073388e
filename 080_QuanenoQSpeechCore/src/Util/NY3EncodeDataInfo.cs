/*
 * Plain holder for two data lengths, EV and OTP, filled by the two-argument constructor or by the
 * property setters.
 */
namespace Quaneno.QSpeech.Core.Util
{
    public class NY3EncodeDataInfo
    {
        public int DataLength_EV { get; set; }
        public int DataLength_OTP { get; set; }

        public NY3EncodeDataInfo()
        {

        }

        public NY3EncodeDataInfo(int evDataLength, int otpDataLength)
        {
            DataLength_EV = evDataLength;
            DataLength_OTP = otpDataLength;
        }
    }
}
