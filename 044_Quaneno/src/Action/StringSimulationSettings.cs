/*
 * Describes a layout of light strings to simulate. StringSimulationSettings holds a background
 * string and a list of SimulationString shapes, and each subclass adds the points and light counts
 * for one shape, with default geometry. LightConfig holds one light's action name, color, IsRgb
 * flag and R, G and B strings, and Clone copies it. Prop keeps a named shape as a point list, and
 * PropGroup groups props by name. Apart from Clone, every type here is data only.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Quaneno.Action
{
    public class StringSimulationSettings
    {
        public string Background { get; set; } = string.Empty;
        public List<SimulationString> SimulationStrings { get; set; } = [];

        public StringSimulationSettings()
        {
        }
    }

    public class LightConfig
    {
        public bool IsRgb { get; set; } = false;
        public string Action { get; set; } = string.Empty;
        public Color Color { get; set; } = Color.Red;

        public string R { get; set; } = string.Empty;
        public string G { get; set; } = string.Empty;
        public string B { get; set; } = string.Empty;
        public LightConfig() { }

        /// <summary>
        /// Builds a new instance field by field; the strings are shared, which is harmless because
        /// they are immutable. The color is rebuilt from its ARGB bytes, so a named color loses its
        /// name: cloning Color.Red gives a Color with A=255, R=255, G=0 and B=0 that does not
        /// compare equal to Color.Red, though it draws the same.
        /// </summary>
        public LightConfig Clone()
        {
            LightConfig lightConfig = new()
            {
                IsRgb = this.IsRgb,
                Action = this.Action,
                Color = Color.FromArgb(Color.A, Color.R, Color.G, Color.B),
                R = R,
                G = G,
                B = B
            };
            return lightConfig;
        }
    }

    public class SimulationString
    {
        public int Id { get; set; } = 0;
        public string Name { get; set; } = string.Empty;
        /// <summary>
        /// Point and Size defaults convert implicitly to PointF and SizeF, giving a location of (0,
        /// 0), a 0 by 0 size and a 7 by 7 light ellipse.
        /// </summary>
        public PointF Location { get; set; } = new Point(0, 0);
        public SizeF Size { get; set; } = new Size(0, 0);
        public SizeF LightEllipseSize { get; set; } = new Size(7, 7);

        public bool IsSelected { get; set; } = false;

        /// <summary>
        /// LightConfigs starts null, unlike the empty lists elsewhere in this file, so code must
        /// assign a list before adding to it.
        /// </summary>
        public List<LightConfig> LightConfigs { get; set; } = null;
    }

    /// <summary>
    /// Adds nothing to the base class; the type alone marks the shape.
    /// </summary>
    public class SingleLightSimulationString : SimulationString
    {
    }

    public class EllipseSimulationString : SimulationString
    {
        /// <summary>
        /// Default bounds form a 60 by 60 square, with LightCount 10.
        /// </summary>
        public PointF TopLeft { get; set; } = new(0.0f, 0.0f);
        public PointF BottomRight { get; set; } = new(60.0f, 60.0f);
        public int LightCount { get; set; } = 10;
        /// <summary>
        /// XyRotation is an int here and in StarSimulationString but a double in
        /// StarBurstSimulationString, so values shared between them may need converting.
        /// </summary>
        public int XyRotation { get; set; } = 0;
    }

    public class LightStringSimulationString : SimulationString
    {
        public int LightCount { get; set; } = 5;
        /// <summary>
        /// Both endpoints default to the origin, so a new string spans zero length until they are
        /// set.
        /// </summary>
        public PointF Point1 { get; set; } = new PointF(0.0f, 0.0f);
        public PointF Point2 { get; set; } = new PointF(0.0f, 0.0f);
    }
    public class TriangleSimulationString : SimulationString
    {
        public int String1LightCount { get; set; } = 6;
        public int String2LightCount { get; set; } = 6;
        public int String3LightCount { get; set; } = 6;
        /// <summary>
        /// The default corners place the apex at (20, 0), midway over a base running from (0, 40)
        /// to (40, 40), so the triangle is 40 wide and 40 high.
        /// </summary>
        public PointF Point1 { get; set; } = new PointF(20.0f, 0.0f);
        public PointF Point2 { get; set; } = new PointF(40.0f, 40.0f);
        public PointF Point3 { get; set; } = new PointF(0.0f, 40.0f);
    }

    public class RectangleSimulationString : SimulationString
    {
        /// <summary>
        /// Direction is free text, not an enum, so comparisons depend on the exact string
        /// "Clockwise", which is also used by StarSimulationString and StarBurstSimulationString.
        /// </summary>
        public string Direction { get; set; } = "Clockwise";
        public int LeftLightCount { get; set; } = 5;
        public int TopLightCount { get; set; } = 5;
        public int RightLightCount { get; set; } = 5;
        public int BottomLightCount { get; set; } = 5;
        /// <summary>
        /// The four corners default to a 60 by 60 square, with a count of five lights for each
        /// side.
        /// </summary>
        public PointF BottomLeft { get; set; } = new PointF(0.0f, 60.0f);
        public PointF BottomRight { get; set; } = new PointF(60.0f, 60.0f);
        public PointF TopLeft { get; set; } = new PointF(0.0f, 0);
        public PointF TopRight { get; set; } = new PointF(60.0f, 0.0f);

    }

    public class MultiPointStringSimulationString : SimulationString
    {
        public int LightCount { get; set; } = 5;
        public List<PointF> Points { get; set; } = new List<PointF>();

    }
    public class ArchSimulationString : SimulationString
    {
        public PointF TopLeft { get; set; } = new PointF(0.0f, 0.0f);
        public PointF BottomRight { get; set; } = new PointF(60.0f, 60.0f);
        public int LightCount { get; set; } = 6;
    }

    public class CandyCaneSimulationString : SimulationString
    {
        /// <summary>
        /// ArchStart (0, 10) lies inside the 40 by 40 default bounds running from TopLeft to
        /// BottomRight.
        /// </summary>
        public PointF ArchStart { get; set; } = new PointF(0.0f, 10.0f);
        public PointF BottomRight { get; set; } = new PointF(40.0f, 40.0f);
        public PointF TopLeft { get; set; } = new PointF(0.0f, 0.0f);
        public int ArchLightCount { get; set; } = 5;
        public int LineLightCount { get; set; } = 6;
    }

    public class StarSimulationString : SimulationString
    {
        public int InsideSize { get; set; } = 40;
        public int LightCount { get; set; } = 30;
        public int StarPoints { get; set; } = 5;
        public string StringDirection { get; set; } = "Clockwise";
        public int XyRotation { get; set; } = 0;

        public PointF TopLeft { get; set; } = new PointF(0.0f, 0.0f);
        public PointF BottomRight { get; set; } = new PointF(60.0f, 0.0f);
    }

    public class NetSimulationString : SimulationString
    {
        public int LightSpacing { get; set; } = 30;

        public PointF BottomLeft { get; set; } = new PointF(0.0f, 60.0f);
        public PointF BottomRight { get; set; } = new PointF(60.0f, 60.0f);
        public PointF TopLeft { get; set; } = new PointF(0.0f, 0.0f);
        public PointF TopRight { get; set; } = new PointF(60.0f, 0.0f);
    }

    public class MegaTreeSimulationString : SimulationString
    {
        /// <summary>
        /// The defaults describe 6 strings of 4 lights each, spread over the full 360 degrees
        /// inside 100 by 100 bounds.
        /// </summary>
        public int BaseHeight { get; set; } = 40;
        public int DegreeOffset { get; set; } = 0;
        public int LightsPerString { get; set; } = 4;
        public int StringCount { get; set; } = 6;
        public int StringCoverageDegrees { get; set; } = 360;
        public int TopHeight { get; set; } = 15;
        public int TopWidth { get; set; } = 30;
        public PointF TopLeft { get; set; } = new PointF(0.0f, 0.0f);
        public PointF BottomRight { get; set; } = new PointF(100.0f, 100.0f);
    }

    public class PixelGridSimulationString : SimulationString
    {
        public int LightsPerString { get; set; } = 6;
        public int StringCount { get; set; } = 4;
        /// <summary>
        /// StringOrientation is a string. The default is "Vertical", with 4 strings of 6 lights in
        /// a 60 by 60 box.
        /// </summary>
        public string StringOrientation { get; set; } = "Vertical";
        public PointF BottomRight { get; set; } = new PointF(60.0f, 60.0f);
        public PointF TopLeft { get; set; } = new PointF(0.0f, 0.0f);
    }
    public class StarBurstSimulationString : SimulationString
    {
        public string Direction { get; set; } = "Clockwise";
        public int InnerCircleSize { get; set; } = 0;
        public int LightCountPerSpoke { get; set; } = 6;
        public int StringCount { get; set; } = 8;
        public double XyRotation { get; set; } = 0.0;

        public PointF TopLeft { get; set; } = new PointF(0.0f, 0.0f);
        public PointF BottomRight { get; set; } = new PointF(100.0f, 100.0f);
    }

    public class IciclesSimulationString : SimulationString
    {
        public int IcicleCount { get; set; } = 5;
        public int LightsPerIcicle { get; set; } = 5;
        public int VerticalSpacing { get; set; } = 15;
        /// <summary>
        /// Both points default to y = 0, so the top line is horizontal and 60 long, with 5 icicles
        /// of 5 lights each.
        /// </summary>
        public PointF Point1 { get; set; } = new PointF(0.0f, 0.0f);
        public PointF Point2 { get; set; } = new PointF(60.0f, 0.0f);
    }
    public class MultiStringSimulationString : SimulationString
    {
        public int LightsPerLine { get; set; } = 10;
        public List<PointF> Points { get; set; } = new List<PointF>();
    }

    public class Prop
    {
        public string Name { get; set; } = string.Empty;
        public PointF Location { get; set; } = new PointF(0.0f, 0.0f);
        /// <summary>
        /// ShapePoints starts empty, so a new Prop has a location but no outline.
        /// </summary>
        public List<PointF> ShapePoints { get; set; } = [];
    }

    public class PropGroup
    {
        public string Name { get; set; } = string.Empty;
        public List<Prop> Props { get; set; } = [];
    }
}
