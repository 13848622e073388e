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
        /// <summary>fcall / fgoto: NY8 FGOTO_LOAD_MSB</summary>
        FCall = LT_NY8_FGOTO_LOAD_MSB,
        /// <summary>なし</summary>
        NoTag = LT_None,
        /// <summary>なし</summary>
        None = LT_None,
        /// <summary>なし</summary>
        Normal = LT_None,
        /// <summary>The CLD put at the reset routine: TELTENIX AUTO_CLD</summary>
        ResetVectorJump = LT_TELTENIX_AUTO_CLD,
        /// <summary>ret: NY8 RET</summary>
        RetInst = LT_NY8_RET,
        /// <summary>sleep: NY8 SLEEP</summary>
        Sleep = LT_NY8_SLEEP
    }
}
