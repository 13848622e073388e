/*
 * Gives the minimal read-only shape of file info: only the path it refers to.
 */
namespace Quaneno.Bin.UpdateableResource.File
{
    public interface IFileInfo
    {
        #region Property

        string FilePath { get; }

        #endregion Property
    }
}
