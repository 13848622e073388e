/*
 * QFID strings. Switch returns the bare "QFID", and every other value is prefixed "QFID_".
 */
using System;

namespace Quaneno.QCode.Core.Token
{
    public class Tokens_QFID
    {
        public static String Switch { get { return "QFID"; } }
        /// <summary>
        /// Three separate debounce values: general, detect and leave.
        /// </summary>
        public static String Debounce { get { return "QFID_Debounce"; } }
        public static String Detect_Debounce { get { return "QFID_Detect_Debounce"; } }
        public static String Leave_Debounce { get { return "QFID_Leave_Debounce"; } }
        /// <summary>
        /// Carrier_FREQ and FREQ return "QFID_Carrier_Freq" and "QFID_Freq".
        /// </summary>
        public static String Carrier_FREQ { get { return "QFID_Carrier_Freq"; } }
        public static String FREQ { get { return "QFID_Freq"; } }
        public static String Scan_Interval { get { return "QFID_Scan_Interval"; } }
        public static String TX { get { return "QFID_TX"; } }
        public static String RX { get { return "QFID_RX"; } }
        public static String EN { get { return "QFID_EN"; } }
        public static String Timer { get { return "QFID_Timer"; } }
        public static String VID { get { return "QFID_VID"; } }
        public static String PID { get { return "QFID_PID"; } }
        /// <summary>
        /// Only Group0 has mode and tags entries here.
        /// </summary>
        public static String Group0_Mode { get { return "QFID_Group0_Mode"; } }
        public static String Group0_Tags { get { return "QFID_Group0_Tags"; } }
        public static String Slow_Pin { get { return "QFID_Slow_Pin"; } }
        public static String StableTime { get { return "QFID_StableTime"; } }


    }
}
