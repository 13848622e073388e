/*
 * Lists row-shift delay choices. DISABLE (0) through DELAY_1536US (5) carry QcText time strings
 * from "0us" to "1536us", and DISABLE also carries the Description "disable". Untagged names
 * follow from 6 on. The tail gives other names for those six values, repeating the same tags.
 */
using Quaneno.QCode.Compiler.Util;
using System.ComponentModel;

namespace Quaneno.QCode
{
    /// <summary>
    /// 行ずらし遅延値
    /// </summary>
    internal enum MatrixScanDelay
    {
        /// <summary>行ずらし遅延なし</summary>
        [QcText("0us")]
        [Description("disable")]
        DISABLE,

        /// <summary>256us遅延</summary>
        [QcText("256us")]
        DELAY_256US,

        /// <summary>512us遅延</summary>
        [QcText("512us")]
        DELAY_512US,

        /// <summary>768us遅延</summary>
        [QcText("768us")]
        DELAY_768US,

        /// <summary>1024us遅延</summary>
        [QcText("1024us")]
        DELAY_1024US,

        /// <summary>1536us遅延</summary>
        [QcText("1536us")]
        DELAY_1536US,
        // Names the chip compilers (068-072) and the editor (076) use.
        A_30US,
        B_50US,
        C_100US,
        D_150US,
        /// <summary>
        /// Delay0ms (10) and None (14) are values of their own, not DISABLE (0), and they carry no
        /// "0us" tag.
        /// </summary>
        Delay0ms,
        E_200US,
        Long,
        Medium,
        None,
        S1050US,
        S1500US,
        Short,
        SixPointFiveMs,
        ThreePointSevenFiveMs,
        TwelvePointFiveMs,
        TwentyFiveMs,
        XL,
        XXL,
        [QcText("256us")] S256US = DELAY_256US,
        [QcText("512us")] S512US = DELAY_512US,
        [QcText("768us")] S768US = DELAY_768US,
        [QcText("1024us")] Scan1024US = DELAY_1024US,
        [QcText("1536us")] Scan1536US = DELAY_1536US,
        [QcText("256us")] Scan256US = DELAY_256US,
        [QcText("512us")] Scan512US = DELAY_512US,
        [QcText("768us")] Scan768US = DELAY_768US,
        /// <summary>
        /// Attributes belong to each field, so ScanDisable repeats both of DISABLE's tags to read
        /// the same through its own name.
        /// </summary>
        [QcText("0us")] [Description("disable")] ScanDisable = DISABLE,
        [QcText("1024us")] W1024us = DELAY_1024US,
        [QcText("1536us")] W1536us = DELAY_1536US,
        [QcText("256us")] W256us = DELAY_256US,
        [QcText("512us")] W512us = DELAY_512US,
        [QcText("768us")] W768us = DELAY_768US,
    }
}
