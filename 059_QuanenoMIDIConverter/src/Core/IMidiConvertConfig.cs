/*
 * Conversion settings: a resample mode, a loop length limit and a loop multiple per encoding
 * algorithm.
 */
using Quaneno.Core;
namespace Quaneno.MIDIConverter.Core {
    internal interface IMidiConvertConfig {
        ResampleMode ResampleMode { get; }
        int LimitMaxLoopLength { get; }
        int LoopLimitedMultiple(VoiceEncodingAlgorithm encodeMode);
    }
}
