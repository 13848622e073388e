namespace Quaneno.Mp3Like.Core.Enums
{
    /// <summary>
    /// Which memory a download writes to. All means both OTP and SPI flash.
    /// </summary>
    public enum DownloadActionType
    {
        /// <summary>
        /// Unknown
        /// </summary>
        UnKnow,
        /// <summary>
        /// OTP
        /// </summary>
        Otp,
        /// <summary>
        /// Spi Flash
        /// </summary>
        SpiFlash,
        /// <summary>
        /// Otp and Spi Flash
        /// </summary>
        All,
        /// <summary>
        /// Download without asking for confirmation
        /// </summary>
        DownloadForce,
    }
}
