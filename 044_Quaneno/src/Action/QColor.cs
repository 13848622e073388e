/*
 * Gathers the data for a color action: a QColor carries its settings, a list of color marks and a
 * custom-color palette. QColorSettings replaces its null-initialized Ratio, Offset and RGB_Channel
 * with new objects in its constructor, while Range stays null until assigned. The RGB channel
 * holder itself starts with all three channels unset.
 */
using Quaneno.Action.Gui.ActionComponent.ColorPreviewBar;
using System.Collections.Generic;
using System.Drawing;

namespace Quaneno.Action
{
    public class QColorRGB_Channel
    {
        public Core.IChannel R_Channel { get; set; }
        public Core.IChannel G_Channel { get; set; }
        public Core.IChannel B_Channel { get; set; }
    }

    public class QColorOffset
    {
        public double R { get; set; } = 1.0;
        public double G { get; set; } = 1.0;
        public double B { get; set; } = 1.0;
    }
    public class QColorRatio
    {
        public double R { get; set; } = 99;
        public double G { get; set; } = 99;
        public double B { get; set; } = 99;
    }

    public class QColorSettings
    {
        public QColorSettings()
        {
            Ratio = new QColorRatio();
            Offset = new QColorOffset();
            RGB_Channel = new QColorRGB_Channel();
        }

        public bool Loop { get; set; } = false;
        public double TimeBase { get; set; } = 1.0;
        public Gui.ActionComponent.Range Range { get; set; } = null;
        public QColorRatio Ratio { get; set; } = null;
        public QColorOffset Offset { get; set; } = null;
        public QColorRGB_Channel RGB_Channel { get; set; } = null;
    }

    public class QColor
    {
        /// <summary>
        /// The constructor fills CustomColors with this many default Color entries, so a new QColor
        /// has a 32-slot palette rather than an empty list.
        /// </summary>
        readonly int customColorLimit = 32;
        public string Name { get; set; } = string.Empty;
        public string Text { get; set; } = string.Empty;
        public QColor()
        {
            Settings = new QColorSettings();

            ColorMarks = [];
            CustomColors = [];

            for (int i = 0; i < customColorLimit; i++)
            {
                CustomColors.Add(new Color());
            }
        }

        public QColorSettings Settings { get; set; }
        public List<IColorMark> ColorMarks { get; set; }
        public List<Color> CustomColors { get; set; }
    }
}
