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
        [ErrorMessage("No info.")]
        NO_INFO = 0,
        /// <summary>
        /// The enum values below 0 are ordered; inserting a member in the middle shifts the numeric
        /// value of every later member.
        /// </summary>
        [ErrorMessage("Invalid NX1 record time out of range max ref.")]
        INVALID_NX1_RECORD_TIME_OUT_OF_RANGE_MAX_REF,
        [ErrorMessage("Invalid NX1 record time out of range min ref.")]
        INVALID_NX1_RECORD_TIME_OUT_OF_RANGE_MIN_REF,
        [ErrorMessage("Invalid syntax step example.")]
        INVALID_SYNTAX_STEP_EXAMPLE,
        /// <summary>
        /// Mixed naming style; the name is used as it stands, so renaming it changes any text keyed
        /// by this name.
        /// </summary>
        [ErrorMessage("NX1 VR trigger path defined here.")]
        NX1_VR_TriggerPathDefinedHere,
        /// <summary>
        /// SPI encoder message
        /// </summary>
        [ErrorMessage("Toolchain SPI encoder msg.")]
        TOOLCHAIN_SPI_ENCODER_MSG,
        /// <summary>
        /// Message output from tool chain
        /// </summary>
        [ErrorMessage("Tool chain msg.")]
        ToolChainMsg,
        // Names the chip compilers (068-072) and the editor (076) use.
        [ErrorMessage("Antlr express: {0}.")]
        AntlrExpress,
        [ErrorMessage("Arrange parameter: {0}.")]
        ArrangeParameter,
        [ErrorMessage("Information INFO_001: {0}.")]
        INFO_001,
        [ErrorMessage("Info was expecting: {0}.")]
        INFO_WAS_EXPECTING,
        [ErrorMessage("Possible: {0}.")]
        POSSIBLE,
        [ErrorMessage("Quote: {0}.")]
        Quote,
        [ErrorMessage("Syntax error accept: {0}.")]
        SyntaxErrorAccept,
        [ErrorMessage("Usage: {0}.")]
        USAGE,
    }
}
