/*
 * Implements the OTP builder interface with no output: both size calculations return 0 and Build
 * returns an empty array rather than null, so callers can still read its length.
 */
using Quaneno.Bin.Core;

namespace Quaneno.QSpeech.Core.BinFiles
{
    class NullOTPBuilder : IOTPBuilder
    {
        public int CaculateVoiceSize(ICBody body, NY3Section section, bool sizeAlignment = true)
        {
            return 0;
        }

        public byte[] Build(QSpeechProject project)
        {
            return new byte[0];
        }


        public int CaculateTotalROMSize(QSpeechProject project, bool sizeAlignment = true)
        {
            return 0;
        }
    }
}
