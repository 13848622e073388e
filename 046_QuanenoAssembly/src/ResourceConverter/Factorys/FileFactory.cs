using System.IO;
using Quaneno.Assembly.Asm.Exceptions;
using Quaneno.Assembly.ResourceConverter.Files;

namespace Quaneno.Assembly.ResourceConverter.Factorys
{
    /// <summary>
    /// Plain loader: reads any file as a general voice file (a RIFF resource, an old or encrypted
    /// RIFF resource, or raw bytes). The family filters turn it into the family's own voice file.
    /// </summary>
    internal class FileFactory : IFileFactory
    {
        public IVoiceFile LoadVoiceFile(string filename)
        {
            if (!File.Exists(filename))
            {
                throw new AssemblingException(MessageCode.E11269);
            }

            try
            {
                return new GeneralFile(filename);
            }
            catch (IOException)
            {
                throw new AssemblingException(MessageCode.E11269);
            }
        }
    }
}
