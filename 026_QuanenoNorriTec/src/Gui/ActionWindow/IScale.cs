using System;

namespace Quaneno.NorriTec.Gui.ActionWindow
{
    /// <summary>
    /// Scale values run from StartValue up to MaximunValue, in steps of ValuePerScale.
    /// </summary>
    internal interface IScale
    {
        /// <summary>
        /// Get and set start value.
        /// </summary>
        double StartValue { get; set; }

        /// <summary>
        /// Get and set value per scale.
        /// </summary>
        double ValuePerScale { get; set; }

        /// <summary>
        /// Get and set maximum value.
        /// </summary>
        double MaximunValue { get; set; }

        /// <summary>
        /// Get and set time base.
        /// </summary>
        Double TimeBase { get; set; }
    }
}
