/*
 * Turns the loudness of each sample into a level for one colour channel, following an envelope of
 * colour points. Serialize loads three channel numbers and points keyed by address.
 * CalculateSignal runs once per channel key: it rescales the point addresses onto the 0–32768
 * amplitude range, builds nodes from the matching R, G or B component, then looks up each sample's
 * absolute amplitude in those nodes. The results go to the sync through AddNodesRange, and INVERT
 * blocks mark the range when Invert is set.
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
    internal class ColorEnvelopDaltazaGroupAction : AbstractDaltazaAction
    {
        /// <summary>
        /// The position of a key in this array (0, 1 or 2) picks the R, G or B component of every
        /// point.
        /// </summary>
        public byte[] ChannelIndexes { get; private set; } = new byte[3];
        public Dictionary<int, Tuple<Color, bool>> ColorPoints { get; private set; } = new Dictionary<int, Tuple<Color, bool>>(); //Item1 為 Color , Item2 為 IsGradual

        public override DaltazaActionType Type => DaltazaActionType.ColorEnvelop;

        public override void CalculateSignal(short[] sampleDatas, int sampleRate, TelrevanSync sync, short key, List<IDaltazaAction> groupInformation, List<byte[]> groups)
        {
            // Keys above 0xFF cannot be channel numbers here, and the byte cast below would
            // otherwise wrap them onto a low channel.
            if (key > 0xFF)
                return;
            int groupIndex = ChannelIndexes.ToList().IndexOf((byte)key);
            if (groupIndex == -1)
                return;
            // List<byte[]>.Contains compares array references, so this instance is registered once
            // however many channel keys reach it.
            if (!groups.Contains(ChannelIndexes))
                groups.Add(ChannelIndexes);
            sync.Color = groupIndex == 0 ? Color.FromArgb(0xFF, 0, 0) : groupIndex == 1 ? Color.FromArgb(0, 0xFF, 0) : Color.FromArgb(0, 0, 0xFF);
            var points = ColorPoints.Select(item => new Tuple<int, Color, bool>(item.Key - StartAddress, item.Value.Item1, item.Value.Item2)).ToList();
            var max = points.Max(item => item.Item1);
            // Offsets are scaled so that the farthest point lands on 32768 (-1 * short.MinValue).
            // For example, offsets 0, 50 and 100 become 0, 16384 and 32768.
            points = points.Select(item => new Tuple<int, Color, bool>(Convert.ToInt32(Math.Round(item.Item1 / (double)max * -1 * short.MinValue, MidpointRounding.AwayFromZero)), item.Item2, item.Item3)).ToList();
            // The last turning point bounds every write loop, so the list needs at least one
            // entry.
            var syncCount = (int)sync.DataTurningPoints[sync.DataTurningPoints.Count - 1].Sample + 1;
            var nodes = new List<TelrevanNode>();
            for (var i = 0; i < points.Count; i++)
            {
                var point = points[i];
                var index = groupIndex == 0 ? point.Item2.R : groupIndex == 1 ? point.Item2.G : point.Item2.B;
                if (Invert)
                    index = (byte)(byte.MaxValue - index);
                AlgorithmUtil.SetNodes(nodes, point.Item1, CalculateValue(index));
                // A non-gradual point repeats its value one position before the next point, so its
                // span ends on the same level it started with.
                if (!point.Item3 && i + 1 < points.Count)
                    AlgorithmUtil.SetNodes(nodes, points[i + 1].Item1 - 1, CalculateValue(index));
            }
            var result = new List<TelrevanNode>();
            for (int i = StartAddress; i <= EndAddress && i < syncCount; i++)
                AlgorithmUtil.SetNodes(result, i, (byte)AlgorithmUtil.GetData(nodes, Math.Abs((int)sampleDatas[i])));
            if (Invert)
            {
                var block = new NormalSignalActionBlock(LevelType.INVERT, StartAddress, EndAddress);
                for (int i = StartAddress; i <= EndAddress && i < syncCount; i++)
                    sync.SignalActionData[i] = block;
            }
            AddNodesRange(sync, syncCount, result);
        }

        public override void Serialize(BinaryReader binaryReader)
        {
            // Clearing first keeps a second read from hitting the duplicate-key exception of
            // Dictionary.Add. C# evaluates the three colour reads left to right, as R, G and B.
            this.ColorPoints.Clear();
            base.Serialize(binaryReader);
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
                $"    Point : {string.Join(",", ColorPoints.Select(point => $"(Count:{point.Key}:0x{point.Key:X8}, Gradual:{point.Value.Item2}, Color:{point.Value.Item1.R},{point.Value.Item1.G},{point.Value.Item1.B}:0x{point.Value.Item1.R:X2},0x{point.Value.Item1.G:X2},0x{point.Value.Item1.B:X2})"))}",
                $"    Invert : {Invert}"
            };
            return base.ToString() + "\n" + string.Join("\n", info);
        }

        public override object Clone()
        {
            // MemberwiseClone leaves ChannelIndexes shared with the original; only the point
            // dictionary is copied.
            ColorEnvelopDaltazaGroupAction action = (ColorEnvelopDaltazaGroupAction)this.MemberwiseClone();
            action.ColorPoints = ColorPoints.ToDictionary(item => item.Key, item => item.Value);
            return action;
        }
    }
}
