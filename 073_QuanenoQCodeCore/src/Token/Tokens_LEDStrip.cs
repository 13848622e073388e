/*
 * LED strip strings. Four shared ones (timer, period, color order, format) are followed by four
 * groups whose values are prefixed Single_, Sync_, POV_ and Text_. In every group, the RGB, CODE0
 * and CODE1 properties return LED_Order, Data0 and Data1 values.
 */
using System;

namespace Quaneno.QCode.Core.Token
{
    public class Tokens_LEDStrip
    {
        /// <summary>
        /// Returns "Timer", the same literal as Tokens_Action.Timer.
        /// </summary>
        public static String Timer { get { return "Timer"; } }
        public static String Period { get { return "Period"; } }
        /// <summary>
        /// Returns "Color_order" with a lowercase "order".
        /// </summary>
        public static String ColorOrder { get { return "Color_order"; } }
        public static String Format { get { return "Format"; } }

        public static String Single_RGB { get { return "Single_LED_Order"; } }
        public static String Single_CODE0 { get { return "Single_Data0"; } }
        public static String Single_CODE1 { get { return "Single_Data1"; } }
        /// <summary>
        /// Returns "Single_LedCount", spelled "Led", while the Sync and POV counts below use
        /// "LEDCount".
        /// </summary>
        public static String Single_LED_Count { get { return "Single_LedCount"; } }

        public static String Sync_RGB { get { return "Sync_LED_Order"; } }
        public static String Sync_CODE0 { get { return "Sync_Data0"; } }
        public static String Sync_CODE1 { get { return "Sync_Data1"; } }
        /// <summary>
        /// Returns "Sync_LEDCount" despite the CSV_DATA name.
        /// </summary>
        public static String Sync_CSV_DATA { get { return "Sync_LEDCount"; } }

        /// <summary>
        /// POVPendulum_ properties return POV_ values, including the pins, polarity and sequence
        /// entries.
        /// </summary>
        public static String POVPendulum_RGB { get { return "POV_LED_Order"; } }
        public static String POVPendulum_CODE0 { get { return "POV_Data0"; } }
        public static String POVPendulum_CODE1 { get { return "POV_Data1"; } }
        public static String POVPendulum_Resolution { get { return "POV_Resolution"; } }
        public static String POVPendulum_Polarity { get { return "POV_Polarity"; } }
        public static String POVPendulum_Sequence { get { return "POV_LED_Sequence"; } }
        /// <summary>
        /// Returns "POV_LEDCount" despite the CSV_DATA name.
        /// </summary>
        public static String POVPendulum_CSV_DATA { get { return "POV_LEDCount"; } }
        public static String POVPendulum_Pins { get { return "POV_Pins"; } }

        /// <summary>
        /// Matrix_ properties return Text_ values.
        /// </summary>
        public static String Matrix_RGB { get { return "Text_LED_Order"; } }
        public static String Matrix_CODE0 { get { return "Text_Data0"; } }
        public static String Matrix_CODE1 { get { return "Text_Data1"; } }
        public static String Matrix_Unit { get { return "Text_MatrixUnit"; } }
        public static String Matrix_UnitType { get { return "Text_MatrixType"; } }
        /// <summary>
        /// Returns "Text_Pins_Matrix", not a Size value.
        /// </summary>
        public static String Matrix_Size { get { return "Text_Pins_Matrix"; } }
        public static String Matrix_Pins { get { return "Text_Pins"; } }
        public static String Matrix_Rotate { get { return "Text_Rotate"; } }
    }
}
