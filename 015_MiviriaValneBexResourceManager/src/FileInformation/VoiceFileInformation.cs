/*
 * Holds a voice resource's encoding settings: quality, NY4 frame size, noise filtering, splitting,
 * sample rate and a ROM size limit. The parameterless constructor keeps MEDIUM quality and 512
 * frames as defaults, while the full constructor sets every value. EncodedData is set separately,
 * once an encoding step has produced data.
 */
using System.Text;

using Quaneno.Core;

namespace Miviria.ValneBex.ResourceManager.FileInformation
{
    public class VoiceFileInformation : ResourceFileInformation
    {
        private IEncodedData _encodedData;
        private bool _split;
        private bool _noiseFilter;
        private int _sampleRate;

        /// <summary>
        /// Backs RomSize; this limit is stored independently of any RomSizeInWord on EncodedData,
        /// and nothing here copies one to the other.
        /// </summary>
        private long _romSizeWord;

        /// <summary>
        /// Defaults apply only when the parameterless constructor is used; the full constructor
        /// overwrites both.
        /// </summary>
        private VoiceEncodingFactor _factor = VoiceEncodingFactor.MEDIUM;
        private NY4VoiceFrameSize _frameSize = NY4VoiceFrameSize.FRAME_512;

        public VoiceFileInformation()
        {
        }

        /// <summary>
        /// Values pass through the property setters, which store them without checking, so a sample
        /// rate of 48 or a negative ROM size is kept unchanged.
        /// </summary>
        public VoiceFileInformation(string label, string filePath, string outputPath, int sampleRate, VoiceEncodingFactor factor, NY4VoiceFrameSize frameSize,
            bool noiseFilter, bool split, long romSize)
            : base(label, filePath, outputPath)
        {
            this.Factor = factor;
            this.FrameSize = frameSize;
            this.NoiseFilter = noiseFilter;
            this.Split = split;
            this.SampleRate = sampleRate;
            this.RomSize = romSize;
        }

        /// <summary>
        /// Encoding quality.
        /// </summary>
        public VoiceEncodingFactor Factor
        {
            get { return _factor; }
            set { _factor = value; }
        }

        /// <summary>
        /// Frame size of NY4 file.
        /// </summary>
        public NY4VoiceFrameSize FrameSize
        {
            get { return _frameSize; }
            set { _frameSize = value; }
        }

        /// <summary>
        /// To use split or not.
        /// </summary>
        public bool Split
        {
            get { return _split; }
            set { _split = value; }
        }

        public bool NoiseFilter
        {
            get { return _noiseFilter; }
            set { _noiseFilter = value; }
        }

        /// <summary>
        /// The value shoudl be 32 or 64.
        /// </summary>
        public int SampleRate
        {
            get { return _sampleRate; }
            // The setter accepts any integer; the 32 or 64 rule in the summary is not enforced
            // here.
            set { _sampleRate = value; }
        }

        /// <summary>
        /// DMAにブロック化するとき、ROMの容量よりデータが制限を超えそうな場合などは
        /// エラーにしたいので、制限を収める。
        /// </summary>
        public long RomSize
        {
            // The property is named RomSize, but it reads and writes the word-counted field.
            get { return _romSizeWord; }
            set { _romSizeWord = value; }
        }

        public IEncodedData EncodedData
        {
            // Null until assigned, so readers must handle an unencoded voice.
            get { return _encodedData; }
            set { _encodedData = value; }
        }
    }
}
