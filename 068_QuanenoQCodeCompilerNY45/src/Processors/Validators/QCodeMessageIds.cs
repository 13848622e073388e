/*
 * Gives the NY4/NY5 validators their own names for error and warning ids, while the value reported
 * is always a core QCodeErrorId or QCodeWarningId. Each member is a const enum value, so it can be
 * used in switch labels and attribute arguments. Changing a mapping changes which core message is
 * shown for that fault.
 */
namespace Quaneno.QCode.Compiler.NY45.Processors.Validators
{
    /// <summary>
    /// Error ids of the NY4/NY5 validators under the names the validators use; each stands for the
    /// core id whose message tells the same fault.
    /// </summary>
    static class QCodeError
    {
        /// <summary>
        /// Every error name maps to a different core id, so an id in the output leads back to
        /// exactly one name here.
        /// </summary>
        public const QCodeErrorId InvalidFactor = QCodeErrorId.INVALID_FACTOR;
        public const QCodeErrorId InvalidFrequency = QCodeErrorId.SAMPLE_COUNT_EXCEEDED_MAX_SAMPLE_COUNT_OF_ENCOENGINE;
        public const QCodeErrorId InvalidTelrevanOperation = QCodeErrorId.RCC_VOICE_PARAM_NOT_SUPPORTS;
        public const QCodeErrorId InvalidVnxFile = QCodeErrorId.INVALID_VOICE_FILENAME;
        public const QCodeErrorId LiteralAsPathNameAvoidance = QCodeErrorId.INVALID_KEYWORD_RESERVED;
        public const QCodeErrorId MuteTimeOver15s = QCodeErrorId.VOICE_SPLIT_EXCEEDED_MAX_MUTE_TIME;
        public const QCodeErrorId Not8BitCoding = QCodeErrorId.E_VioInvaludSampleBits;
        public const QCodeErrorId NotSupport96kCoding = QCodeErrorId.INVALID_SAMPLE_RATE_RANGE;
        public const QCodeErrorId NyCodingAgainst = QCodeErrorId.INVALID_VOICE_FILE;
        public const QCodeErrorId OptionMustBeSpecifiedToBeOnBeforeUsing = QCodeErrorId.INVALID_OPTION_NOT_ENABLED;
        public const QCodeErrorId QioCanNotBeUsed = QCodeErrorId.CONFIG_QIO_USED;
        public const QCodeErrorId SpecialPathBreakInterrupt = QCodeErrorId.INVALID_SPECIAL_PATH_USAGE;
        public const QCodeErrorId SplitInfoIsNotAvailable = QCodeErrorId.SPLIT_VOICE_NOT_SUPPORTED;
        public const QCodeErrorId TargetPathIRIsInvalid = QCodeErrorId.INVALID_IRRX_PATH;
        public const QCodeErrorId UnknownVoiceFileType = QCodeErrorId.INVALID_VOICE_UNKNOWN;
        public const QCodeErrorId VdxAssignedToDifferSignals = QCodeErrorId.INVALID_ACTION_VDX_LABEL_CONFLICT;
        public const QCodeErrorId VoiceEncodeDisabled = QCodeErrorId.ENCODING_VOICE_ERROR;
    }

    /// <summary>
    /// Warning ids of the NY4/NY5 validators under the names the validators use.
    /// </summary>
    static class QCodeWarning
    {
        /// <summary>
        /// Warnings are a separate enum type, so a warning id cannot be passed where an error id is
        /// expected without an explicit cast.
        /// </summary>
        public const QCodeWarningId IrrxWithQioHandling = QCodeWarningId.INVALID_IRRX_WITH_QIO;
        public const QCodeWarningId NY5PJPAPowerDelay = QCodeWarningId.WRN_NY5PJ_PA01_OUTPUT;
    }
}
