/*
 * Sets the NY6 loop rules. Loops are resampled to a multiple that depends on the encoding, and
 * loop length has no cap.
 */
using Quaneno.Core;

namespace Quaneno.MIDIConverter.Core
{
    internal class NY6MidiConvertConfig: IMidiConvertConfig
    {
        public int LoopLimitedMultiple(VoiceEncodingAlgorithm encodeMode)
        {
            // Any encoding not listed below keeps this default of 1, the same as uLAW.
            int multiple = 1;
            switch (encodeMode)
            {
                case VoiceEncodingAlgorithm.PCM:
                    multiple = 5;
                    break;
                case VoiceEncodingAlgorithm.ADPCM:
                    multiple = 4;
                    break;
                case VoiceEncodingAlgorithm.uLAW:
                    multiple = 1;
                    break;
            }
            return multiple;
        }

        public ResampleMode ResampleMode { get; } = ResampleMode.LimitLoopMultiple;
        public int LimitMaxLoopLength { get; } = int.MaxValue;
    }
}
