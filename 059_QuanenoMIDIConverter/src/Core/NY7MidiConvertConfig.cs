using Quaneno.Core;

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// VALRATRA loop rules: the multiple is always 4, whatever the encoding, and loop length has no cap.
    /// </summary>
    internal class NY7MidiConvertConfig: IMidiConvertConfig
    {
        public int LoopLimitedMultiple(VoiceEncodingAlgorithm encodeMode)
        {
            return 4;
        }

        public ResampleMode ResampleMode { get; } = ResampleMode.LimitLoopMultiple;

        public int LimitMaxLoopLength { get; } = int.MaxValue;
    }
}
