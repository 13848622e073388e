/*
 * Log IDs for compile steps, asset encoding and build results. Each leading member pairs an
 * ErrorMessage text with a number counted up from NO_LOG at 0. Texts holding {0} expect one value
 * to be filled in; the others take none. The block at the end adds alias names assigned from
 * members above. These aliases carry no text of their own and share their target's number, so once
 * only the value is known an alias cannot be told from its target.
 */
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
        [ErrorMessage("No log.")]
        NO_LOG = 0,
        /// <summary>
        /// A member with no initializer takes the previous value plus one, so
        /// FLOW_ALLOCATE_REGISTER is 1 and FLOW_ASSEMBLING_START is 2. Inserting a member anywhere
        /// above the alias block shifts the number of every member after it, and the aliases move
        /// with the members they are assigned from.
        /// </summary>
        [ErrorMessage("Flow allocate register.")]
        FLOW_ALLOCATE_REGISTER,
        [ErrorMessage("Flow assembling start.")]
        FLOW_ASSEMBLING_START,
        [ErrorMessage("Flow assembling complete.")]
        FLOW_ASSEMBLING_COMPLETE,
        [ErrorMessage("Flow calc refcount.")]
        FLOW_CALC_REFCOUNT,
        [ErrorMessage("Flow calc user RAM.")]
        FLOW_CALC_USER_RAM,
        /// <summary>
        /// The FLOW_ members are not listed in run order. FLOW_CODEGEN_COMPLETED is 6 and
        /// FLOW_CODEGEN_START is 7, while FLOW_ASSEMBLING_START (2) comes before
        /// FLOW_ASSEMBLING_COMPLETE (3), so comparing values says nothing about which step comes
        /// first.
        /// </summary>
        [ErrorMessage("Flow codegen completed.")]
        FLOW_CODEGEN_COMPLETED,
        [ErrorMessage("Flow codegen start.")]
        FLOW_CODEGEN_START,
        [ErrorMessage("Flow compiling start.")]
        FLOW_COMPILING_START,
        [ErrorMessage("Flow compiling complete.")]
        FLOW_COMPILING_COMPLETE,
        [ErrorMessage("Flow resolve symbol.")]
        FLOW_RESOLVE_SYMBOL,
        [ErrorMessage("Flow validate completed.")]
        FLOW_VALIDATE_COMPLETED,
        /// <summary>
        /// BUILD_FAILED is 12 and BUILD_CANCELLED is 13. Five aliases at the end (BUILD_FAIL,
        /// Build_Fail, BUILD_CANCEL, Cancel and CANCELED) reuse these two numbers, so a switch can
        /// list only one name for each value.
        /// </summary>
        [ErrorMessage("Build failed.")]
        BUILD_FAILED,
        [ErrorMessage("Build cancelled.")]
        BUILD_CANCELLED,
        /// <summary>
        /// ASM_FAIL is 14 and is also reached as NYASM_FAILED; NYASM_ members with their own
        /// numbers, such as NYASM_ROMOVER, are separate entries.
        /// </summary>
        [ErrorMessage("ASM fail.")]
        ASM_FAIL,
        [ErrorMessage("Unexpected error.")]
        UNEXPECTED_ERROR,
        /// <summary>
        /// BUILD_OVERRUN_ROM (16) and BUILD_OVERRUN_ROM_WORD (17) stand apart from the later ROM
        /// entries such as _17_ROM_OVER, OVER_MAX_ROM and ROM_CHECK_ROM_SIZE_OVER, each of which
        /// has its own number and text.
        /// </summary>
        [ErrorMessage("Build overrun ROM.")]
        BUILD_OVERRUN_ROM,
        [ErrorMessage("Build overrun ROM word.")]
        BUILD_OVERRUN_ROM_WORD,
        [ErrorMessage("Error generate bin.")]
        ERROR_GENERATE_BIN,
        [ErrorMessage("Error internal.")]
        ERROR_INTERNAL,
        /// <summary>
        /// The AIO group runs start, completed, fail as 20, 21 and 22, and each of its texts takes
        /// {0}. The LEDSTR and PIO groups after it keep that order, but their texts take no value.
        /// </summary>
        [ErrorMessage("Encode AIO start: {0}.")]
        ENCODE_AIO_START,
        [ErrorMessage("Encode AIO completed: {0}.")]
        ENCODE_AIO_COMPLETED,
        [ErrorMessage("Encode AIO fail: {0}.")]
        ENCODE_AIO_FAIL,
        [ErrorMessage("Encode ledstr start.")]
        ENCODE_LEDSTR_START,
        [ErrorMessage("Encode ledstr completed.")]
        ENCODE_LEDSTR_COMPLETED,
        [ErrorMessage("Encode ledstr fail.")]
        ENCODE_LEDSTR_FAIL,
        [ErrorMessage("Encode MDB start: {0}.")]
        ENCODE_MDB_START,
        [ErrorMessage("Encode MDB completed: {0}.")]
        ENCODE_MDB_COMPLETED,
        [ErrorMessage("Encode MDB fail: {0}.")]
        ENCODE_MDB_FAIL,
        [ErrorMessage("Encode PIO start.")]
        ENCODE_PIO_START,
        [ErrorMessage("Encode PIO completed.")]
        ENCODE_PIO_COMPLETED,
        /// <summary>
        /// ENCODE_PIO_FAIL is 31. The voice, instrument, VDX, VIX, SPI, touch and PWM groups that
        /// follow list completed first, so ENCODE_VOICE_COMPLETED is 32, ENCODE_VOICE_START is 33,
        /// and ENCODE_PWM_START ends them at 52. Within them, ENCODE_VDX_FAILED takes no value
        /// while ENCODE_VIX_FAILED takes {0}.
        /// </summary>
        [ErrorMessage("Encode PIO fail.")]
        ENCODE_PIO_FAIL,
        /// <summary>
        /// Voice encoding completed
        /// </summary>
        [ErrorMessage("Encode voice completed: {0}.")]
        ENCODE_VOICE_COMPLETED,
        /// <summary>
        /// Voice encoding started
        /// </summary>
        [ErrorMessage("Encode voice start: {0}.")]
        ENCODE_VOICE_START,
        /// <summary>
        /// Voice encoding failed
        /// </summary>
        [ErrorMessage("Encode voice fail: {0}.")]
        ENCODE_VOICE_FAIL,
        /// <summary>
        /// Musical instrument file encoding completed
        /// </summary>
        [ErrorMessage("Encode instrument completed: {0}.")]
        ENCODE_INSTRUMENT_COMPLETED,
        /// <summary>
        /// Musical instrument file encoding started
        /// </summary>
        [ErrorMessage("Encode instrument start: {0}.")]
        ENCODE_INSTRUMENT_START,
        /// <summary>
        /// Instrument file encoding failed
        /// </summary>
        [ErrorMessage("Encode instrument fail: {0}.")]
        ENCODE_INSTRUMENT_FAIL,
        /// <summary>
        /// VDX file encoding completed
        /// </summary>
        [ErrorMessage("Encode VDX completed: {0}.")]
        ENCODE_VDX_COMPLETED,
        /// <summary>
        /// VDX file encoding failed
        /// </summary>
        [ErrorMessage("Encode VDX failed.")]
        ENCODE_VDX_FAILED,
        /// <summary>
        /// VDX file encoding started
        /// </summary>
        [ErrorMessage("Encode VDX start: {0}.")]
        ENCODE_VDX_START,
        /// <summary>
        /// VIX file encoding completed
        /// </summary>
        [ErrorMessage("Encode VIX completed: {0}.")]
        ENCODE_VIX_COMPLETED,
        /// <summary>
        /// VIX file encoding failed
        /// </summary>
        [ErrorMessage("Encode VIX failed: {0}.")]
        ENCODE_VIX_FAILED,
        /// <summary>
        /// VIX file encoding started
        /// </summary>
        [ErrorMessage("Encode VIX start: {0}.")]
        ENCODE_VIX_START,
        /// <summary>
        /// SPI flash file encoding completed
        /// </summary>
        [ErrorMessage("Encode SPI completed.")]
        ENCODE_SPI_COMPLETED,
        /// <summary>
        /// SPI flash file encoding failed
        /// </summary>
        [ErrorMessage("Encode SPI fail.")]
        ENCODE_SPI_FAIL,
        /// <summary>
        /// SPI flash file encoding started
        /// </summary>
        [ErrorMessage("Encode SPI start.")]
        ENCODE_SPI_START,
        /// <summary>
        /// Touch key file encoding completed
        /// </summary>
        [ErrorMessage("Encode touch completed.")]
        ENCODE_TOUCH_COMPLETED,
        /// <summary>
        /// Touch key file encoding failed
        /// </summary>
        [ErrorMessage("Encode touch fail.")]
        ENCODE_TOUCH_FAIL,
        /// <summary>
        /// Touch key file encoding started
        /// </summary>
        [ErrorMessage("Encode touch start.")]
        ENCODE_TOUCH_START,
        /// <summary>
        /// PWM file encoding completed
        /// </summary>
        [ErrorMessage("Encode PWM completed.")]
        ENCODE_PWM_COMPLETED,
        /// <summary>
        /// PWM file encoding failed
        /// </summary>
        [ErrorMessage("Encode PWM fail.")]
        ENCODE_PWM_FAIL,
        /// <summary>
        /// PWM file encoding is starting
        /// </summary>
        [ErrorMessage("Encode PWM start.")]
        ENCODE_PWM_START,
        // Names the chip compilers (068-072) and the editor (076) use.
        [ErrorMessage("02 compiling.")]
        _02_COMPILING,
        /// <summary>
        /// The digits that open names such as _02_COMPILING belong to the name only, and the
        /// leading underscore is needed because a C# identifier cannot start with a digit. The
        /// numbers simply continue the count, so _02_COMPILING is 53, _03_FINISHED is 54 and
        /// _19_SYSTEM_ERROR is 61.
        /// </summary>
        [ErrorMessage("03 finished.")]
        _03_FINISHED,
        [ErrorMessage("12 compile failed.")]
        _12_COMPILE_FAILED,
        [ErrorMessage("13 compile cancelled.")]
        _13_COMPILE_CANCELLED,
        [ErrorMessage("14 compile failed.")]
        _14_COMPILE_FAILED,
        [ErrorMessage("16 program over.")]
        _16_PROGRAM_OVER,
        /// <summary>
        /// _17_ROM_OVER takes {0}, where _16_PROGRAM_OVER and _18_OUTPUT_FILE_IS_OPENED take
        /// nothing.
        /// </summary>
        [ErrorMessage("17 ROM over: {0}.")]
        _17_ROM_OVER,
        [ErrorMessage("18 output file is opened.")]
        _18_OUTPUT_FILE_IS_OPENED,
        [ErrorMessage("19 system error: {0}.")]
        _19_SYSTEM_ERROR,
        /// <summary>
        /// From ALLOC_REGISTER_DONE at 62 to VDX_CONVERT_FAIL at 118, the names run in alphabetical
        /// order ignoring case, so their numbers follow name order rather than the order of any
        /// step.
        /// </summary>
        [ErrorMessage("Alloc register done.")]
        ALLOC_REGISTER_DONE,
        [ErrorMessage("Allocate resource.")]
        ALLOCATE_RESOURCE,
        [ErrorMessage("Bin file cannot access.")]
        BIN_FILE_CANNOT_ACCESS,
        [ErrorMessage("Build complete.")]
        BuildComplete,
        [ErrorMessage("Building ASM.")]
        Building_ASM,
        [ErrorMessage("Build references.")]
        BuildReferences,
        [ErrorMessage("Calculate ref count task executed.")]
        CalculateRefCountTask_Executed,
        [ErrorMessage("Calculation of reference count.")]
        CalculationOfReferenceCount,
        [ErrorMessage("Cannot open audio bin file.")]
        CANNOT_OPEN_AUDIO_BIN_FILE,
        [ErrorMessage("Cannot read tpv.")]
        CANNOT_READ_TPV,
        [ErrorMessage("Compile fail.")]
        Compile_Fail,
        [ErrorMessage("Create output file.")]
        CreateOutputFile,
        [ErrorMessage("Creating VDX done: {0}.")]
        CREATING_VDX_DONE,
        [ErrorMessage("Creating VDX file: {0}.")]
        CREATING_VDX_FILE,
        [ErrorMessage("Encoding data.")]
        EncodingData,
        [ErrorMessage("End generate.")]
        END_GENERATE,
        /// <summary>
        /// EndEncodeVdxFileFixed is a member with its own number, 78, and its own text. It is not
        /// an alias of ENCODE_VDX_COMPLETED, as EndEncodeVdxFile at the end is.
        /// </summary>
        [ErrorMessage("End encode vdx file fixed: {0}.")]
        EndEncodeVdxFileFixed,
        [ErrorMessage("Err analyze ROM.")]
        ERR_ANALYZE_ROM,
        [ErrorMessage("Err ASM invoke error.")]
        ERR_ASM_INVOKE_ERROR,
        [ErrorMessage("Err expect smaller ROM.")]
        ERR_EXPECT_SMALLER_ROM,
        [ErrorMessage("Err memory overload: {0}.")]
        ERR_MEMORY_OVERLOAD,
        [ErrorMessage("Err msg found.")]
        ERR_MSG_FOUND,
        [ErrorMessage("Err unknown: {0}.")]
        ERR_UNKNOWN,
        [ErrorMessage("Exec resolve reference.")]
        ExecResolveReference,
        /// <summary>
        /// FAIL_AIO_CONVERT_N (86), STARTING_AIO_CONVERT_N (114) and SUCCESS_AIO_CONVERT_N (115)
        /// are members in their own right, apart from the ENCODE_AIO_ group and its aliases such as
        /// EncodeAio_Error.
        /// </summary>
        [ErrorMessage("Fail AIO convert n: {0}.")]
        FAIL_AIO_CONVERT_N,
        [ErrorMessage("Info validateed.")]
        InfoValidateed,
        [ErrorMessage("Inner exception: {0}.")]
        INNER_EXCEPTION,
        [ErrorMessage("Log information calculating steps counters.")]
        LOG_INFORMATION_CALCULATING_STEPS_COUNTERS,
        [ErrorMessage("Log information convert to touch failed: {0}.")]
        LOG_INFORMATION_CONVERT_TO_TOUCH_FAILED,
        [ErrorMessage("Log information converted touch bak: {0}.")]
        LOG_INFORMATION_CONVERTED_TOUCH_BAK,
        [ErrorMessage("Log LOG_INFORMATION_CONVERTING_T9X: {0}.")]
        LOG_INFORMATION_CONVERTING_T9X,
        [ErrorMessage("Log context checking.")]
        LogContextChecking,
        [ErrorMessage("Lp MDB convert beg: {0}.")]
        LP_MDB_CONVERT_BEG,
        [ErrorMessage("Lp MDB convert end: {0}.")]
        LP_MDB_CONVERT_END,
        [ErrorMessage("Lp MDB convert fal: {0}.")]
        LP_MDB_CONVERT_FAL,
        [ErrorMessage("Make audio data.")]
        Make_Audio_Data,
        [ErrorMessage("Make audio data detail.")]
        Make_Audio_Data_Detail,
        /// <summary>
        /// NYASM_DATAROM_OVER (99) and NYASM_ROMOVER (100) have their own numbers, unlike
        /// NYASM_STARTED, NYASM_COMPLETED and NYASM_FAILED, which are aliases.
        /// </summary>
        [ErrorMessage("Nyasm datarom over.")]
        NYASM_DATAROM_OVER,
        [ErrorMessage("Nyasm romover: {0}.")]
        NYASM_ROMOVER,
        [ErrorMessage("Over max program ROM.")]
        OVER_MAX_PROGRAM_ROM,
        [ErrorMessage("Over max ROM: {0}.")]
        OVER_MAX_ROM,
        [ErrorMessage("Render succeeded.")]
        RENDER_SUCCEEDED,
        [ErrorMessage("Render completed.")]
        RenderCompleted,
        [ErrorMessage("Render start.")]
        RenderStart,
        [ErrorMessage("ROM check program size over.")]
        ROM_CHECK_PROGRAM_SIZE_OVER,
        [ErrorMessage("ROM check ROM size over: {0}.")]
        ROM_CHECK_ROM_SIZE_OVER,
        [ErrorMessage("Log SC1000: {0}.")]
        SC1000,
        [ErrorMessage("Log SC1001: {0}.")]
        SC1001,
        [ErrorMessage("Log SC1002: {0}.")]
        SC1002,
        [ErrorMessage("Script check.")]
        SCRIPT_CHECK,
        [ErrorMessage("Log STAGE5.")]
        STAGE5,
        [ErrorMessage("Start generate.")]
        START_GENERATE,
        [ErrorMessage("Starting AIO convert n: {0}.")]
        STARTING_AIO_CONVERT_N,
        [ErrorMessage("Success AIO convert n: {0}.")]
        SUCCESS_AIO_CONVERT_N,
        [ErrorMessage("Log VALIDATED.")]
        VALIDATED,
        [ErrorMessage("Validating.")]
        Validating,
        [ErrorMessage("VDX convert fail: {0}.")]
        VDX_CONVERT_FAIL,
        /// <summary>
        /// Each name from here on is assigned from a member above and shares its number; for
        /// example, BUILD_CANCEL is 13, like BUILD_CANCELLED. Enum.ToString on a shared value
        /// returns one of the names holding it, and which one is not fixed, so a name derived from
        /// a value may be an alias. The ErrorMessage text sits only on the target member.
        /// </summary>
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
        /// <summary>
        /// EndEncodeAio and EncodeAio_Completed both take 21 from ENCODE_AIO_COMPLETED, so three
        /// names map to that value.
        /// </summary>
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
        /// <summary>
        /// NYASM_STARTED is 2 and NYASM_COMPLETED is 3, taken from the FLOW_ASSEMBLING pair, while
        /// NYASM_FAILED takes 14 from ASM_FAIL.
        /// </summary>
        NYASM_COMPLETED = FLOW_ASSEMBLING_COMPLETE,
        NYASM_FAILED = ASM_FAIL,
        NYASM_STARTED = FLOW_ASSEMBLING_START,
        StartEncodeAio = ENCODE_AIO_START,
        StartEncodeInstrument = ENCODE_INSTRUMENT_START,
        StartEncodeMdb = ENCODE_MDB_START,
        StartEncodeVdxFile = ENCODE_VDX_START,
        StartEncodeVixFile = ENCODE_VIX_START,
        StartEncodeVoice = ENCODE_VOICE_START,
        /// <summary>
        /// With the aliases last, no auto-numbered member follows one. A member added after this
        /// line without an initializer would take 16 (UNEXPECTED_EXCEPTION's 15 plus one) and clash
        /// with BUILD_OVERRUN_ROM.
        /// </summary>
        UNEXPECTED_EXCEPTION = UNEXPECTED_ERROR,
    }
}
