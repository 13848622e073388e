/*
 * Small immutable holders that pair voice-encoding settings read from source with their locations,
 * for algorithm, bandwidth, factor and frame size. The algorithm and factor holders substitute
 * NO_LOCATION when given null, while the bandwidth and frame-size holders store their locations as
 * passed. Each ToString, where present, yields text for the value.
 */
using Quaneno.Core;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler
{
    internal class VoiceAlgorithmModel
    {
        public VoiceAlgorithmModel(VoiceEncodingAlgorithm value, ITextLocation location)
        {
            Value = value;

            if (location != null)
                Location = location;
            else
                Location = Syntax.Location.NO_LOCATION;
        }

        public ITextLocation Location { get; }

        public VoiceEncodingAlgorithm Value { get; }

        public override string ToString()
        {
            return Value.ToString();
        }
    }

    internal class VoiceBandwidthModel
    {
        /// <summary>
        /// Keeps two positions: numberLocation for the number itself and nodeLocation, exposed as
        /// Location, for the node.
        /// </summary>
        public VoiceBandwidthModel(VoiceEncodingBandwidth value, ITextLocation numberLocation,
            ITextLocation nodeLocation)
        {
            Value = value;
            NumberLocation = numberLocation;
            Location = nodeLocation;
        }

        public VoiceEncodingBandwidth Value { get; }

        public ITextLocation NumberLocation { get; }

        public ITextLocation Location { get; }
    }

    internal class VoiceFactorModel
    {
        public VoiceFactorModel(VoiceEncodingFactor value, ITextLocation location)
        {
            Value = value;

            if (location != null)
                Location = location;
            else
                Location = Syntax.Location.NO_LOCATION;
        }

        public ITextLocation Location { get; }

        public VoiceEncodingFactor Value { get; }

        /// <summary>
        /// Uses the value's QcText form rather than the enum name.
        /// </summary>
        public override string ToString()
        {
            return Value.QcText();
        }
    }

    internal class VoiceFrameSizeModel
    {
        public VoiceFrameSizeModel(NY4VoiceFrameSize size, ITextLocation location)
        {
            Value = size;
            Location = location;
        }

        public NY4VoiceFrameSize Value { get; private set; }

        public ITextLocation Location { get; private set; }

        /// <summary>
        /// Only Nmsv4VoiceFrameLarge prints as "fl"; every other value, including any unnamed one,
        /// prints "fs".
        /// </summary>
        public override string ToString()
        {
            if (Value == NY4VoiceFrameSize.Nmsv4VoiceFrameLarge)
                return "fl";
            else
                return "fs";
        }
    }
}
