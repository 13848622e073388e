using System.ComponentModel;

namespace Quaneno.Chips.Asics
{
    /// <summary>
    /// I/O port config
    /// </summary>
    public enum AsicPortModeType
    {
        /// <summary>
        /// The Description text is the label shown for each mode; the enum value itself is the
        /// stored config.
        /// </summary>
        [System.ComponentModel.Description("Input")]
        Input,
        [System.ComponentModel.Description("Output")]
        Output,
        [System.ComponentModel.Description("I/O")]
        InOut,

        // Names the tools use: one that respells or restates a member above shares its value.
        [Description("In")]
        In = 3
    }
}
