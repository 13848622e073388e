/*
 * Colour action driven by a track of timed RGB points. It reads the same record layout as the
 * envelope colour action, and CalculateSignal turns the points into signal nodes for whichever
 * output channel the key names. When the key matches one of the R, G or B channel indexes, that
 * colour component of every point becomes a node. One shared colour block then fills the sync's
 * action slots across the fixed range, and the nodes are added to the sync. A key matching no
 * channel leaves the sync untouched.
 */
using Quaneno.Audio.Telrevan;
using Quaneno.Quick_IO.Core.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media;

namespace Quaneno.Quick_IO.Core
{
    class ColorFlyerByTrackGeneralplusAction : AbstractMultiGeneralplusAction
    {
        /// <inheritdoc />
        public override MultiGeneralplusActionType Type => MultiGeneralplusActionType.ColorFlyerByTrack;
        /// <summary>
        /// Zero-based output channel indexes for R, G and B, in that order.
        /// </summary>
        internal Tuple<ushort, ushort, ushort> ChannelIndexs { get; private set; }

        /// <summary>
        /// Each entry holds a sample address and the R, G and B values for that point.
        /// </summary>
        internal List<Tuple<int, ushort, ushort, ushort>> Points { get; private set; } = new List<Tuple<int, ushort, ushort, ushort>>();


        /// <inheritdoc />
        public override void Serialize(BinaryReader binaryReader)
        {
            base.Serialize(binaryReader);
            // Four bytes between the header and the channel indexes are skipped unread.
            binaryReader.ReadBytes(4);
            ChannelIndexs = new Tuple<ushort, ushort, ushort>(binaryReader.ReadUInt16(), binaryReader.ReadUInt16(), binaryReader.ReadUInt16());
            var count = binaryReader.ReadUInt16();
            Points.Clear();
            for (var i = 0u; i < count; i++)
            {
                Points.Add(new Tuple<int, ushort, ushort, ushort>(binaryReader.ReadInt32(), binaryReader.ReadUInt16(), binaryReader.ReadUInt16(), binaryReader.ReadUInt16()));
                // Four trailing bytes end every point, so each point takes 14 bytes in all.
                binaryReader.ReadBytes(4);
            }
        }
        /// <inheritdoc />
        public override string ToString()
        {
            var info = new List<string>
            {
                $"    R: IO{ChannelIndexs.Item1 + 1}",
                $"    G: IO{ChannelIndexs.Item2 + 1}",
                $"    B: IO{ChannelIndexs.Item3 + 1}",
                $"    Points : {Points.Count}",
            };
            foreach (var point in Points)
                info.Add($"        Adderess : {point.Item1},0x{point.Item1:X8}, R : {point.Item2},0x{point.Item2:X2}, G : {point.Item3},0x{point.Item3:X2}, B : {point.Item4},0x{point.Item4:X2}");

            return base.ToString() + "\n" + string.Join("\n", info);
        }

        /// <inheritdoc />
        public override object Clone()
        {
            var action = (ColorFlyerByTrackGeneralplusAction)base.Clone();
            // Points gets its own list, so changes to one copy's list do not show in the other.
            action.Points = new List<Tuple<int, ushort, ushort, ushort>>(Points);
            return action;
        }

        /// <inheritdoc />
        public override void CalculateSignal(short[] sampleDatas, int sampleRate, TelrevanSync sync, short key)
        {
            // Timeline length is the last turning point's sample plus one, so DataTurningPoints
            // must hold at least one entry.
            var totalLength = (int)sync.DataTurningPoints[sync.DataTurningPoints.Count - 1].Sample + 1;
            var nodes = new List<TelrevanNode>();
            // These checks are not exclusive: if two channels share the key's index, nodes for
            // both components are appended, one sequence after the other.
            if (ChannelIndexs.Item1 == key)
            {
                for (var i = 0; i < Points.Count; i++)
                {
                    nodes.Add(new TelrevanNode(Points[i].Item1, GeneralplusFileManager.CalculateValue(this, Points[i].Item2)));
                }
            }
            if (ChannelIndexs.Item2 == key)
            {
                for (var i = 0; i < Points.Count; i++)
                {
                    nodes.Add(new TelrevanNode(Points[i].Item1, GeneralplusFileManager.CalculateValue(this, Points[i].Item3)));
                }
            }

            if (ChannelIndexs.Item3 == key)
            {
                for (var i = 0; i < Points.Count; i++)
                {
                    nodes.Add(new TelrevanNode(Points[i].Item1, GeneralplusFileManager.CalculateValue(this, Points[i].Item4)));
                }
            }

            // With no matching channel, nothing is written to the sync.
            if (nodes.Count != 0)
            {
                var startAndEndInfo = GeneralplusFileManager.FixNodes(this, nodes, totalLength);
                var points = new List<TelrevanColorPoint>();
                foreach (var point in Points)
                {
                    // Each point carries its RGB colour and the same colour in the hue, saturation
                    // and lightness form that RGBToHSL returns.
                    var color = RGBToHSL((byte)point.Item2, (byte)point.Item3, (byte)point.Item4);
                    points.Add(new TelrevanColorPoint(point.Item1, System.Drawing.Color.FromArgb(point.Item2, point.Item3, point.Item4),
                        System.Drawing.Color.FromArgb(color.R, color.G, color.B), false));
                }


                // If two channels share an index, the later entry replaces the earlier one.
                // The map is never read afterwards.
                var fileIndex = new Dictionary<int, string>()
                {
                    [ChannelIndexs.Item1] = "R",
                    [ChannelIndexs.Item2] = "G",
                    [ChannelIndexs.Item3] = "B",
                }.OrderBy(data => data.Key).ToDictionary(item => item.Key, item => item.Value);
                var tracks = new List<int>() { ChannelIndexs.Item1, ChannelIndexs.Item2, ChannelIndexs.Item3 };
                tracks.Sort();
                // Sorted channel indexes become bytes clamped at 255, so channels (5, 2, 9) give
                // tracks [2, 5, 9]; the colour passed in is 0, 0, 0.
                var action = new QColorTakeTurnSignalActionBlock(startAndEndInfo.Item1, startAndEndInfo.Item2, new byte[] { 0, 0, 0 }, ColorType.RGB, points, tracks.Select(index => index <= 255 ? (byte)index : (byte)255).ToArray());
                // The one block instance fills every slot in the inclusive range that FixNodes
                // returned.
                for (var i = startAndEndInfo.Item1; i <= startAndEndInfo.Item2; i++)
                {
                    sync.SignalActionData[i] = action;
                }
                GeneralplusFileManager.AddNodesRange(this, sync, totalLength, nodes);
            }
        }
        /// <summary>
        /// 將RGB色彩轉換為HSL數值
        /// </summary>
        private static Color RGBToHSL(byte r, byte g, byte b)
        {
            // GetHue returns degrees from 0 to 360, while GetSaturation and GetBrightness return 0
            // to 1. Hue is scaled to 0-239 and the other two to 0-240, so pure red (255, 0, 0)
            // gives hue 0, saturation 240 and lightness 120.
            var drawingColor = System.Drawing.Color.FromArgb(r, g, b);
            // The result is held in a WPF Color only as three bytes: R holds hue, G holds
            // saturation and B holds lightness.
            return new Color()
            {
                R = Convert.ToByte(Math.Round(drawingColor.GetHue() / 360d * 239d, MidpointRounding.AwayFromZero)),
                G = Convert.ToByte(Math.Round(drawingColor.GetSaturation() * 240d, MidpointRounding.AwayFromZero)),
                B = Convert.ToByte(Math.Round(drawingColor.GetBrightness() * 240d, MidpointRounding.AwayFromZero)),
            };
        }
    }
}
