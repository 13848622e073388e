/*
 * Touch key strings. Most values are prefixed "TouchKey_", but a few are not.
 */
using System;

namespace Quaneno.QCode.Core.Token
{
    public class Tokens_TouchKey
    {
        public static String Debounce { get { return "TouchKey_Debounce"; } }
        public static String Wakeup { get { return "TouchKey_Wakeup"; } }
        public static String Detection { get { return "TouchKey_Detection"; } }
        /// <summary>
        /// Returns "Touchkey_Hysteresis_Level" with a lowercase k, unlike the other prefixed
        /// values.
        /// </summary>
        public static String Hysteresis_Level { get { return "Touchkey_Hysteresis_Level"; } }
        /// <summary>
        /// The _NY9T properties return unprefixed "AutoJudge_Calibrate" and "Enforce_Calibrate",
        /// which are distinct from the TouchKey_-prefixed values below.
        /// </summary>
        public static String AutoJudge_Calibrate_NY9T { get { return "AutoJudge_Calibrate"; } }
        public static String Enforce_Calibrate_NY9T { get { return "Enforce_Calibrate"; } }
        /// <summary>
        /// Returns the unprefixed "SW_Reset".
        /// </summary>
        public static String SW_Reset { get { return "SW_Reset"; } }
        public static String AutoJudge_Calibrate { get { return "TouchKey_AutoJudge_Calibrate"; } }
        public static String AutoJudge_Calibrate_Sleep { get { return "TouchKey_AutoJudge_Calibrate_Sleep"; } }
        public static String DebounceTime { get { return "TouchKey_DebounceTime"; } }
        public static String Enforce_Calibrate { get { return "TouchKey_Enforce_Calibrate"; } }
        public static String FrameRate_Sleep { get { return "TouchKey_FrameRate_Sleep"; } }
        public static String IdleToSleep { get { return "TouchKey_IdleToSleep"; } }

    }
}
