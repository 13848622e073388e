/*
 * Pairs a read's result type and message with the file info it produced, all read-only.
 */
namespace Quaneno.Bin.UpdateableResource.File
{
    using Quaneno.Bin.UpdateableResource.Enum;

    public interface IFileResult
    {
        #region Property

        ResultType ResultType { get; }

        string Message { get; }

        IFileInfo FileInfo { get; }

        #endregion Property
    }
}
