/*
 * Describes one instrument file. Its name, type and label are read-only, while its encoding
 * factor, internal name, location, ROM size and sample rate are settable.
 */
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Model
{
    /// <summary>
    /// 乐器文件信息
    /// </summary>
    interface IQCodeInstrumentFile
    {
        VoiceEncodingFactor Factor { get; set; }

        string FileName { get; }

        QCodeVoiceFileType FileType { get; }

        string InternalFileName { get; set; }

        string Label { get; }

        ITextLocation Location { get; set; }

        int RomSizeInByte { get; set; }

        int SampleRate { get; set; }
    }
}
