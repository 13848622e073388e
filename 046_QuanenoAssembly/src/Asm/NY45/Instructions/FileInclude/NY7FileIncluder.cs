/*
 * Returns the loaded voice file's data unchanged. There are no scale tables to check, and Reset
 * has no state to clear.
 */
using System;
using Quaneno.Assembly.Asm.Exceptions;
using Quaneno.Assembly.ResourceConverter.Files;

namespace Quaneno.Assembly.Asm.NY45.Instructions.FileInclude
{
    class NY7FileIncluder : IFileIncluder
    {
        readonly IFileFactory _fileFactory;

        public NY7FileIncluder(IFileFactory fileFactory)
            => _fileFactory = fileFactory;

        public byte[] LoadFile(String filename) => _fileFactory.LoadVoiceFile(filename).Data;

        public void Reset() {}
    }
}
