/*
 * Implements the EV builder interface with methods that build nothing: both size calculations
 * return 0, and Build, GenerateBinFile and GenerateInformation return null. Any caller that uses
 * these results has to handle null byte arrays and a null bin file.
 */
using Quaneno.Bin.Core;

namespace Quaneno.QSpeech.Core.BinFiles
{
    class NullEVBuilder : IEVBuilder
    {
        public int CaculateVoiceSize(ICBody body, NY3Section section)
        {
            return 0;
        }

        public byte[] Build(QSpeechProject project)
        {
            return null;
        }

        public NY3BinFile GenerateBinFile(QSpeechProject project, byte[] ev, byte[] otp)
        {
            return null;
        }

        public byte[] GenerateInformation(QSpeechProject project, int version)
        {
            return null;
        }

        public int CaculateTotalROMSize(QSpeechProject project)
        {
            return 0;
        }
    }
}
