namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View
{
    using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel;
    using Quaneno.Chips.Gui.Microns;
    using Quaneno.Core;

    /// <summary>
    /// HwOptionNy8A054EWindow
    /// </summary>
    public partial class HwOptionNy8A054EWindow
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HwOptionNy8A054EWindow"/> class.
        /// </summary>
        /// <param name="maskRom">The mask rom.</param>
        /// <param name="config">Initial configuration.</param>
        /// <param name="isEngineerMode">if set to <c>true</c> [is engineer mode].</param>
        /// <param name="isQuanenoEngineerMode">if set to <c>true</c> [is quaneno engineer mode].</param>
        /// <param name="projectName">The project name.</param>
        public HwOptionNy8A054EWindow(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode = false, bool isQuanenoEngineerMode = false, string projectName = "")
        {
            // Runs first so that the controls named in the XAML are created before later lines use
            // them.
            InitializeComponent();

            // The view model and Initialize receive the same config instance, along with both
            // engineer-mode flags.
            this.Initialize(new HwOptionNy8A054EViewModel(maskRom, config, isEngineerMode, isQuanenoEngineerMode), config, projectName);

            // Auto makes the Schmitt trigger column of the port B level view size to its content.
            // The named view exists only after InitializeComponent has run, so this line must stay
            // after it.
            this.PBInputVoltageLevelView.SchmittColumnDef.Width = System.Windows.GridLength.Auto;
        }
    }
}
