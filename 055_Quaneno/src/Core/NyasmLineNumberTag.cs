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
        LT_TELTENIX_AUTO_CLD = 5,

        // Names the tools use: one that respells or restates a member above shares its value.
        /// <summary>FCall</summary>
        FCall = 6,
        /// <summary>NoTag</summary>
        NoTag = 7,
        /// <summary>None</summary>
        None = 8,
        /// <summary>Normal</summary>
        Normal = 9,
        /// <summary>ResetVectorJump</summary>
        ResetVectorJump = 10,
        /// <summary>RetInst</summary>
        RetInst = 11,
        /// <summary>Sleep</summary>
        Sleep = 12
    }
}
