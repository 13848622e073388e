namespace Quaneno.QSpeech.Core.BinFiles
{
    /// <summary>
    /// Unlike the EV builder, the size methods here take sizeAlignment, which defaults to true so
    /// callers get aligned sizes unless they opt out.
    /// </summary>
    internal interface IOTPBuilder
    {
        byte[] Build(QSpeechProject project);

        /// <summary>
        /// 오디오 용량을 계산한다.
        /// </summary>
        /// <param name="body">대상</param>
        /// <returns>Size</returns>
        int CaculateVoiceSize(ICBody body, NY3Section section, bool sizeAlignment = true);

        /// <summary>
        /// 전체 롬 사용량을 계산한다.
        /// </summary>
        /// <param name="project">대상</param>
        /// <returns>Size</returns>
        int CaculateTotalROMSize(QSpeechProject project, bool sizeAlignment = true);
    }
}
