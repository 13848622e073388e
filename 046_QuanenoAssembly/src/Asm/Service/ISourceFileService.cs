/*
 * Source file bookkeeping per assembler pass, with include-file start, file count, filename list
 * and lookup of prescan filenames by index.
 */
namespace Quaneno.Assembly.Asm.Service
{
    using System.Collections.Generic;

    internal interface ISourceFileService
    {
        void BeginPass(AsmPass pass);

        string StartIncludeFile(ISrcLoc srcLoc, string filename);

        int GetFileCount();

        List<string> GetFilenameList();

        string GetPrescanFilenameByIndex(int index);
    }
}
