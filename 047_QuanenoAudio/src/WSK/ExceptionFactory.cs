/*
 * Maps a file-error kind to a FaultException<string> whose message is fixed English text, and
 * returns it without throwing it. RiffFile.FileExceptions calls this after closing the MMIO handle
 * and then throws the result, so the exception leaves no file open. Each case builds a new
 * exception, so no instance is shared between calls.
 */
using System;
using Quaneno.Util;

namespace Quaneno.Audio.WSK
{
    /// <summary>
    /// 异常工厂
    /// </summary>
    internal class ExceptionFactory
    {
        /// <summary>
        /// 文件异常
        /// </summary>
        /// <param name="Type">异常类型</param>
        /// <returns>异常类</returns>
        internal static FaultException<string> FileExceptions(FileExceptionType Type)
        {
            // Every case returns at once, so no case falls through and none needs a break.
            // string.Format is given no arguments, and none of these texts contain braces, so each
            // message comes back unchanged.
            switch (Type)
            {
                case FileExceptionType.CannotReadData:
                    return new FaultException<string>(string.Format("Unable to read the wave data chunk from file"));
                case FileExceptionType.CannotReadFormat:
                    return new FaultException<string>(string.Format("Unable to read the wave format chunk from file"));
                case FileExceptionType.CannotReadCueChunk:
                    return new FaultException<string>(string.Format("Unable to read the wave cue chunk from file"));
                case FileExceptionType.CannotReadCuePoint:
                    return new FaultException<string>(string.Format("Unable to read the wave cue point from file"));
                case FileExceptionType.CannotReadListChunk:
                    return new FaultException<string>(string.Format("Unable to read the wave list chunk from file"));
                case FileExceptionType.CannotReadLabel:
                    return new FaultException<string>(string.Format("Unable to read the wave label chunk from file"));
                case FileExceptionType.CannotReadNote:
                    return new FaultException<string>(string.Format("Unable to read the note chunk from file"));
                case FileExceptionType.CannotReadText:
                    return new FaultException<string>(string.Format("Unable to read the label text chunk from file"));
                case FileExceptionType.CannotReadMarkChunk:
                    return new FaultException<string>(string.Format("Unable to read the mark chunk from file"));
                case FileExceptionType.CannotReadMuteChunk:
                    return new FaultException<string>(string.Format("Unable to read the mute chunk from file"));
                case FileExceptionType.CannotReadSectionData:
                    return new FaultException<string>(string.Format("Unable to read the section chunk from file"));
                // This kind gives only the generic text "File error", with no detail about which
                // part of the file failed.
                case FileExceptionType.FileFormateError:
                    return new FaultException<string>(string.Format("File error"));
                case FileExceptionType.NotWaveFile:
                    return new FaultException<string>(string.Format("The file is not a wav format file"));
                case FileExceptionType.NotWSKFile:
                    return new FaultException<string>(string.Format("The file is not a WSK format file"));
                // These three messages state the sample layout the format expects: one channel, 16
                // bits per sample and a 44.1 kHz sample rate.
                case FileExceptionType.FileChannelError:
                    return new FaultException<string>(string.Format("Must be single channel"));
                case FileExceptionType.FileBitPerSampleError:
                    return new FaultException<string>(string.Format("Must be 16-Bit wav"));
                case FileExceptionType.FileSampleRateError:
                    return new FaultException<string>(string.Format("Sample must be 44.1 KHz wav"));
            }

            // Reached only for a FileExceptionType value that has no case above, and then null is
            // returned in place of an exception.
            return null;
        }
    }
}
