namespace Quaneno.Core
{
    /// <summary>
    /// Nyasm組み込みTag
    /// </summary>
    public enum NyasmLineNumberTag
    {
        /// <summary>
        /// なし
        /// </summary>
        LT_None = 0,
        /// <summary>
        /// NY8 OSCCR
        /// </summary>
        LT_NY8_OSCCR = 1,
        /// <summary>
        /// NY8 SLEEP
        /// </summary>
        LT_NY8_SLEEP = 2,
        /// <summary>
        /// NY8 FGOTO_LOAD_MSB
        /// </summary>
        LT_NY8_FGOTO_LOAD_MSB = 3,
        /// <summary>
        /// NY8 RET
        /// </summary>
        LT_NY8_RET = 4,
        /// <summary>
        /// TELTENIX AUTO_CLD
        /// </summary>
        LT_TELTENIX_AUTO_CLD = 5
    }
}
