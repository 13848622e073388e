using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum MatrixbType
    {
        [Description("O_KEYD")]
        Key,
        [Description("O_PWM")]
        PWM
    }
}
