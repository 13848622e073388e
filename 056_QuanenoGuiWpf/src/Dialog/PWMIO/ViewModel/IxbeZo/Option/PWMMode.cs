using System.ComponentModel;

namespace Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Option
{
    /// <summary>
    /// PWM mode type.
    /// </summary>
    public enum PWMMode
    {
        /// <summary>
        /// Slope.
        /// </summary>
        [Description("Slope")]
        Slope,

        /// <summary>
        /// Sample.
        /// </summary>
        [Description("Sample")]
        Sample,

        [Description("HW")]
        HW,

        [Description("Compact")]
        COMPACT
    }
}
