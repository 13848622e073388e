using Quaneno.Core;
using System;
using System.IO;

namespace Quaneno.QCode.Compiler.IxbeZo.Resources
{
    /// <summary>
    /// Opens encoder output streams under TargetPath, keeping the relative folder part of each
    /// requested name.
    /// </summary>
    class VoiceEncodeFolderOutputStreamProvider : Quaneno.Core.IOutputStreamProvider
    {
        public string TargetPath { get; private set; }

        public VoiceEncodeFolderOutputStreamProvider(string path)
        {
            this.TargetPath = path;
        }

        public Stream Open(string fileName)
        {
            // FileStream does not create folders, so any subfolder is created first. For example,
            // "a/b.bin" creates TargetPath/a.
            String dir = Path.GetDirectoryName(fileName);
            if (!String.IsNullOrEmpty(dir))
            {
                Directory.CreateDirectory(Path.Combine(TargetPath, dir));
            }
            return new FileStream(Path.Combine(TargetPath, fileName), FileMode.OpenOrCreate, FileAccess.ReadWrite);
        }
    }
}
