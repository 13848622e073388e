namespace Quaneno.Bin.UpdateableResource.Download.Result
{
    /// <summary>
    /// Outcome of a download: a result type and a message.
    /// </summary>
    public interface IDownloadResult : IResult
    {
    }
}
