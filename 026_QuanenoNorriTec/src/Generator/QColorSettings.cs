/*
 * Holds one named color preview setup: pin, offset and ratio settings, color marks and custom
 * colors, each created empty so none is null on a new instance, plus a loop flag and a length.
 */
using System.Collections.Generic;
using Quaneno.Action.Gui.ActionComponent.ColorPreviewBar;
using Quaneno.Action.Gui.ActionComponent.Dialog;
using System.Drawing;

namespace Quaneno.NorriTec.Generator
{
    public class QColorSettings
    {
        public string Name { get; set; } = string.Empty;

        public PinSettings Pins { get; set; } = new PinSettings();

        public OffsetSettings Offsets { get; set; } = new OffsetSettings();

        public RatioSettings Ratios { get; set; } = new RatioSettings();

        public List<IColorMark> Marks { get; set; } = new List<IColorMark>();

        public List<Color> CustomColors { get; set; } = new List<Color>();

        public bool Loop { get; set; }
        public double Length { get; set; }
    }
}
