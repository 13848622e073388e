/*
 * Registers intermediate file names for Clean. Each Add overload returns an
 * IIntermediateFileService, so calls can be chained.
 */
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo.Services
{
    internal interface IIntermediateFileService
    {
        IIntermediateFileService Add(params string[] files);
        IIntermediateFileService Add(IEnumerable<string> files);

        void Clean();
    }
}
