/*
 * Collects the resampling settings for one chip family and sample rate, read from that family's
 * MIDI convert config at construction.
 */
using Quaneno.Core;
using Quaneno.MIDIConverter.Utils;

namespace Quaneno.MIDIConverter.Core
{
    internal class ResampleConfig
    {
        internal int SampleRate { get; }

        /// <summary>
        /// ここで指定した情報でAD音源の採用するリサンプルの方法を決定
        /// </summary>
        internal ResampleMode ResampleMode { get; }

        /// <summary>
        /// リサンプルの乗数
        /// </summary>
        internal int Multiple { get; }

        internal int LimitLoopLength { get; }

        /// <summary>
        /// 付け足すデータ長
        /// </summary>
        internal int AppendDataLength { get; }

        internal ResampleConfig(ChipFamily chipFamily, int sampleRate, VoiceEncodingAlgorithm encodingAlgorithm)
        {
            this.SampleRate = sampleRate;
            var midiConvertConfig = Services.GetMidiConvertConfig(chipFamily);
            ResampleMode = midiConvertConfig.ResampleMode;
            // The multiple depends on the tail encoding algorithm passed in.
            Multiple = midiConvertConfig.LoopLimitedMultiple(encodingAlgorithm);
            LimitLoopLength = midiConvertConfig.LimitMaxLoopLength;
            // In LimitLoopMultiple mode, the append length equals the multiple (a Multiple of 8
            // gives 8); every other mode appends 4.
            AppendDataLength = midiConvertConfig.ResampleMode == ResampleMode.LimitLoopMultiple ? this.Multiple : 4;
        }
    }
}
