using System.IO;

namespace Quaneno.Audio.Utils
{
    /// <summary>
    /// Paths of the external programs the audio library runs; they sit in the folder of this
    /// assembly.
    /// </summary>
    internal static class Executable
    {
        private static readonly string ASSEMBLY_PATH =
            Path.GetDirectoryName(new System.Uri(typeof(Executable).Assembly.CodeBase).LocalPath);

        internal static readonly string SOUND_DECODER_EXECUTABLE_FILE_PATH = Path.Combine(ASSEMBLY_PATH, "Quick-IO.SoundDecoder.exe");

        internal static readonly string MP3_DECODER_EXECUTABLE_FILE_PATH = Path.Combine(ASSEMBLY_PATH, "Mp3Decoder.exe");

        internal static readonly string IXBEZO_ENCODE_EXECUTABLE_FILE_PATH = Path.Combine(ASSEMBLY_PATH, "IxbeZoEncoder.exe");

        internal static readonly string AUDIO_LIBRARY_X_EXECUTABLE_FILE_PATH = Path.Combine(ASSEMBLY_PATH, "AudioLibraryX.exe");
    }
}
