using Quaneno.Core;
using System.IO;

namespace Quaneno.QCode.Compiler.IxbeZo.Resources
{
    /// <summary>
    /// Sends every stream the encoder asks for to one fixed file.
    /// </summary>
    class VoiceEncodeFixOutputStreamProvider : Quaneno.Core.IOutputStreamProvider
    {
        string targetFile;

        public VoiceEncodeFixOutputStreamProvider(string targetFileName)
        {
            targetFile = targetFileName;
        }

        /// <summary>
        /// OpenOrCreate does not truncate, so an existing file keeps any bytes beyond what is
        /// written.
        /// </summary>
        public Stream Open(string fileName) //fileName param has no effect here
        {
            return new FileStream(targetFile, FileMode.OpenOrCreate, FileAccess.ReadWrite);
        }
    }
}
