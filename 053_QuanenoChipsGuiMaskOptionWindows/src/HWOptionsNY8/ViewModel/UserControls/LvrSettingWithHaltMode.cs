namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls
{
    /// <summary>
    /// The LVR setting and its control in halt mode folded into one choice of the LVR panel.
    /// </summary>
    public enum LvrSettingWithHaltMode
    {
        /// <summary>
        /// LVR and halt mode both under register control.
        /// </summary>
        RegisterControl,
        /// <summary>
        /// LVR under register control, off in halt mode.
        /// </summary>
        RegisterControlHaltModeOff,
        /// <summary>
        /// LVR always on, halt mode under register control.
        /// </summary>
        AlwaysOn,
        /// <summary>
        /// LVR on in operation, off in halt mode.
        /// </summary>
        OperationOnHaltModeOff
    }
}
