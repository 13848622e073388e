/*
 * Holds global voice-encoding settings for the NX1 family, with both silence flags on by default.
 */
using Quaneno.Core;

namespace Quaneno.Audio.Encode
{
    public class NX1GlobalVoiceEncodingConfigure : IGlobalVoiceEncodingConfigure
    {
        public ChipFamily ChipFamily => ChipFamily.NX1_Family;


        public bool SubbandSilence { get; set; } = true;
        public bool ADPCMSilence { get; set; } = true;
    }
}
