/*
 * Builds colour-change nodes over time for one channel of an RGB group and attaches a colour block
 * to each sample in range. Points are keyed by absolute sample address and become nodes directly,
 * with no amplitude rescaling. Each call uses the R, G or B component picked by the key's position
 * in ChannelIndexes. Without Invert, the first call creates a QColorTakeTurnSignalActionBlock that
 * carries every point, and later calls on the same instance reuse it. With Invert, an INVERT block
 * is used instead.
 */
using Quaneno.Audio.Telrevan;
using Quaneno.Quick_IO.Core.Util;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

namespace Quaneno.Quick_IO.Core
{
    internal class ColorFlyerDaltazaGroupAction : AbstractDaltazaAction
    {
        public byte[] ChannelIndexes { get; private set; } = new byte[3];
        public Dictionary<int, Tuple<Color, bool>> ColorPoints { get; private set; } = new Dictionary<int, Tuple<Color, bool>>(); //Item1 為 Color , Item2 為 IsGradual
        /// <summary>
        /// Caches the colour block from the first non-inverted call, so the calls for all three
        /// channel keys assign one shared instance. Clone copies this reference as well.
        /// </summary>
        private ISignalActionBlock BLOCK = null;

        public override DaltazaActionType Type => DaltazaActionType.ColorFlyer;

        public override void CalculateSignal(short[] sampleDatas, int sampleRate, TelrevanSync sync, short key, List<IDaltazaAction> groupInformation, List<byte[]> groups)
        {
            if (key > 0xFF)
                return;
            var sortChannelIndexes = ChannelIndexes.ToList();
            int groupIndex = sortChannelIndexes.IndexOf((byte)key);
            if (groupIndex == -1)
                return;
            if (!groups.Contains(ChannelIndexes))
                groups.Add(ChannelIndexes);
            // Tints the sync pure red, green or blue according to the key's slot.
            sync.Color = groupIndex == 0 ? Color.FromArgb(0xFF, 0, 0) : groupIndex == 1 ? Color.FromArgb(0, 0xFF, 0) : Color.FromArgb(0, 0, 0xFF);
            var points = ColorPoints.Select(item => new Tuple<int, Color, bool>(item.Key, item.Value.Item1, item.Value.Item2)).ToList();
            var syncCount = (int)sync.DataTurningPoints[sync.DataTurningPoints.Count - 1].Sample + 1;
            var nodes = new List<TelrevanNode>();
            for (var i = 0; i < points.Count; i++)
            {
                var point = points[i];
                var index = groupIndex == 0 ? point.Item2.R : groupIndex == 1 ? point.Item2.G : point.Item2.B;
                if (Invert)
                    index = (byte)(byte.MaxValue - index);
                AlgorithmUtil.SetNodes(nodes, point.Item1, CalculateValue(index));
                // A non-gradual point repeats its value one sample before the next point's
                // address, so its span ends on its own level.
                if (!point.Item3 && i + 1 < points.Count)
                    AlgorithmUtil.SetNodes(nodes, points[i + 1].Item1 - 1, CalculateValue(index));
            }
            ISignalActionBlock currentBlock;
            if (Invert)
            {
                currentBlock = new NormalSignalActionBlock(LevelType.INVERT, StartAddress, EndAddress);
            }
            else
            {
                // With duplicate channel indexes the later name replaces the earlier one.
                var dictionary = new Dictionary<int, string> { [ChannelIndexes[0]] = "R", [ChannelIndexes[1]] = "G", [ChannelIndexes[2]] = "B" };
                // Sorting puts the letters in ascending channel order. For example, ChannelIndexes
                // {5, 2, 9} maps 5→R, 2→G and 9→B; sorted as 2, 5, 9, this gives the name "GRB".
                sortChannelIndexes.Sort();
                string eventName = string.Empty;
                foreach (var item in sortChannelIndexes)
                    eventName += dictionary[item];
                var type = ColorType.RGB;
                // A name that is not a ColorType member leaves the type at RGB.
                if (Enum.TryParse(eventName, out ColorType colorType))
                    type = colorType;
                var colors = new List<TelrevanColorPoint>();
                foreach (var sample in points)
                    colors.Add(new TelrevanColorPoint(sample.Item1 - StartAddress, sample.Item2, RGBToHSL(sample.Item2.R, sample.Item2.G, sample.Item2.B), sample.Item3));
                // When BLOCK is already set, the type and colours just computed are not used.
                currentBlock = BLOCK ?? new QColorTakeTurnSignalActionBlock(StartAddress, EndAddress, new byte[] { 0, 0, 0 }, type, colors, sortChannelIndexes.ToArray());
                BLOCK = currentBlock;
            }
            for(int i = StartAddress; i <= EndAddress && i < syncCount; i++)
                sync.SignalActionData[i] = currentBlock;
            // These nodes keep absolute sample addresses.
            AddNodesRange(sync, syncCount, nodes);
        }

        /// <summary>
        /// Packs hue scaled to 0–239, and saturation and lightness scaled to 0–240, into the R, G
        /// and B of a Color. For example, pure red (255, 0, 0) gives 0, 240, 120.
        /// </summary>
        static private Color RGBToHSL(byte r, byte g, byte b)
        {
            Color color = Color.FromArgb(r, g, b);
            return Color.FromArgb(
                Convert.ToByte(Math.Round((color.GetHue()) / 360d * 239d)),
                Convert.ToByte(Math.Round(color.GetSaturation() * 240d, MidpointRounding.AwayFromZero)),
                Convert.ToByte(Math.Round(color.GetBrightness() * 240d, MidpointRounding.AwayFromZero)));
        }

        public override void Serialize(BinaryReader binaryReader)
        {
            this.ColorPoints.Clear();
            base.Serialize(binaryReader);
            // Layout after the base fields: three channel bytes, one skipped byte and a UInt16
            // point count. Each point then has an Int32 address, R, G, B and a gradual byte, and a
            // final byte holds the invert flag.
            this.ChannelIndexes = binaryReader.ReadBytes(3);
            binaryReader.ReadByte();
            var pointCount = binaryReader.ReadUInt16();
            for (int i = 0; i < pointCount; i++)
            {
                var index = binaryReader.ReadInt32();
                var color = Color.FromArgb(binaryReader.ReadByte(), binaryReader.ReadByte(), binaryReader.ReadByte());
                var isGradual = binaryReader.ReadByte() != 0;
                ColorPoints.Add(index, new Tuple<Color, bool>(color, isGradual));
            }
            this.Invert = binaryReader.ReadByte() != 0;
        }

        public override string ToString()
        {
            List<string> info = new List<string>
            {
                $"    Channel : ({string.Join(",", ChannelIndexes)})",
                $"    Point Count : {ColorPoints.Count}",
                $"    Point : {string.Join(",", ColorPoints.Select(point => $"(Sample:{point.Key}:0x{point.Key:X8}, Gradual:{point.Value.Item2}, Color:{point.Value.Item1.R},{point.Value.Item1.G},{point.Value.Item1.B}:0x{point.Value.Item1.R:X2},0x{point.Value.Item1.G:X2},0x{point.Value.Item1.B:X2})"))}",
                $"    Invert : {Invert}"
            };
            return base.ToString() + "\n" + string.Join("\n", info);
        }

        public override object Clone()
        {
            // The copy keeps the same ChannelIndexes array and cached BLOCK as the original; only
            // the point dictionary is new.
            ColorFlyerDaltazaGroupAction action = (ColorFlyerDaltazaGroupAction)this.MemberwiseClone();
            action.ColorPoints = ColorPoints.ToDictionary(item => item.Key, item => item.Value);
            return action;
        }
    }
}
