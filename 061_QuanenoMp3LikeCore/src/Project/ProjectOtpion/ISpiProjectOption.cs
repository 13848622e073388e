namespace Quaneno.Mp3Like.Core.Project.ProjectOtpion
{
    /// <summary>
    /// project spi flash option
    /// </summary>
    public interface ISpiProjectOption
    {
        /// <summary>
        /// Flash size of the target chip, read-only here.
        /// </summary>
        int SpiFlashSize { get; }

        bool IsSpiBuildBin { get; }

        string SpiProjectPath { get; }
    }
}
