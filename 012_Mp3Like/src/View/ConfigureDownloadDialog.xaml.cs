namespace Mp3Like.View
{
    /// <summary>
    /// Picks the connection a try-me downloads through (ConfigureDownloadViewModel).
    /// </summary>
    public partial class ConfigureDownloadDialog
    {
        public ConfigureDownloadDialog()
        {
            InitializeComponent();
        }
    }
}
