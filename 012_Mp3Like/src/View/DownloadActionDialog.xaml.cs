namespace Mp3Like.View
{
    /// <summary>
    /// Asks which memories a download writes: OTP, SPI flash or both (DownloadActionViewModel).
    /// </summary>
    public partial class DownloadActionDialog
    {
        public DownloadActionDialog()
        {
            InitializeComponent();
        }
    }
}
