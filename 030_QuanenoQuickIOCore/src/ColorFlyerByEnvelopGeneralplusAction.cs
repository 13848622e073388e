/*
 * Reads a colour action record that maps R, G and B to three output channels and holds a list of
 * timed colour points. It formats the record as text and clones it with its own point list.
 */
using Quaneno.Audio.Telrevan;
using Quaneno.Quick_IO.Core.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.Quick_IO.Core
{
    class ColorFlyerByEnvelopGeneralplusAction : AbstractMultiGeneralplusAction
    {
        /// <inheritdoc />
        public override MultiGeneralplusActionType Type => MultiGeneralplusActionType.ColorFlyerByEnvelop;

        internal Tuple<ushort, ushort, ushort> ChannelIndexs { get; private set; }

        internal List<Tuple<int, ushort, ushort, ushort>> Points { get; private set; } = new List<Tuple<int, ushort, ushort, ushort>>();


        /// <inheritdoc />
        public override void Serialize(BinaryReader binaryReader)
        {
            base.Serialize(binaryReader);
            binaryReader.ReadBytes(4);
            // Channel indexes are zero-based and read in R, G, B order.
            ChannelIndexs = new Tuple<ushort, ushort, ushort>(binaryReader.ReadUInt16(), binaryReader.ReadUInt16(), binaryReader.ReadUInt16());
            // A count of zero leaves Points empty, and Clear keeps repeated reads from piling up
            // points.
            var count = binaryReader.ReadUInt16();
            Points.Clear();
            for (var i = 0u; i < count; i++)
            {
                // Each point is an Int32 address and R, G, B values as UInt16, followed by four
                // skipped bytes, 14 bytes per point.
                Points.Add(new Tuple<int, ushort, ushort, ushort>(binaryReader.ReadInt32(), binaryReader.ReadUInt16(), binaryReader.ReadUInt16(), binaryReader.ReadUInt16()));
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
        public override void CalculateSignal(short[] sampleDatas, int sampleRate, TelrevanSync sync, short key)
        {
        }
        /// <inheritdoc />
        public override object Clone()
        {
            var action = (ColorFlyerByEnvelopGeneralplusAction)base.Clone();
            // A fresh list keeps the clone's points separate. The tuples inside are immutable, so
            // sharing them cannot let one copy change the other.
            action.Points = new List<Tuple<int, ushort, ushort, ushort>>(Points);
            return action;
        }
    }
}
