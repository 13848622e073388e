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
    }
}
