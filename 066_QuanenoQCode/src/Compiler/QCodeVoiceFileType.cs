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
        V6A,
        V6D,
        /// <summary>
        /// The compilers name a natural speech file by its own name; it is the Telrevan file.
        /// </summary>
        NaturalSpeech = TELREVAN,
        Nexw = NYW,
        NY = NYW,
        Ny4 = NYW,
        Nyw = NYW,
        /// <summary>
        /// The compilers name the encoded voice file by the extension of their chip; each is the
        /// VnX file.
        /// </summary>
        V4X = VnX,
        V5x = VnX,
        V6X = VnX,
        RIFF = WAV,
        Telrevan = TELREVAN,
        VNX = VnX,
        Vnx = VnX,
        Wav = WAV,
    }
}
