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
    }
}
