/*
 * Recording strings in two parallel sets. The first set is unprefixed or SBC1_-prefixed, with
 * talkback thresholds, times and record head. The second set is ADPCM_-prefixed and mirrors those
 * entries, adding play type, play EQ, sample rate and animal-talk entries.
 */
using System;

namespace Quaneno.QCode.Core.Token
{
    public class Tokens_Record
    {
        //Kreord
        public static String KRecord_Timeout { get { return "KRecord_Timeout"; } }
        /// <summary>
        /// Skip_Tail has no ADPCM_ counterpart in this class.
        /// </summary>
        public static String Skip_Tail { get { return "Skip_Tail"; } }
        public static String SBC1_DRC_Type { get { return "SBC1_DRC_Type"; } }
        public static String SBC1_EQ_Type { get { return "SBC1_EQ_Type"; } }
        public static String SBC1_Realtime_Erasing { get { return "SBC1_Realtime_Erasing"; } }
        public static String SBC1_SE_Time { get { return "SBC1_SE_Time"; } }
        /// <summary>
        /// Plain Talkback values. Their ADPCM_ counterparts are separate strings further down.
        /// </summary>
        public static String Talkback { get { return "Talkback"; } }
        public static String Talkback_Active_Time { get { return "Talkback_Active_Time"; } }
        public static String Talkback_Mute_Time { get { return "Talkback_Mute_Time"; } }
        public static String Talkback_High_Threshold { get { return "Talkback_High_Threshold"; } }
        public static String Talkback_Low_Threshold { get { return "Talkback_Low_Threshold"; } }
        public static String Talkback_Record_Head { get { return "Talkback_Record_Head"; } }


        //ADPCM Musical
        public static String ADPCM_Play_Type { get { return "ADPCM_Play_Type"; } }
        public static String ADPCM_Play_EQ { get { return "ADPCM_Play_EQ"; } }
        /// <summary>
        /// Returns "Record_ADPCM_SR", the only ADPCM property whose value does not start with
        /// "ADPCM_".
        /// </summary>
        public static String ADPCM_SampleRate { get { return "Record_ADPCM_SR"; } }
        /// <summary>
        /// These four mirror the SBC1_ DRC, EQ, erasing and SE-time entries.
        /// </summary>
        public static String ADPCM_DRC_Type { get { return "ADPCM_DRC_Type"; } }
        public static String ADPCM_EQ_Type { get { return "ADPCM_EQ_Type"; } }
        public static String ADPCM_Realtime_Erasing { get { return "ADPCM_Realtime_Erasing"; } }
        public static String ADPCM_SE_Time { get { return "ADPCM_SE_Time"; } }
        public static String ADPCM_Talkback { get { return "ADPCM_Talkback"; } }
        public static String ADPCM_Talkback_Active_Time { get { return "ADPCM_Talkback_Active_Time"; } }
        public static String ADPCM_Talkback_Mute_Time { get { return "ADPCM_Talkback_Mute_Time"; } }
        public static String ADPCM_Talkback_High_Threshold { get { return "ADPCM_Talkback_High_Threshold"; } }
        public static String ADPCM_Talkback_Low_Threshold { get { return "ADPCM_Talkback_Low_Threshold"; } }
        public static String ADPCM_Talkback_Record_Head { get { return "ADPCM_Talkback_Record_Head"; } }

        public static String ADPCM_AnimalTalks { get { return "ADPCM_AnimalTalks"; } }
        /// <summary>
        /// Returns "ADPCM_AnimalTalks_Syllable", with the plural "Talks" that the property name
        /// drops.
        /// </summary>
        public static String ADPCM_AnimalTalk_Syllable { get { return "ADPCM_AnimalTalks_Syllable"; } }
    }
}
