/*
 * SPI strings: access modes, PB4/PB5 release and power source, SPI0 voltage and sleep settings,
 * anti-copy results, erase max times per bus, and bare bus names.
 */
using System;

namespace Quaneno.QCode.Core.Token
{
    public class Tokens_SPI
    {
        /// <summary>
        /// Access modes come in a plain form, SPI0 data and code forms, and an SPI1 data form.
        /// </summary>
        public static String SPI_Access { get { return "SPI_Access_Mode"; } }
        public static String SPI_Data_Access { get { return "SPI_Data_Access_Mode"; } }
        public static String SPI0_Data_Access { get { return "SPI0_Data_Access_Mode"; } }
        public static String SPI_Code_Access { get { return "SPI_Code_Access_Mode"; } }
        public static String SPI0_Code_Access { get { return "SPI0_Code_Access_Mode"; } }
        /// <summary>
        /// SPI1_Datat_Access returns "SPI1_Data_Access_Mode".
        /// </summary>
        public static String SPI1_Datat_Access { get { return "SPI1_Data_Access_Mode"; } }
        public static String Release_PB4_PB5 { get { return "Release_PB4_PB5"; } }
        /// <summary>
        /// Returns "SPI0_VDD_Keep_When_Sleep".
        /// </summary>
        public static String Keep_SPI0_VDD { get { return "SPI0_VDD_Keep_When_Sleep"; } }
        public static String AntiCopy_Success { get { return "SPI_AntiCopy_Success"; } }
        public static String AntiCopy_Fail { get { return "SPI_AntiCopy_Fail"; } }
        /// <summary>
        /// "VDD_SPI0_Voltage" and "SPI0_VDD_Voltage" are two distinct values with the same words
        /// reordered.
        /// </summary>
        public static String VDD_SPI0_Voltage { get { return "VDD_SPI0_Voltage"; } }
        public static String SPI0_VDD_Voltage { get { return "SPI0_VDD_Voltage"; } }
        public static String SPI0_BE_MaxTime { get { return "SPI0_BE_MaxTime"; } }
        public static String SPI0_SE_MaxTime { get { return "SPI0_SE_MaxTime"; } }
        public static String SPI1_BE_MaxTime { get { return "SPI1_BE_MaxTime"; } }
        public static String SPI1_SE_MaxTime { get { return "SPI1_SE_MaxTime"; } }
        /// <summary>
        /// Returns "PB45_Power_Source".
        /// </summary>
        public static String PB4PB5_POWER_SORCE { get { return "PB45_Power_Source"; } }
        public static String XIP { get { return "XIP"; } }
        public static String SPI { get { return "SPI"; } }
        public static String PB_VDD { get { return "PB_VDD"; } }
        

        /// <summary>
        /// "SPI1" and "SPI2" are bare names like "SPI" above.
        /// </summary>
        public static String SPI1 { get { return "SPI1"; } }
        public static String SPI2 { get { return "SPI2"; } }

    }
}
