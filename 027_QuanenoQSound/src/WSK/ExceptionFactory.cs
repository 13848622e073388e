/*
 * Builds the exception reported when reading a wave or WSK file fails. One static method turns a
 * FileExceptionType into a FaultException<string> carrying a fixed English message. The messages
 * cover unreadable chunks, files of the wrong type and audio in an unsupported format.
 */
using System;
using Quaneno.Util;

namespace Quaneno.QSound.WSK
{
    class ExceptionFactory
    {
        /// <summary>
        /// The exception is built but not thrown, so the caller decides where to throw it.
        /// </summary>
        internal static FaultException<string> FileExceptions(FileExceptionType Type)
        {
            switch (Type)
            {
                // Each read-failure case names the part that could not be read: data, format, cue,
                // cue point, list, label, note, label text, mark, mute or section.
                case FileExceptionType.CannotReadData:
                    return new FaultException<string>($"Unable to read the wave data chunk from file");
                case FileExceptionType.CannotReadFormat:
                    return new FaultException<string>($"Unable to read the wave format chunk from file");
                case FileExceptionType.CannotReadCueChunk:
                    return new FaultException<string>($"Unable to read the wave cue chunk from file");
                case FileExceptionType.CannotReadCuePoint:
                    return new FaultException<string>($"Unable to read the wave cue point from file");
                case FileExceptionType.CannotReadListChunk:
                    return new FaultException<string>($"Unable to read the wave list chunk from file");
                case FileExceptionType.CannotReadLabel:
                    return new FaultException<string>($"Unable to read the wave label chunk from file");
                case FileExceptionType.CannotReadNote:
                    return new FaultException<string>($"Unable to read the note chunk from file");
                case FileExceptionType.CannotReadText:
                    return new FaultException<string>($"Unable to read the label text chunk from file");
                case FileExceptionType.CannotReadMarkChunk:
                    return new FaultException<string>($"Unable to read the mark chunk from file");
                case FileExceptionType.CannotReadMuteChunk:
                    return new FaultException<string>($"Unable to read the mute chunk from file");
                case FileExceptionType.CannotReadSectionData:
                    return new FaultException<string>($"Unable to read the section chunk from file");
                // A general message that gives no detail about what failed.
                case FileExceptionType.FileFormateError:
                    return new FaultException<string>($"File error");
                case FileExceptionType.NotWaveFile:
                    return new FaultException<string>($"The file is not a wav format file");
                case FileExceptionType.NotWSKFile:
                    return new FaultException<string>($"The file is not a WSK format file");
                // The last three cases state the accepted audio format: one channel, 16 bits per
                // sample and a 44.1 kHz sample rate.
                case FileExceptionType.FileChannelError:
                    return new FaultException<string>($"Must be single channel");
                case FileExceptionType.FileBitPerSampleError:
                    return new FaultException<string>($"Must be 16-Bit wav");
                case FileExceptionType.FileSampleRateError:
                    return new FaultException<string>($"Sample must be 44.1 KHz wav");
            }
            // A type with no matching case returns null instead of an exception, so callers must
            // check the result.
            return null;
        }
    }
}
