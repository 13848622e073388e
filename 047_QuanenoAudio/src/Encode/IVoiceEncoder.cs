/*
 * Encoder contract: encode normally or for SPI, get target ROM size from a file or a sample count,
 * and check file support as a bool or a full result.
 */
namespace Quaneno.Audio.Encode
{
    interface IVoiceEncoder
    {
        IEncodingResult Encode(IEncodingConfigure configure);
        IEncodingResult SPI_Encode(IEncodingConfigure configure);

        int GetTargetROMSize(IFileRomSizeConfig configure);
        int GetTargetROMSize(ISampleCountRomSizeConfig configure);
        bool VerifyFileSupport(IFileConfig configure);
        IEncodingResult VerifyFileSupportResult(IFileConfig configure);
    }
}
