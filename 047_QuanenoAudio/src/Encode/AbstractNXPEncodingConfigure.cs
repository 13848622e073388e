/*
 * Holds the common settings for NXP encoding: the source file path, the encoding factor (Factor6
 * by default), a split flag (off by default) and a noise filter EQ setting (DB30 by default). All
 * of them are fixed in the constructor, and each subclass names its output through TargetFileType.
 */
namespace Quaneno.Audio.Encode
{
    abstract public class AbstractNXPEncodingConfigure : IEncodingConfigure
    {
        protected AbstractNXPEncodingConfigure(string filePath, Quaneno.Core.VoiceEncodingFactor factor = Quaneno.Core.VoiceEncodingFactor.Factor6, bool split = false, string noiseFilterEq = NoiseFilterEqType.DB30)
        {
            this.FilePath = filePath;
            this.Factor = factor;
            this.Split = split;
            this.NoiseFilterEq = noiseFilterEq;
        }

        abstract internal TargetFileType TargetFileType { get; }

        public Quaneno.Core.VoiceEncodingFactor Factor { get; }

        public string FilePath { get; }

        public bool Split { get; private set; }

        public string NoiseFilterEq { get; private set; }
    }
}
