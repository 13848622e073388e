/*
 * Pendulum polarity choices. Each Description attribute holds that value's display text.
 */
using System.ComponentModel;

namespace Quaneno.Action
{
    public enum PendulumPolarity
    {
        [Description("Disable")]
        Disable,
        [Description("Positive")]
        Positive,
        [Description("Negative")]
        Negative,
        [Description("Positive-Negative")]
        PositiveNegative
    }
}
