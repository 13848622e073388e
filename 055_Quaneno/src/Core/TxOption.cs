/*
 * The options Id_1, Id_1_1, Id_0_5 and Id_0_1 take 0 to 3, and UNKNOWN is -1.
 */
using System.ComponentModel;

namespace Quaneno.Core
{
    public enum TxOption
    {
        [Description("Id")]
        Id_1,
        [Description("1.1 Id")]
        Id_1_1,
        [Description("0.5 Id")]
        Id_0_5,
        [Description("0.1 Id")]
        Id_0_1,
        [Description("Not set")]
        UNKNOWN = -1
    }
}
