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
        NONE,
        // Names the chip compilers (068-072) and the editor (076) use.
        NaturalSpeech,
        Nexw,
        NY,
        Ny4,
        V4X,
        V5x,
        V6A,
        V6D,
        V6X,
        Nyw = NYW,
        RIFF = WAV,
        Telrevan = TELREVAN,
        VNX = VnX,
        Vnx = VnX,
        Wav = WAV,
    }
}
