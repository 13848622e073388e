using System;
using Quaneno.Assembly.Asm.Exceptions;
using Quaneno.Assembly.Asm.Internals;
using Quaneno.Assembly.ResourceConverter.Files;
using Quaneno.Core;

namespace Quaneno.Assembly.Asm.NY45.Instructions.FileInclude
{
    /// <summary>
    /// Returns the file data and, for Quaneno1T files, records the file name in the config.
    /// </summary>
    class NY9FileIncluder : IFileIncluder
    {
        private readonly IAssemblingContext _context;
        readonly IFileFactory _fileFactory;

        public NY9FileIncluder(IAssemblingContext context, IFileFactory fileFactory)
        {
            _context = context;
            _fileFactory = fileFactory;
        }

        public byte[] LoadFile(String filename)
        {
            var iVoiceFile = _fileFactory.LoadVoiceFile(filename);
            if (iVoiceFile.GetFileType() == FileType.Quaneno1T)
            {
                // A later Quaneno1T include replaces the name stored by an earlier one.
                _context.Config.T9xFile = filename;
            }
            return iVoiceFile.Data;
        }

        public void Reset() { }
    }
}
