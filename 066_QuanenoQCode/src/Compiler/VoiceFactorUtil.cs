using Quaneno.Core;

namespace Quaneno.QCode.Compiler
{
    internal static class VoiceFactorUtil
    {
        /// <summary>
        /// The encoding factor written as a number in a voice file statement: 1 to 12 are the
        /// factors F1 to F12; any other number is UNKNOWN.
        /// </summary>
        public static VoiceEncodingFactor ConvertFactorFromNumber(int number)
        {
            if (number >= 1 && number <= 12)
            {
                return (VoiceEncodingFactor)number;
            }
            return VoiceEncodingFactor.UNKNOWN;
        }
    }
}
