namespace Quaneno.QCode.Compiler
{
    using Quaneno.QCode.Compiler.Util;

    /// <summary>
    /// Information item ID
    /// </summary>
    internal enum QCodeInfoId
    {
        /// <summary>
        /// No information item (0 denotes null)
        /// </summary>
        NO_INFO = 0,
        /// <summary>
        /// The enum values below 0 are ordered; inserting a member in the middle shifts the numeric
        /// value of every later member.
        /// </summary>
        INVALID_NX1_RECORD_TIME_OUT_OF_RANGE_MAX_REF,
        INVALID_NX1_RECORD_TIME_OUT_OF_RANGE_MIN_REF,
        INVALID_SYNTAX_STEP_EXAMPLE,
        /// <summary>
        /// Mixed naming style; the name is used as it stands, so renaming it changes any text keyed
        /// by this name.
        /// </summary>
        NX1_VR_TriggerPathDefinedHere,
        /// <summary>
        /// SPI encoder message
        /// </summary>
        TOOLCHAIN_SPI_ENCODER_MSG,
        /// <summary>
        /// Message output from tool chain
        /// </summary>
        ToolChainMsg,
        // Names the chip compilers (068-072) and the editor (076) use.
        AntlrExpress,
        ArrangeParameter,
        INFO_001,
        INFO_WAS_EXPECTING,
        POSSIBLE,
        Quote,
        SyntaxErrorAccept,
        USAGE,
    }
}
