namespace AutoUpdate.Model
{
    /// <summary>
    /// One folder on the update server (ftp://server/directory/) and its log-in.
    /// </summary>
    public class FtpConnectInfo
    {
        public string Address { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
    }

    /// <summary>
    /// What the download worker fetches: the installer file of AppInfo from FtpInfo to FilePath.
    /// </summary>
    public class DownloadFileInfo
    {
        public AppInfo AppInfo { get; set; }
        public FtpConnectInfo FtpInfo { get; set; }
        public string FilePath { get; set; }
    }
}
