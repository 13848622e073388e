/*
 * Real-time play strings, all prefixed "RT_": a sampling rate, echo and chorus delays, echo
 * commands and howling suppression.
 */
using System;

namespace Quaneno.QCode.Core.Token
{
    public class Tokens_RealTimePlay
    {
        /// <summary>
        /// Returns "RT_Sampling_Rate" with an extra underscore.
        /// </summary>
        public static String SamplingRate { get { return "RT_Sampling_Rate"; } }
        public static String ECHO_DELAY { get { return "RT_ECHO_DELAY"; } }//Delay
        public static String ECHO_Quality { get { return "RT_ECHO_Quality"; } }
        public static String Chorus_Delay1 { get { return "RT_Chorus_Delay1"; } }
        public static String Chorus_Delay2 { get { return "RT_Chorus_Delay2"; } }

        /// <summary>
        /// A separate value from ECHO_DELAY, and paired with ECHO_UD_Repeat below.
        /// </summary>
        public static String ECHO_UD_DELAY { get { return "RT_ECHO_UD_DELAY"; } }

        //CMD
        public static String ECHO_DelayTime { get { return "RT_ECHO_DelayTime"; } }
        public static String ECHO_Repeat { get { return "RT_ECHO_Repeat"; } }
        public static String ECHO_UD_Repeat { get { return "RT_ECHO_UD_Repeat"; } }
        /// <summary>
        /// Returns "RT_SuppressHowling" with no underscore between the words.
        /// </summary>
        public static String Suppress_Howling { get { return "RT_SuppressHowling"; } }
    }
}
