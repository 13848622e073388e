/*
 * Kinds of read and format failure in sound files; each names the part that failed or the check
 * that rejected the file.
 */
namespace Quaneno.QSound.WSK
{
    public enum FileExceptionType
    {
        CannotReadData,

        CannotReadFormat, CannotReadCueChunk, CannotReadCuePoint,
        CannotReadListChunk, CannotReadLabel, CannotReadNote,
        CannotReadText, CannotReadMarkChunk, CannotReadMuteChunk,
        CannotReadSectionData, FileFormateError, FileChannelError,
        FileBitPerSampleError, FileSampleRateError, NotWaveFile, NotWSKFile
    }
}
