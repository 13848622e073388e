using Quaneno.Core;

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// IxbeZo loop rules: loops are never stretched by a multiple, and their length is capped.
    /// </summary>
    internal class IxbeZoMidiConvertConfig: IMidiConvertConfig
    {
        public ResampleMode ResampleMode { get; }
        /// <summary>
        /// Loop length limit for IxbeZo.
        /// </summary>
        public int LimitMaxLoopLength { get; } = 460;

        public int LoopLimitedMultiple(VoiceEncodingAlgorithm encodeMode)
        {
            return 1;
        }

    }
}
