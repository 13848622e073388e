/*
 * Returns the loaded voice file's data with no scale handling. Reset has nothing to clear, so
 * includes do not depend on each other.
 */
using System;
using Quaneno.Assembly.ResourceConverter.Files;

namespace Quaneno.Assembly.Asm.NY45.Instructions.FileInclude
{
    class DataOnlyFileIncluder : IFileIncluder
    {
        readonly IFileFactory _fileFactory;

        public DataOnlyFileIncluder(IFileFactory fileFactory) 
            => _fileFactory = fileFactory;

        public byte[] LoadFile(String filename) => _fileFactory.LoadVoiceFile(filename).Data;

        public void Reset() {}
    }
}
