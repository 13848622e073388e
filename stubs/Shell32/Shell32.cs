// Stand-in for the Windows shell's COM library (Shell32, "Shell.Application"): the types the
// updater's shell unzip names. Their objects come from the shell itself, which is not here.
using System.Collections;

namespace Shell32
{
    public interface Folder
    {
        FolderItems Items();

        void CopyHere(object vItem, object vOptions);
    }

    public interface FolderItems : IEnumerable
    {
    }
}
