using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY6.Infos
{
    /// <summary>
    /// Describes voice data after conversion.
    /// </summary>
    interface IConvertedVoiceInfo
    {
        /// <summary>
        /// The sample rate of the data after conversion, which pairs with the encoding factor.
        /// </summary>
        int SampleRate { get; set; }
        VoiceEncodingFactor ConvertedFactor { get; set; }
    }
}
