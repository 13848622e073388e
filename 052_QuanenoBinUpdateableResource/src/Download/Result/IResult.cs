/*
 * Gives the minimal read-only shape of a download result: its result type and a message.
 */
namespace Quaneno.Bin.UpdateableResource.Download.Result
{
    using Quaneno.Bin.UpdateableResource.Enum;

    public interface IResult
    {
        #region Property

        ResultType ResultType { get; }

        string Message { get; }

        #endregion Property
    }
}
