namespace Quaneno.Bin.UpdateableResource.Download.Config
{
    /// <summary>
    /// Marker for the settings of one way of downloading; the download picks its path from the
    /// concrete type.
    /// </summary>
    public interface IDownloadConfig
    {
    }
}
