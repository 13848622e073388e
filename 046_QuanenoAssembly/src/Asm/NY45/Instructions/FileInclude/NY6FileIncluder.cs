/*
 * Loads included file bytes through the file factory's voice file loader. It keeps no state, so
 * Reset has nothing to clear.
 */
using Quaneno.Assembly.ResourceConverter.Files;

namespace Quaneno.Assembly.Asm.NY45.Instructions.FileInclude
{
    internal class NY6FileIncluder : IFileIncluder
    {
        private readonly IFileFactory _fileFactory;

        public NY6FileIncluder(IFileFactory fileFactory)
        {
            _fileFactory = fileFactory;
        }

        public byte[] LoadFile(string filename)
        {
            return _fileFactory.LoadVoiceFile(filename).Data;
        }

        public void Reset()
        {
            //nothing to do
        }
    }
}
