/*
 * Names fixed text tokens as read-only properties that return the same literal on each read. The
 * property names differ from the text in places: CURRENT returns "CurrentValue" while CURRENT_TYPE
 * returns "Current".
 */
namespace Quaneno.QCode.Core
{
    /// <summary>
    /// 命令解析用標記
    /// </summary>
    public static class IoDirectTokens
    {
        #region <Title tokens>
        public static string BUSY => "Busy";
        public static string CURRENT_TYPE => "Current";
        public static string CURRENT => "CurrentValue";
        public static string CONNECT => "Connect";
        public static string DIRECTION => "Direction";
        public static string INPUT => "InputType";
        public static string INITIAL => "Initial";
        public static string MODE => "Mode";
        public static string OUTPUT => "OutputType";
        public static string RESISTOR => "Resistor";
        public static string SPI_INDEX => "Spi_Index";
        public static string TRIGGER => "Trigger";
        #endregion
    }
}
