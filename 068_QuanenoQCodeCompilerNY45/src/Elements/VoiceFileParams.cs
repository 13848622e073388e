/*
 * Holds the encoding options of a voice file: an encoding factor and a frame size, both UNKNOWN
 * until set, a split flag, and a noise filter setting exposed as Interpolation. None of the values
 * is validated.
 */
using Quaneno.Core;
using Quaneno.QCode;

namespace Quaneno.QCode.Compiler.NY45.Elements
{
    internal class VoiceFileParams
    {
        bool split;

        VoiceEncodingFactor factor = VoiceEncodingFactor.UNKNOWN;
        NY4VoiceFrameSize frame = NY4VoiceFrameSize.UNKNOWN;

        public VoiceEncodingFactor Factor
        {
            get { return factor; }
            set { factor = value; }
        }

        public bool EnableSplit
        {
            get { return split; }
            set { split = value; }
        }

        public VoiceFileNoiseFilter Interpolation { get; set; }

        public NY4VoiceFrameSize FrameSize
        {
            get { return frame; }
            set { frame = value; }
        }
    }
}
