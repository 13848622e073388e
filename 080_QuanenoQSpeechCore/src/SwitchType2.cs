/*
 * Two PWM choices, each shown through its Description; ON is 0 and OFF is 1.
 */
using System.ComponentModel;

namespace Quaneno.QSpeech.Core
{
    public enum SwitchType2
    {
        [Description("PWM On")]
        ON,
        [Description("PWM No Change")]
        OFF
    }
}
