/*
 * Returns each loaded voice file's data as is and keeps no state between includes, so Reset does
 * nothing.
 */
using System;
using Quaneno.Assembly.Asm.Exceptions;
using Quaneno.Assembly.ResourceConverter.Files;

namespace Quaneno.Assembly.Asm.NY45.Instructions.FileInclude
{
    class NY8FileIncluder: IFileIncluder
    {
        readonly IFileFactory _fileFactory;

        public NY8FileIncluder(IFileFactory fileFactory) 
            => _fileFactory = fileFactory;

        public byte[] LoadFile(String filename) => _fileFactory.LoadVoiceFile(filename).Data;

        public void Reset() {}
    }
}
