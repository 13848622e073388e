using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    /// <summary>
    /// The numeric values are part of the option encoding. Register must stay 0 and Auto 1.
    /// </summary>
    public enum ElxtBackupDisableType
    {
        // InAP 옵션과 다른 설명 이름 적용
        [Description("Register Off")]
        Register = 0,
        [Description("Auto Off")]
        Auto
    }
}
