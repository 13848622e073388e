/*
 * Only getters are exposed: a library file's raw bytes, size, path, parsed library information and
 * license details.
 */
namespace Quaneno.Library.Core
{
    public interface ILibraryFile
    {
        byte[] Data
        {
            get;
        }

        long FileSize
        {
            get;
        }

        string FilePath
        {
            get;
        }

        QuanenoRiffLibraryInfo LibraryInfo
        {
            get;
        }

        Bin.Core.LicenseInformation Licenses
        {
            get;
        }
    }
}
