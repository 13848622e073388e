/*
 * Holds a sample rate and the encoding factor of a converted voice.
 */
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.VALRATRA.Infos
{
    interface IConvertedVoiceInfo
    {
        int SampleRate { get; set; }
        VoiceEncodingFactor ConvertedFactor { get; set; }
    }
}
