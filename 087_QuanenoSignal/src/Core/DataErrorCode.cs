/*
 * Result codes for data retrieval, each with a Description attribute holding its display text.
 */
namespace Quaneno.Signal.Core
{
    using System.ComponentModel;

    public enum DataErrorCode
    {
        [Description("正常。")]
        NO_ERROR,

        [Description("沒有資料。")]
        NO_DATA,

        [Description("不明錯誤。")]
        UNKNOWN_ERROR
    }
}
