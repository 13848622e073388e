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
        S256US = DELAY_256US,
        S512US = DELAY_512US,
        S768US = DELAY_768US,
        Scan1024US = DELAY_1024US,
        Scan1536US = DELAY_1536US,
        Scan256US = DELAY_256US,
        Scan512US = DELAY_512US,
        Scan768US = DELAY_768US,
        ScanDisable = DISABLE,
        W1024us = DELAY_1024US,
        W1536us = DELAY_1536US,
        W256us = DELAY_256US,
        W512us = DELAY_512US,
        W768us = DELAY_768US,
    }
}
