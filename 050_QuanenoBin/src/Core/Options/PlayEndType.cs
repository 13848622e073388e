/*
 * Two end-of-play PWM states: ON (0) shows PWM On, OFF (1) shows PWM No Change.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

public enum PlayEndType
{
    [Description("PWM On")]
    ON = 0,
    [Description("PWM No Change")]
    OFF = 1
}
