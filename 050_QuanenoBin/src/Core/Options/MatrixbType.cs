using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum MatrixbType
    {
        [Description("O_KEYD")]
        Key,
        [Description("O_PWM")]
        PWM,

        // The name the reader uses for the PWM (pull-up) setting of matrix b.
        PULLUP = PWM
    }
}
