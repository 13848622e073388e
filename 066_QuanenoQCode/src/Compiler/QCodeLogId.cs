namespace Quaneno.QCode.Compiler
{
    using Quaneno.QCode.Compiler.Util;

    /// <summary>
    /// Log ID
    /// </summary>
    internal enum QCodeLogId
    {
        /// <summary>
        /// No log item
        /// </summary>
        NO_LOG = 0,
        /// <summary>
        /// FLOW_ entries mark stages of a build and are logged as progress.
        /// </summary>
        FLOW_ALLOCATE_REGISTER,
        FLOW_ASSEMBLING_START,
        FLOW_ASSEMBLING_COMPLETE,
        FLOW_CALC_REFCOUNT,
        FLOW_CALC_USER_RAM,
        FLOW_CODEGEN_COMPLETED,
        FLOW_CODEGEN_START,
        FLOW_COMPILING_START,
        FLOW_COMPILING_COMPLETE,
        FLOW_RESOLVE_SYMBOL,
        FLOW_VALIDATE_COMPLETED,
        /// <summary>
        /// Outcome and failure codes for the whole build follow.
        /// </summary>
        BUILD_FAILED,
        BUILD_CANCELLED,
        ASM_FAIL,
        UNEXPECTED_ERROR,
        /// <summary>
        /// Separate codes exist for overrunning the ROM and for overrunning it in word units.
        /// </summary>
        BUILD_OVERRUN_ROM,
        BUILD_OVERRUN_ROM_WORD,
        ERROR_GENERATE_BIN,
        ERROR_INTERNAL,
        /// <summary>
        /// Each encoder has START, COMPLETED and FAIL codes; adding an encoder means adding all
        /// three.
        /// </summary>
        ENCODE_AIO_START,
        ENCODE_AIO_COMPLETED,
        ENCODE_AIO_FAIL,
        ENCODE_LEDSTR_START,
        ENCODE_LEDSTR_COMPLETED,
        ENCODE_LEDSTR_FAIL,
        ENCODE_MDB_START,
        ENCODE_MDB_COMPLETED,
        ENCODE_MDB_FAIL,
        ENCODE_PIO_START,
        ENCODE_PIO_COMPLETED,
        /// <summary>
        /// Implicit numbering: reordering these members changes their numeric values.
        /// </summary>
        ENCODE_PIO_FAIL,
        /// <summary>
        /// Voice encoding completed
        /// </summary>
        ENCODE_VOICE_COMPLETED,
        /// <summary>
        /// Voice encoding started
        /// </summary>
        ENCODE_VOICE_START,
        /// <summary>
        /// Voice encoding failed
        /// </summary>
        ENCODE_VOICE_FAIL,
        /// <summary>
        /// Musical instrument file encoding completed
        /// </summary>
        ENCODE_INSTRUMENT_COMPLETED,
        /// <summary>
        /// Musical instrument file encoding started
        /// </summary>
        ENCODE_INSTRUMENT_START,
        /// <summary>
        /// Instrument file encoding failed
        /// </summary>
        ENCODE_INSTRUMENT_FAIL,
        /// <summary>
        /// VDX file encoding completed
        /// </summary>
        ENCODE_VDX_COMPLETED,
        /// <summary>
        /// VDX file encoding failed
        /// </summary>
        ENCODE_VDX_FAILED,
        /// <summary>
        /// VDX file encoding started
        /// </summary>
        ENCODE_VDX_START,
        /// <summary>
        /// VIX file encoding completed
        /// </summary>
        ENCODE_VIX_COMPLETED,
        /// <summary>
        /// VIX file encoding failed
        /// </summary>
        ENCODE_VIX_FAILED,
        /// <summary>
        /// VIX file encoding started
        /// </summary>
        ENCODE_VIX_START,
        /// <summary>
        /// SPI flash file encoding completed
        /// </summary>
        ENCODE_SPI_COMPLETED,
        /// <summary>
        /// SPI flash file encoding failed
        /// </summary>
        ENCODE_SPI_FAIL,
        /// <summary>
        /// SPI flash file encoding started
        /// </summary>
        ENCODE_SPI_START,
        /// <summary>
        /// Touch key file encoding completed
        /// </summary>
        ENCODE_TOUCH_COMPLETED,
        /// <summary>
        /// Touch key file encoding failed
        /// </summary>
        ENCODE_TOUCH_FAIL,
        /// <summary>
        /// Touch key file encoding started
        /// </summary>
        ENCODE_TOUCH_START,
        /// <summary>
        /// PWM file encoding completed
        /// </summary>
        ENCODE_PWM_COMPLETED,
        /// <summary>
        /// PWM file encoding failed
        /// </summary>
        ENCODE_PWM_FAIL,
        /// <summary>
        /// PWM file encoding is starting
        /// </summary>
        ENCODE_PWM_START,
        // Names the chip compilers (068-072) and the editor (076) use.
        _02_COMPILING,
        _03_FINISHED,
        _12_COMPILE_FAILED,
        _13_COMPILE_CANCELLED,
        _14_COMPILE_FAILED,
        _16_PROGRAM_OVER,
        _17_ROM_OVER,
        _18_OUTPUT_FILE_IS_OPENED,
        _19_SYSTEM_ERROR,
        ALLOC_REGISTER_DONE,
        ALLOCATE_RESOURCE,
        BIN_FILE_CANNOT_ACCESS,
        BuildComplete,
        Building_ASM,
        BuildReferences,
        CalculateRefCountTask_Executed,
        CalculationOfReferenceCount,
        CANNOT_OPEN_AUDIO_BIN_FILE,
        CANNOT_READ_TPV,
        Compile_Fail,
        CreateOutputFile,
        CREATING_VDX_DONE,
        CREATING_VDX_FILE,
        EncodingData,
        END_GENERATE,
        EndEncodeVdxFileFixed,
        ERR_ANALYZE_ROM,
        ERR_ASM_INVOKE_ERROR,
        ERR_EXPECT_SMALLER_ROM,
        ERR_MEMORY_OVERLOAD,
        ERR_MSG_FOUND,
        ERR_UNKNOWN,
        ExecResolveReference,
        FAIL_AIO_CONVERT_N,
        InfoValidateed,
        INNER_EXCEPTION,
        LOG_INFORMATION_CALCULATING_STEPS_COUNTERS,
        LOG_INFORMATION_CONVERT_TO_TOUCH_FAILED,
        LOG_INFORMATION_CONVERTED_TOUCH_BAK,
        LOG_INFORMATION_CONVERTING_T9X,
        LogContextChecking,
        LP_MDB_CONVERT_BEG,
        LP_MDB_CONVERT_END,
        LP_MDB_CONVERT_FAL,
        Make_Audio_Data,
        Make_Audio_Data_Detail,
        NYASM_DATAROM_OVER,
        NYASM_ROMOVER,
        OVER_MAX_PROGRAM_ROM,
        OVER_MAX_ROM,
        RENDER_SUCCEEDED,
        RenderCompleted,
        RenderStart,
        ROM_CHECK_PROGRAM_SIZE_OVER,
        ROM_CHECK_ROM_SIZE_OVER,
        SC1000,
        SC1001,
        SC1002,
        SCRIPT_CHECK,
        STAGE5,
        START_GENERATE,
        STARTING_AIO_CONVERT_N,
        SUCCESS_AIO_CONVERT_N,
        VALIDATED,
        Validating,
        VDX_CONVERT_FAIL,
        BUILD_CANCEL = BUILD_CANCELLED,
        BUILD_FAIL = BUILD_FAILED,
        Build_Fail = BUILD_FAILED,
        Cancel = BUILD_CANCELLED,
        CANCELED = BUILD_CANCELLED,
        CodegenEnd = FLOW_CODEGEN_COMPLETED,
        CodegenStart = FLOW_CODEGEN_START,
        ENCODE_VIX_SUCCESS = ENCODE_VIX_COMPLETED,
        ENCODE_VOICE_FAILED = ENCODE_VOICE_FAIL,
        ENCODE_VOICE_SUCCESS = ENCODE_VOICE_COMPLETED,
        EncodeAio_Completed = ENCODE_AIO_COMPLETED,
        EncodeAio_Error = ENCODE_AIO_FAIL,
        EncodeAio_Start = ENCODE_AIO_START,
        EndEncodeAio = ENCODE_AIO_COMPLETED,
        EndEncodeAioFailed = ENCODE_AIO_FAIL,
        EndEncodeInstrument = ENCODE_INSTRUMENT_COMPLETED,
        EndEncodeInstrumentNG = ENCODE_INSTRUMENT_FAIL,
        EndEncodeMdb = ENCODE_MDB_COMPLETED,
        EndEncodeMdbFailed = ENCODE_MDB_FAIL,
        EndEncodeVdxFile = ENCODE_VDX_COMPLETED,
        EndEncodeVixFile = ENCODE_VIX_COMPLETED,
        EndEncodeVoice = ENCODE_VOICE_COMPLETED,
        EndEncodeVoiceNG = ENCODE_VOICE_FAIL,
        Mdb_Complete = ENCODE_MDB_COMPLETED,
        Mdb_Error = ENCODE_MDB_FAIL,
        Mdb_Start = ENCODE_MDB_START,
        NYASM_COMPLETED = FLOW_ASSEMBLING_COMPLETE,
        NYASM_FAILED = ASM_FAIL,
        NYASM_STARTED = FLOW_ASSEMBLING_START,
        StartEncodeAio = ENCODE_AIO_START,
        StartEncodeInstrument = ENCODE_INSTRUMENT_START,
        StartEncodeMdb = ENCODE_MDB_START,
        StartEncodeVdxFile = ENCODE_VDX_START,
        StartEncodeVixFile = ENCODE_VIX_START,
        StartEncodeVoice = ENCODE_VOICE_START,
        UNEXPECTED_EXCEPTION = UNEXPECTED_ERROR,
    }
}
