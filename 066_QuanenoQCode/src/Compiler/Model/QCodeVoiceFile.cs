using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Model
{
    /// <summary>
    /// A file of the voice file section with the encoding settings written after it. The kind of
    /// file, known from its extension, is the subclass.
    /// </summary>
    internal abstract class QCodeVoiceFile : IQCodeVoiceFile
    {
        protected QCodeVoiceFile(string label, NameModel fileName)
        {
            this.Label = label;
            this.FileName = fileName;
        }

        public string Label { get; private set; }

        public NameModel FileName { get; private set; }

        public abstract QCodeVoiceFileType FileType { get; }

        /// <summary>
        /// True when QIO signals can be embedded in the file.
        /// </summary>
        public abstract bool SupportQIO { get; }

        /// <summary>
        /// True when the file can carry wave marks.
        /// </summary>
        public abstract bool SupportWavemark { get; }

        public ITextLocation Location { get; set; }

        public VoiceAlgorithmModel Algorithm { get; set; }

        public VoiceFactorModel Factor { get; set; }

        public VoiceEncodingFactor FactorValue
        {
            get { return this.Factor == null ? VoiceEncodingFactor.UNKNOWN : this.Factor.Value; }
        }

        public VoiceFrameSizeModel FrameSize { get; set; }

        public NY4VoiceFrameSize FrameSizeValue
        {
            get { return this.FrameSize == null ? default(NY4VoiceFrameSize) : this.FrameSize.Value; }
        }

        public VoiceBandwidthModel Bandwidth { get; set; }

        public BooleanModel Interpolation { get; set; }

        public NumberModel NoiseFilterEq { get; set; }

        public BooleanModel Split { get; set; }

        public bool EnableSplit
        {
            get { return this.Split != null && this.Split.Value; }
        }

        /// <summary>
        /// The parts of a split file, in order, once it is converted.
        /// </summary>
        public List<VoiceSplitPart> SplitList { get; } = new List<VoiceSplitPart>();

        public BooleanModel EnableMarks { get; set; }

        public BooleanModel EnableLoop { get; set; }

        public bool Loop
        {
            get { return this.EnableLoop != null && this.EnableLoop.Value; }
        }

        public bool HasMutePlayV { get; set; }

        public bool HasVoicePlayV { get; set; }

        public string InternalFileName { get; set; }

        public int RegisterPlayIndex { get; set; }

        public int RomSizeInByte { get; set; }

        public int SampleRate { get; set; }

        public int RefCount { get; private set; }

        public void AddRefCount()
        {
            this.RefCount += 1;
        }

        public void Accept(IQCodeModelVisitor visitor)
        {
            visitor.VisitVoiceFile(this);
        }
    }

    internal class QCodeWavFile : QCodeVoiceFile
    {
        public QCodeWavFile(string label, NameModel fileName) : base(label, fileName) { }

        public override QCodeVoiceFileType FileType { get { return QCodeVoiceFileType.WAV; } }

        public override bool SupportQIO { get { return true; } }

        public override bool SupportWavemark { get { return true; } }
    }

    internal class QCodeTelrevanFile : QCodeVoiceFile
    {
        public QCodeTelrevanFile(string label, NameModel fileName) : base(label, fileName) { }

        /// <summary>
        /// Number of QIO channels (sync tracks) the file carries.
        /// </summary>
        public int QioChannelCount { get; set; }

        /// <summary>
        /// The highest mark number in the file.
        /// </summary>
        public int MaxMarkNumber { get; set; }

        public override QCodeVoiceFileType FileType { get { return QCodeVoiceFileType.TELREVAN; } }

        public override bool SupportQIO { get { return false; } }

        public override bool SupportWavemark { get { return false; } }
    }

    internal class QCodeNywFile : QCodeVoiceFile
    {
        public QCodeNywFile(string label, NameModel fileName) : base(label, fileName) { }

        public override QCodeVoiceFileType FileType { get { return QCodeVoiceFileType.NYW; } }

        public override bool SupportQIO { get { return true; } }

        public override bool SupportWavemark { get { return true; } }
    }

    /// <summary>
    /// An already encoded voice file (.vnx, .v4x, .v5x, .v5px, .v6x, .v7x).
    /// </summary>
    internal class QCodeVnxFile : QCodeVoiceFile
    {
        public QCodeVnxFile(string label, NameModel fileName) : base(label, fileName) { }

        public override QCodeVoiceFileType FileType { get { return QCodeVoiceFileType.VnX; } }

        public override bool SupportQIO { get { return false; } }

        public override bool SupportWavemark { get { return false; } }
    }

    internal class QCodeWskFile : QCodeVoiceFile
    {
        public QCodeWskFile(string label, NameModel fileName) : base(label, fileName) { }

        public override QCodeVoiceFileType FileType { get { return QCodeVoiceFileType.WSK; } }

        public override bool SupportQIO { get { return false; } }

        public override bool SupportWavemark { get { return false; } }
    }
}
