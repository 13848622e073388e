using System;
using System.Collections.Generic;
using System.IO;
using Quaneno.Audio.Core;
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Idb3;
using Quaneno.Audio.Telrevan;
using NAudio.Midi;

namespace Quaneno.Audio
{
    /// <summary>
    /// Entry point for reading and writing the audio files: wave, mp3, the Quaneno raw files (nyw,
    /// telrevan) and the encoded chip files.
    /// </summary>
    public static class AudioManager
    {
        /// <summary>
        /// Reads an audio file. A null configure reads every known type. The file is opened for
        /// reading only and closed again.
        /// </summary>
        public static AudioSourceResult Read(string filePath, AudioReadConfigure configure = null)
        {
            FileStream stream;
            try
            {
                stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
            }
            catch
            {
                return new AudioSourceResult(Encode.EncodingResultCode.UNKNOWN_FILE_TYPE, filePath);
            }

            using (stream)
            {
                return Read(stream, configure);
            }
        }

        /// <summary>
        /// Reads an audio file, all of it or only its format.
        /// </summary>
        public static AudioSourceResult Read(string filePath, bool isReadFormat)
        {
            return Read(filePath, new AudioReadConfigure { IsReadFormat = isReadFormat });
        }

        /// <summary>
        /// Reads an audio source from a stream; the stream is closed afterwards unless the
        /// configure's ReleaseStream is false.
        /// </summary>
        public static AudioSourceResult Read(Stream stream, AudioReadConfigure configure = null)
        {
            return new ReadAudioFileAction(stream, configure).Execute();
        }

        /// <summary>
        /// Writes the audio source to the file, replacing it. False when it could not be written.
        /// </summary>
        public static bool Write(IAudioSource audioSource, string filePath)
        {
            try
            {
                return Write(audioSource, new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite));
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the audio source to the stream, which the writer closes. False when it could not
        /// be written.
        /// </summary>
        public static bool Write(IAudioSource audioSource, Stream stream)
        {
            return new WriteAudioFileAction(audioSource, stream).Execute();
        }

        /// <summary>
        /// Turns the cue points of the source into telrevan marks; the label of a cue point gives
        /// the mark number, and numbers above maxMarkNumber are skipped. Returns the marks and the
        /// number of the last mark added.
        /// </summary>
        public static Tuple<List<Mark>, ushort> ConvertCueToMark(IRawAudioSource audioSource, int maxMarkNumber)
        {
            return new ConvertCueToMarkAction(audioSource, maxMarkNumber).Execute();
        }

        /// <summary>
        /// Converts a legacy bank into an idb3 package in the settings' output directory.
        /// </summary>
        public static bool ConvertToIdb3File(IdbFileV2Format idbFile, ConvertIdbSettings settings)
        {
            return new IDB3FileConverter(idbFile, settings).Execute();
        }

        /// <summary>
        /// Writes the MIDI file's events as a standard MIDI file.
        /// </summary>
        public static bool ConvertToNY5MIDIFile(MidiFile midiFile, string filePath)
        {
            try
            {
                midiFile.Events.PrepareForExport();
                MidiFile.Export(filePath, midiFile.Events);
                return File.Exists(filePath);
            }
            catch
            {
                return false;
            }
        }
    }
}
