/*
 * Holds the voice encoding and output settings shared by every chip script generator. It turns
 * them into the voice line that subclasses insert into their templates. A subclass's Generate
 * writes the script and sets FilePath, and SPI is a temporary path obtained when the instance is
 * created. GenerateFileConfig wraps the chosen Voice for the file configuration.
 */
namespace Quaneno.QSound.Util.DemoFile
{
    using Quaneno.Core;
    using Quaneno.Audio.Encode;
    using Quaneno.Util;

    abstract class NX1EF_QCFileGenerator
    {
        public abstract void Generate(string path);

        public string Voice { get; set; }
        public VoiceEncodingAlgorithm Algorithm { get; set; }
        public VoiceEncodingBandwidth Bandwidth { get; set; }
        public VoiceEncodingFactor Factor { get; set; }
        public string VoiceOutput { get; set; }
        public string PwmCurrent { get; set; }
        public string Speaker { get; set; }
        public int Interpolation { get; set; }
        public int Vol { get; set; }

        /// <summary>
        /// Each instance requests its own temporary path at construction, before any other property
        /// is set.
        /// </summary>
        public string SPI { get; set; } = TempFileManager.RequestTempFilePath("spiprj");

        /// <summary>
        /// Set only by a subclass's Generate after the script is written, so it is null until the
        /// first Generate.
        /// </summary>
        public string FilePath { get; protected set; }

        /// <summary>
        /// Builds the "V0 = …" voice line from Algorithm, Voice, Bandwidth and Factor. For example,
        /// Voice "a.wav" with ADM4 and factor MinusOne gives "V0 = a.wav /algorithm=ADM4 /-1 /i
        /// /s". SVA and SBC2 with bandwidth value 2 and factor Normal give "V0 = a.wav /bandwidth=2
        /// /0 /i /s", with SBC2 adding "/algorithm=SBC2".
        /// </summary>
        protected string GetVoice()
        {
            if (this.Algorithm == VoiceEncodingAlgorithm.SVA)
            {
                // SVA writes no algorithm switch. For SVA and SBC2, Bandwidth is written as its
                // underlying integer value, not its name.
                return string.Format("V0 = {0} /bandwidth={1} /{2} /i /s", this.Voice, (int) Bandwidth, this.GetFactor(this.Factor));
            }
            if (this.Algorithm == VoiceEncodingAlgorithm.SBC2)
            {
                return string.Format("V0 = {0} /algorithm=SBC2 /bandwidth={1} /{2} /i /s", this.Voice, (int) Bandwidth, this.GetFactor(this.Factor));
            }
            if (this.Algorithm == VoiceEncodingAlgorithm.ADM4)
            {
                return "V0 = " + this.Voice + " /algorithm=ADM4 /" + this.GetFactor(this.Factor) + " /i /s";
            }
            if (this.Algorithm == VoiceEncodingAlgorithm.ADM5)
            {
                return "V0 = " + this.Voice + " /algorithm=ADM5 /" + this.GetFactor(this.Factor) + " /i /s";
            }
            if (this.Algorithm == VoiceEncodingAlgorithm.ADPCM4)
            {
                return "V0 = " + this.Voice + " /algorithm=ADPCM4 /" + this.GetFactor(this.Factor) + " /i /s";
            }
            if (this.Algorithm == VoiceEncodingAlgorithm.ADPCM5)
            {
                return "V0 = " + this.Voice + " /algorithm=ADPCM5 /" + this.GetFactor(this.Factor) + " /i /s";
            }
            // PCM and CELP take neither bandwidth nor factor.
            if (this.Algorithm == VoiceEncodingAlgorithm.PCM)
            {
                return "V0 = " + this.Voice + " /algorithm=PCM /i /s";
            }
            if (this.Algorithm == VoiceEncodingAlgorithm.CELP)
            {
                return "V0 = " + this.Voice + " /algorithm=CELP /i /s";
            }
            // Any other algorithm yields an empty string, so the template's voice token is
            // replaced with nothing.
            return string.Empty;
        }

        /// <summary>
        /// Maps each factor member to its signed number, MinusTwo to "-2" through Sixteen to "16".
        /// A value not listed gives an empty string, which leaves a bare "/" in the voice line.
        /// </summary>
        private string GetFactor(VoiceEncodingFactor factor)
        {
            switch (factor)
            {
                case VoiceEncodingFactor.MinusTwo:
                    return "-2";
                case VoiceEncodingFactor.MinusOne:
                    return "-1";
                case VoiceEncodingFactor.Normal:
                    return "0";
                case VoiceEncodingFactor.One:
                    return "1";
                case VoiceEncodingFactor.Two:
                    return "2";
                case VoiceEncodingFactor.Three:
                    return "3";
                case VoiceEncodingFactor.Four:
                    return "4";
                case VoiceEncodingFactor.Five:
                    return "5";
                case VoiceEncodingFactor.Six:
                    return "6";
                case VoiceEncodingFactor.Seven:
                    return "7";
                case VoiceEncodingFactor.Eight:
                    return "8";
                case VoiceEncodingFactor.Nine:
                    return "9";
                case VoiceEncodingFactor.Ten:
                    return "10";
                case VoiceEncodingFactor.Eleven:
                    return "11";
                case VoiceEncodingFactor.Twelve:
                    return "12";
                case VoiceEncodingFactor.Thirteen:
                    return "13";
                case VoiceEncodingFactor.Fourteen:
                    return "14";
                case VoiceEncodingFactor.Fifteen:
                    return "15";
                case VoiceEncodingFactor.Sixteen:
                    return "16";

            }
            return string.Empty;
        }

        public IFileConfig GenerateFileConfig
        {
            get
            {
                // A new config object is built from the current Voice on every read.
                return new NX1FileConfig(this.Voice, true, true);
            }
        }
    }
}
