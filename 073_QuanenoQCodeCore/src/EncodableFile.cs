/*
 * Adds an encoder option map to QCodeFileBase, along with uppercase string constants, some of
 * which drop the underscore in their value, such as NOISE_FILTER being "NOISEFILTER".
 * EncodeOptions has no initializer, so it is null until assigned.
 */
using System.Collections.Generic;
using Quaneno.Audio.Encode;

namespace Quaneno.QCode.Core
{
    public class EncodableFile : QCodeFileBase, IEncodableFile
    {
        public const string ALGORITHM = "ALGORITHM";
        public const string FACTOR = "FACTOR";
        public const string SPLIT = "SPLIT";
        public const string NOISE_FILTER = "NOISEFILTER";
        public const string FRAME_SIZE = "FRAMESIZE";
        public const string OPTIMIZER = "OPTIMIZER";
        public const string BANDWIDTH = "BANDWIDTH";
        public const string MARK = "MARK";
        public const string LOOP = "LOOP";

        public Dictionary<string, object> EncodeOptions { get; set; }
    }
}
