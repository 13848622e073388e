using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode
{
    /// <summary>
    /// Level of the software reset pin. Disable turns the software reset off.
    /// </summary>
    internal enum SWResetLevel
    {
        [QcText("disable")]
        Disable = 0,
        [QcText("low")]
        Low = 1,
        [QcText("high")]
        High = 2,
    }
}
