/*
 * Holds the simulated channels for a simulation in a list that starts empty. Each SimulatedChannel
 * starts with red color, RGB group "-", zero percentage and a PathCurve of two dots running from
 * (0, 0) to (100, 100).
 */
using Quaneno.Action.Core;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Quaneno.Action
{
    public class SimulatedChannel
    {
        public string Name { get; set; } = string.Empty;
        public string Label { get; set; } = string.Empty;
        public Color Color { get; set; } = Color.Red;
        public string RgbGroup { get; set; } = "-";
        public double Percentage { get; set; } = 0.0;
        public SimulatedChannel()
        {
            Curve = new PathCurve();
            List<IDot> dots = [
                new Dot(0.0, 0.0),
                new Dot(100.0, 100.0),
                ];
            Curve.PathDots = dots;
        }

        /// <summary>
        /// The parameters share the properties' names, so this. is needed to assign the properties
        /// rather than the parameters. This constructor builds the same two-dot curve as the
        /// parameterless one.
        /// </summary>
        public SimulatedChannel(string Name, string Label)
        {
            this.Name = Name;
            this.Label = Label;

            Curve = new PathCurve();
            List<IDot> dots = [
                new Dot(0.0, 0.0),
                new Dot(100.0, 100.0),
                ];
            Curve.PathDots = dots;
        }
        public ICurve Curve { get; set; }
    }

    public class SimulationSettings
    {
        public SimulationSettings()
        {
            SimulatedChannels = [];
        }

        public List<SimulatedChannel> SimulatedChannels { get; set; }
    }
}
