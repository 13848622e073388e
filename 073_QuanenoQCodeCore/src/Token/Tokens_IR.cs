/*
 * IR setting strings, each prefixed "IR_". The wake-up group covers a type, timer, pin and three
 * period values.
 */
using System;

namespace Quaneno.QCode.Core.Token
{
    public class Tokens_IR
    {
        /// <summary>
        /// "IR_Carry" and "IR_Carrier" are separate values despite the similar names.
        /// </summary>
        public static String Carry { get { return "IR_Carry"; } }
        public static String Carrier { get { return "IR_Carrier"; } }
        public static String Active { get { return "IR_Active"; } }
        public static String Bit { get { return "IR_Bit"; } }
        public static String CRC { get { return "IR_CRC"; } }
        /// <summary>
        /// FREQ and CarrierFREQ return "IR_Freq" and "IR_Carrier_Freq", with mixed-case Freq.
        /// </summary>
        public static String FREQ { get { return "IR_Freq"; } }
        public static String CarrierFREQ { get { return "IR_Carrier_Freq"; } }
        public static String Mode { get { return "IR_Mode"; } }
        public static String RX_Pin { get { return "IR_RX"; } }
        public static String TX_Pin { get { return "IR_TX"; } }
        public static String Wakeup { get { return "IR_Wakeup"; } }
        public static String Wakeup_Type { get { return "IR_Wakeup_Type"; } }
        public static String Wakeup_Timer { get { return "IR_Wakeup_Timer"; } }
        public static String Wakeup_Pin { get { return "IR_Wakeup_Pin"; } }
        /// <summary>
        /// The three period values differ from their names: Standby gives "Sleep_Period", Stable
        /// gives "Stabilization_Period" and Enpower gives "Active_Period".
        /// </summary>
        public static String Wakeup_Standby { get { return "IR_Wakeup_Sleep_Period"; } }
        public static String Wakeup_Stable { get { return "IR_Wakeup_Stabilization_Period"; } }
        public static String Wakeup_Enpower { get { return "IR_Wakeup_Active_Period"; } }

    }
}
