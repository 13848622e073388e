/*
 * Holds eight integer fields describing a model file: the offset and size of its data, plus
 * dimension, count, platform, level and rate values.
 */
namespace Quaneno.QFile.CyberonFile
{
    internal struct CyberonModelFile
    {
        public int DataOffset;
        public int DataSize;
        public int FeatureDimension;
        public int NumberOfCommand;
        public int NumberOfState;
        public int PlatformBit;
        public int RejectionLevel;
        public int SampleRate;
    }
}
