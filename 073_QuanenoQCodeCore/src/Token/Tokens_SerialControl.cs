/*
 * Serial control strings in two sets. The first has values prefixed "Serial_RX": the RX pin,
 * clock, clock trigger and data. The second has "SerialControl" as its switch, plus IR, NY3, pin
 * and SPI entries under that prefix.
 */
using System;

namespace Quaneno.QCode.Core.Token
{
    public class Tokens_SerialControl
    {
        public static String RX { get { return "Serial_RX"; } }
        public static String RX_Clock { get { return "Serial_RX_Clock"; } }
        /// <summary>
        /// RX_Trigger returns "Serial_RX_ClockTrigger".
        /// </summary>
        public static String RX_Trigger { get { return "Serial_RX_ClockTrigger"; } }
        public static String RX_Data { get { return "Serial_RX_Data"; } }

        /// <summary>
        /// Returns the bare "SerialControl", which starts every value below.
        /// </summary>
        public static String Switch { get { return "SerialControl"; } }
        public static String IR_Data { get { return "SerialControl_IR_Data"; } }
        public static String IR_DataBusy { get { return "SerialControl_IR_DataBusy"; } }
        public static String NY3_Data { get { return "SerialControl_NY3_Data"; } }
        public static String NY3_Reset { get { return "SerialControl_NY3_Reset"; } }
        public static String Pin1 { get { return "SerialControl_Pin1"; } }
        public static String Pin2 { get { return "SerialControl_Pin2"; } }
        public static String Pin3 { get { return "SerialControl_Pin3"; } }
        /// <summary>
        /// The SPI clock, trigger and data entries here are separate from the Serial_RX ones above.
        /// </summary>
        public static String SPI_Clock { get { return "SerialControl_SPI_Clock"; } }
        public static String SPI_ClockTrigger { get { return "SerialControl_SPI_ClockTrigger"; } }
        public static String SPI_Data { get { return "SerialControl_SPI_Data"; } }
    }
}
