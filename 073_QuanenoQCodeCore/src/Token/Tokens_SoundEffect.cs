/*
 * Sound-effect echo strings, all prefixed "SFX_". The ADPCM set has seven entries, and the ADM set
 * has four: max sample rate, quality, delay time and repeat.
 */
using System;

namespace Quaneno.QCode.Core.Token
{
    public class Tokens_SoundEffect
    {
        public static String ADPCM_Echo_Max_SR { get { return "SFX_ADPCM_Echo_Max_SR"; } }
        public static String ADPCM_Echo_Quality { get { return "SFX_ADPCM_Echo_Quality"; } }
        public static String ADPCM_Echo_DelayTime { get { return "SFX_ADPCM_Echo_DelayTime"; } }
        public static String ADPCM_Echo_Repeat { get { return "SFX_ADPCM_Echo_Repeat"; } }
        /// <summary>
        /// "Echo_Delay", "Echo_UD_Delay" and "Echo_DelayTime" are three distinct values.
        /// </summary>
        public static String ADPCM_Echo_Delay { get { return "SFX_ADPCM_Echo_Delay"; } }
        public static String ADPCM_Echo_UD_Delay { get { return "SFX_ADPCM_Echo_UD_Delay"; } }
        public static String ADPCM_Echo_UD_Repeat { get { return "SFX_ADPCM_Echo_UD_Repeat"; } }
        /// <summary>
        /// The ADM set has no Delay, UD_Delay or UD_Repeat counterparts.
        /// </summary>
        public static String ADM_Echo_Max_SR { get { return "SFX_ADM_Echo_Max_SR"; } }
        public static String ADM_Echo_Quality { get { return "SFX_ADM_Echo_Quality"; } }
        public static String ADM_Echo_DelayTime { get { return "SFX_ADM_Echo_DelayTime"; } }
        public static String ADM_Echo_Repeat { get { return "SFX_ADM_Echo_Repeat"; } }
    }
}
