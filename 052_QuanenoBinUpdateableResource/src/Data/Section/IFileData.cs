/*
 * Describes a file placed in a section by its path, alignment, padding and reserve flag; the path
 * is read-only here and is set through SetFilePath.
 */
namespace Quaneno.Bin.UpdateableResource.Data.Section
{
    public interface IFileData
    {
        #region Property

        string FilePath { get; }

        int Alignment { get; }

        int Padding { get; }

        bool IsReserve { get; }

        #endregion Property

        #region Function

        void SetFilePath(string path);

        #endregion Function
    }
}
