#region


#endregion

namespace Quaneno.Audio.WSK
{
    /// <summary>
    /// The groups are: load failures, format checks, and wrong file kind.
    /// </summary>
    public enum FileExceptionType
    {
        // Load WSK exception.
        CannotReadData,
        CannotReadFormat,
        CannotReadCueChunk,
        CannotReadCuePoint,
        CannotReadListChunk,
        CannotReadLabel,
        CannotReadNote,
        CannotReadText,
        CannotReadMarkChunk,
        CannotReadMuteChunk,
        CannotReadSectionData,

        // Check wave format
        FileFormateError,
        FileChannelError,
        FileBitPerSampleError,
        FileSampleRateError,

        // Not a wave file
        NotWaveFile,

        // Not a WSK file
        NotWSKFile
    }
}
