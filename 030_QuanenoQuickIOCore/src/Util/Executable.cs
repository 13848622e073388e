/*
 * Builds the sound decoder executable's full path from its file name and the directory that holds
 * this assembly.
 */
using System.IO;
using System.Reflection;

namespace Quaneno.Quick_IO.Core.Util
{
    static class Executable
    {
        const string SOUND_DECODER_EXECUTABLE_FILE_NAME = "Quick-IO.SoundDecoder.exe";

        static System.Uri ASSEMBLY_LOCATION => new System.Uri(System.Reflection.Assembly.GetAssembly(typeof(Executable)).CodeBase);
        /// <summary>
        /// Static fields initialise in textual order, so this must stay above the path that
        /// combines it; otherwise it is still null there.
        /// </summary>
        static readonly string ASSEMBLY_PATH = Path.GetDirectoryName(ASSEMBLY_LOCATION.LocalPath);
        internal static readonly string SOUND_DECODER_EXECUTABLE_FILE_PATH = Path.Combine(ASSEMBLY_PATH, SOUND_DECODER_EXECUTABLE_FILE_NAME);
    }
}
