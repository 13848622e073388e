using Quaneno.Action.Core;
using System.Collections.Generic;

namespace Quaneno.Action.Gui.ActionComponent.Dialog
{
    /// <summary>
    /// Curve accepted by GammaAdjustDialog
    /// </summary>
    public class GammaAdjustCurve
    {
        /// <summary>
        /// A curve instance
        /// </summary>
        public ICurve Curve
        {
            // Has no default and stays null until set. The dialog's Copy and Paste do nothing for
            // a curve without one.
            get;
            set;
        }

        /// <summary>
        /// Name of gamma adjust curve
        /// </summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// Text of gamma adjust curve
        /// </summary>
        public string Text { get; set; } = string.Empty;

        /// <summary>
        /// Constructor of gammaadjust dialog's parameter, it's a class GammaAdjustCurve
        /// </summary>
        public GammaAdjustCurve() { }

        /// <summary>
        /// Constructor of gammaadjust dialog's parameter, it's a class GammaAdjustCurve
        /// </summary>
        public GammaAdjustCurve(string Name, string Text, ICurve Curve)
        {
            this.Name = Name;
            this.Text = Text;
            this.Curve = Curve;
        }
    }

    /// <summary>
    /// Parameter of GammaAdjustDialog.
    /// </summary>
    public class GammaAdjustSettings
    {
        /// <summary>
        /// Version information of the product.
        /// </summary>
        public string ProductVersion { get; set; } = "";
        
        /// <summary>
        /// Constructor of gammaadjust dialog's parameter, it's a class GammaAdjustSettings
        /// </summary>
        public GammaAdjustSettings()
        {
            // Starts as an empty list rather than null. The dialog gives colours by list order and
            // selects the first entry first.
            GammaAdjustCurves = new List<GammaAdjustCurve>();
        }

        /// <summary>
        /// List of curve accepted
        /// </summary>
        public List<GammaAdjustCurve> GammaAdjustCurves
        {
            get;
            set;
        }
    }
}
