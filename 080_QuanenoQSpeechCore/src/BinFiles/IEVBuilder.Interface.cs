using Quaneno.Bin.Core;

namespace Quaneno.QSpeech.Core.BinFiles
{
    internal interface IEVBuilder
    {
        /// <summary>
        /// Returns the built image bytes for the project.
        /// </summary>
        byte[] Build(QSpeechProject project);
        /// <summary>
        /// Takes the bytes from Build and the OTP image and wraps them into one bin file.
        /// </summary>
        NY3BinFile GenerateBinFile(QSpeechProject project, byte[] ev, byte[] otp);
        /// <summary>
        /// 오디오 용량을 계산한다.
        /// </summary>
        /// <param name="body">대상</param>
        /// <returns>Size</returns>
        int CaculateVoiceSize(ICBody body, NY3Section section);

        /// <summary>
        /// 전체 롬 사용량을 계산한다.
        /// </summary>
        /// <param name="project">대상</param>
        /// <returns>Size</returns>
        int CaculateTotalROMSize(QSpeechProject project);
    }
}
