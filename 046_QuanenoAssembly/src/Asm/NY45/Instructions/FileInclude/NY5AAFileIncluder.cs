/*
 * Reuses the NY5 scale handling but wraps the file factory, so 16-bit voice files are rejected
 * before their data or scale tables reach the NY5 logic.
 */
using System;
using Quaneno.Assembly.Asm.Exceptions;
using Quaneno.Assembly.Asm.Service;
using Quaneno.Assembly.ResourceConverter.Files;
using Quaneno.Core;

namespace Quaneno.Assembly.Asm.NY45.Instructions.FileInclude
{
    class NY5AAFileIncluder: NY5FileIncluder
    {
        public NY5AAFileIncluder(IAssemblingContext context, IFileFactory fileFactory)
            : base(context, new NY5AAFileFactory(fileFactory))
        {
        }

        /// <summary>
        /// Wraps the supplied factory: it loads through the inner factory and returns the file
        /// unchanged unless its type is File16Bit, in which case it throws.
        /// </summary>
        class NY5AAFileFactory: IFileFactory
        {
            readonly IFileFactory _fileFactory;

            public NY5AAFileFactory(IFileFactory fileFactory)
            {
                _fileFactory = fileFactory;
            }

            public IVoiceFile LoadVoiceFile(String filename)
            {
                IVoiceFile iVoiceFile = _fileFactory.LoadVoiceFile(filename);
                if (iVoiceFile.GetFileType() == FileType.File16Bit)
                {
                    throw new AssemblingException(MessageCode.E00189);
                }

                return iVoiceFile;
            }
        }
    }
}
