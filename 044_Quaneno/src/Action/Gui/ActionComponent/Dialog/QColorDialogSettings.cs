using Quaneno.Action.Core;
using Quaneno.Action.Gui.QColor;
using System;
using System.Collections.Generic;
using System.Drawing;
using Quaneno.Action.Gui.ActionComponent.ColorPreviewBar;

namespace Quaneno.Action.Gui.ActionComponent.Dialog
{
    /// <summary>
    /// Input handed to the colour dialog. Most list properties start empty, so they can be appended
    /// to without a null check.
    /// </summary>
    public class QColorDialogSettings
    {
        public string Name { get; set; } = string.Empty;
        public string Text { get; set; } = string.Empty;
        public List<string> ChannelNames { get; set; } = new List<string>();
        public string ProductName { get; set; } = "";
        public string ProductVersion { get; set; } = "";
        public List<IChannel> ReplaceChannels { get; set; } = new List<IChannel>();
        /// <summary>
        /// Has no initializer, so it holds the type's default until assigned.
        /// </summary>
        public Range SelectedRange { get; set; }

        /// <summary>
        /// Gets or sets the list of path points for the color wheel control in the HSB control window.
        /// Each point represents a color in the path and includes the HSB values, a description of the default
        /// color format, and the abbreviation.
        /// </summary>  
        public List<QColorWheelControlColorPoint> PathPoints { get; set; } = null;

        /// <summary>
        /// Gets or sets the custom colors that will be displayed in the `QColorWheelControlWindow`.
        /// </summary>
        public List<Color> CustomColors { get; set; } = new List<Color>();

        /// <summary>
        /// Gets or sets the color marks that will be displayed on the `ColorPreviewBarControl`.
        /// </summary>
        public List<IColorMark> ColorMarks { get; set; } = new List<IColorMark>();

        /// <summary>
        /// Gets or sets the value indicating whether or not the values ​​will change.
        /// </summary>
        public ColorMarkType MarkType { get; set; } = ColorMarkType.NoChange;

        /// <summary>
        /// Gets or sets the settings for the PINs.
        /// </summary>
        public PinSettings Pins { get; set; } = new PinSettings();

        /// <summary>
        /// Gets or sets the settings for Offset percent.
        /// </summary>
        public OffsetSettings Offsets { get; set; } = new OffsetSettings();

        /// <summary>
        /// Gets or sets the settings for the Ratios percent.
        /// </summary>
        public RatioSettings Ratios { get; set; }  = new RatioSettings();



        /// <summary>
        /// These three are never initialized, so they start at 0, false and 0 until the caller sets
        /// them.
        /// </summary>
        public double TimeBase { get; set; }
        public bool Loop { get; set; }
        public double Length { get; set; }
    }
}
