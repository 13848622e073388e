/*
 * Two piezo buzzer drive modes: Spwm as 0 and Qpwm as 1.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

public enum PiezoBuzzerType
{
    [Description("SPWM")] Spwm = 0,
    [Description("QPWM")] Qpwm = 1
}
