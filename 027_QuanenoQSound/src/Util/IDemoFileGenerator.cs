/*
 * Generates files to a path, exposes the resulting paths and file config, clears its output and
 * reports progress.
 */
using System; 
using Quaneno.Audio.Encode;

namespace Quaneno.QSound.Util
{
    internal interface IDemoFileGenerator
    {
        event Action<int> ProgressChange;

        string FilePath { get; }
        string BIN { get; }

        void Generate(string path);
        void ClearFiles();

        IFileConfig GenerateFileConfig { get; }
    }
}
