namespace Quaneno.QCode.Compiler
{
    /// <summary>
    /// Type of voice file
    /// </summary>
    internal enum QCodeVoiceFileType
    {
        /// <summary>
        /// Wav file
        /// </summary>
        WAV,
        /// <summary>
        /// TELREVAN file
        /// </summary>
        TELREVAN,
        /// <summary>
        /// VnX file
        /// </summary>
        VnX,
        /// <summary>
        /// WSK file
        /// </summary>
        WSK,
        /// <summary>
        /// NYW file
        /// </summary>
        NYW,
        /// <summary>
        /// Invalid or other type of voice file
        /// </summary>
        NONE
    }
}
