/*
 * Six strings: the "SoundDetect" switch and five values prefixed "SoundDetect_" for thresholds,
 * active and mute times, and record head.
 */
using System;

namespace Quaneno.QCode.Core.Token
{
    public class Tokens_SoundDetection
    {
        public static String SoundDetect { get { return "SoundDetect"; } }
        public static String HighThreshold { get { return "SoundDetect_High_Threshold"; } }
        public static String LowThreshold { get { return "SoundDetect_Low_Threshold"; } }
        public static String ActiveTime { get { return "SoundDetect_Active_Time"; } }
        public static String MuteTime { get { return "SoundDetect_Mute_Time"; } }
        public static String RecordHead { get { return "SoundDetect_Record_Head"; } }
    }
}
