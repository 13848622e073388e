namespace Quaneno.Bin.UpdateableResource.Download.Information
{
    /// <summary>
    /// Marker for the data handed to a download.
    /// </summary>
    public interface IDownloadInfo
    {
    }
}
