namespace Quaneno.NorriTec.Gui.ActionWindow
{
    /// <summary>
    /// Zoom state. ZoomRatio is the factor for one step, and CurrentRatio is the result of
    /// ZoomInLevel and ZoomOutLevel steps.
    /// </summary>
    internal interface IZoomRatio
    {
        /// <summary>
        /// Get and set the center of valid scale.
        /// </summary>
        double Pivot { get; set; }

        /// <summary>
        /// Get and set the ration of current zoom value.
        /// </summary>
        double ZoomRatio { get; set; }

        /// <summary>
        /// Get and set total ration of current zoom value.
        /// </summary>
        double CurrentRatio { get; set; }

        /// <summary>
        /// Get and set the current zoom in level.
        /// </summary>
        int ZoomInLevel { get; set; }

        /// <summary>
        /// Get and set the current zoom out level.
        /// </summary>
        int ZoomOutLevel { get; set; }
    }
}
