/*
 * Voice file used by the program. Its encoding settings are held as models: algorithm, factor,
 * frame size, bandwidth and noise filter. It has flags for split, loop, marks and interpolation,
 * and build facts such as sample rate, ROM size and register play index. It is reference counted
 * through IReferenceable and walked by the model visitor like other nodes.
 */
using Quaneno.Core;

namespace Quaneno.QCode.Compiler
{
    internal interface IQCodeVoiceFile : IReferenceable
    {
        VoiceAlgorithmModel Algorithm { get; set; }
        bool EnableSplit { get; }
        VoiceFactorModel Factor { get; set; }
        VoiceEncodingFactor FactorValue { get; }
        NameModel FileName { get; }
        QCodeVoiceFileType FileType { get; }
        VoiceFrameSizeModel FrameSize { get; set; }
        NY4VoiceFrameSize FrameSizeValue { get; }
        bool HasMutePlayV { get; set; }
        bool HasVoicePlayV { get; set; }
        string InternalFileName { get; set; }
        BooleanModel Interpolation { get; set; }
        string Label { get; }
        ITextLocation Location { get; set; }
        NumberModel NoiseFilterEq { get; set; }
        int RegisterPlayIndex { get; set; }
        int RomSizeInByte { get; set; }
        int SampleRate { get; set; }
        BooleanModel Split { get; set; }
        bool SupportQIO { get; }
        BooleanModel EnableMarks { get; set; }
        bool SupportWavemark { get; }
        VoiceBandwidthModel Bandwidth { get; set; }
        BooleanModel EnableLoop { get; set; }
        bool Loop { get; }
        void Accept(IQCodeModelVisitor visitor);
    }
}
