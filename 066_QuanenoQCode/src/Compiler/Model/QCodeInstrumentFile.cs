using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Model
{
    /// <summary>
    /// A file of the instrument section: "label = file [factor]". The kind of file, known from its
    /// extension, is the subclass. The factor stays NotSet until the script gives one.
    /// </summary>
    internal abstract class QCodeInstrumentFileBase : IQCodeInstrumentFile
    {
        protected QCodeInstrumentFileBase(string label, string fileName)
        {
            this.Label = label;
            this.FileName = fileName;
            this.Factor = VoiceEncodingFactor.NotSet;
        }

        public VoiceEncodingFactor Factor { get; set; }

        public string FileName { get; private set; }

        public abstract QCodeVoiceFileType FileType { get; }

        public string InternalFileName { get; set; }

        public string Label { get; private set; }

        public ITextLocation Location { get; set; }

        public int RomSizeInByte { get; set; }

        public int SampleRate { get; set; }
    }

    /// <summary>
    /// A wave instrument, encoded by the compiler.
    /// </summary>
    internal class QCodeInstrumentWavFile : QCodeInstrumentFileBase
    {
        public QCodeInstrumentWavFile(string label, string fileName) : base(label, fileName) { }

        public override QCodeVoiceFileType FileType { get { return QCodeVoiceFileType.WAV; } }
    }

    /// <summary>
    /// An already encoded instrument (.v5x); it takes no factor.
    /// </summary>
    internal class QCodeInstrumentVnxFile : QCodeInstrumentFileBase
    {
        public QCodeInstrumentVnxFile(string label, string fileName) : base(label, fileName) { }

        public override QCodeVoiceFileType FileType { get { return QCodeVoiceFileType.VnX; } }
    }
}
