/*
 * Draws a triangle wave between a low and a high level over the start–end range. Serialize reads
 * the peak offset MaxSample, the levels, a frequency split into a whole part and a hundredths
 * part, the invert flag and the shift. CalculateSignal places one low node and one high node per
 * period and trims them to the range as the sine action does. It then tags the samples INVERT or
 * lets AlgorithmUtil derive blocks from the nodes, and merges the nodes through AddNodesRange.
 */
using Quaneno.Audio.Telrevan;
using Quaneno.Util;
using Quaneno.Quick_IO.Core.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.Quick_IO.Core
{
    class TriangleCurveDaltazaAction : AbstractDaltazaAction
    {
        public override DaltazaActionType Type { get { return DaltazaActionType.TriangleCurve; } }
        public int MaxSample { get; private set; }
        public byte HighLevel { get; private set; }
        public byte LowLevel { get; private set; }
        internal double Frequency { get; private set; }
        public int ShiftPosition { get; private set; }

        public override void CalculateSignal(short[] sampleDatas, int sampleRate, TelrevanSync sync, short key, List<IDaltazaAction> groupInformation, List<byte[]> groups)
        {
            int max = (int)sync.DataTurningPoints[sync.DataTurningPoints.Count - 1].Sample + 1;

            // This is the period in samples, held to at least 2. A frequency of 0 gives an
            // infinite period; the count below then comes out NaN, which Convert.ToInt32 rejects
            // with an OverflowException.
            double cycle = sampleRate / Frequency;
            if (cycle < 2)
            {
                cycle = 2;
            }

            List<TelrevanNode> nodes = new List<TelrevanNode>();
            // The number of periods needed to cover the range plus one, so the last period reaches
            // past EndAddress before trimming: Start 0, End 99, shift 0 and cycle 10 give
            // ceiling(109 / 10) = 11.
            int feature = Convert.ToInt32(Math.Ceiling((EndAddress + ShiftPosition + cycle - StartAddress) / cycle));
            for (double i = 0; i < feature; i++)
            {
                // Each period start is rounded from Start + i·cycle rather than summed step by
                // step, so a fractional cycle does not drift: a cycle of 2.5 gives starts 0, 3, 5,
                // 8 and 10.
                long item = Convert.ToInt64(Math.Round(StartAddress + i * cycle, MidpointRounding.AwayFromZero));
                long next = Convert.ToInt64(Math.Round(StartAddress + (i + 1) * cycle, MidpointRounding.AwayFromZero));

                nodes.Add(new TelrevanNode(item - ShiftPosition, (int)CalculateValue(LowLevel)));
                // The rise lasts MaxSample samples and the fall runs to the next period's low
                // node; only the last period adds that closing low node itself.
                nodes.Add(new TelrevanNode(item + MaxSample - ShiftPosition, (int)CalculateValue(HighLevel)));
                if (i == feature - 1) { nodes.Add(new TelrevanNode(next - ShiftPosition, (int)CalculateValue(LowLevel))); }
            }

            List<TelrevanNode> nodeCache = new List<TelrevanNode>();
            // As in the sine action, the nodes are cut to StartAddress through EndAddress, with
            // end nodes set to the curve's level at those samples.
            if (ShiftPosition != 0)
            {
                short value = AlgorithmUtil.GetData(nodes, StartAddress,limit: true);
                nodes.Insert(0, new TelrevanNode(StartAddress, value));
                nodeCache.Clear();
                nodeCache.AddRange(from node in nodes where node.Sample >= StartAddress select node);
                nodes.Clear();
                nodes.AddRange(nodeCache);
            }
            if (nodes[nodes.Count - 1].Sample != EndAddress)
            {
                nodes.Add(new TelrevanNode(EndAddress, AlgorithmUtil.GetData(nodes, EndAddress,limit: true)));
                nodeCache.Clear();
                nodeCache.AddRange(from node in nodes where node.Sample <= EndAddress select node);
                nodes.Clear();
                nodes.AddRange(nodeCache);
            }

            if (this.Invert)
            {
                NormalSignalActionBlock block = new NormalSignalActionBlock(LevelType.INVERT, StartAddress, EndAddress);
                for (int i = StartAddress; i <= EndAddress && i < max; i++) { sync.SignalActionData[i] = block; }
            }
            else
            {
                AlgorithmUtil.SignalActionDataChange(sync, nodes);
            }
            AddNodesRange(sync, max, nodes);
        }
        public override void Serialize(BinaryReader binaryReader)
        {
            base.Serialize(binaryReader);

            binaryReader.ReadByte();
            this.MaxSample = binaryReader.ReadInt32();
            this.HighLevel = binaryReader.ReadByte();
            this.LowLevel = binaryReader.ReadByte();
            this.Frequency = binaryReader.ReadUInt16();
            this.Frequency += binaryReader.ReadUInt16() / 100.00;
            binaryReader.ReadByte();
            this.Invert = binaryReader.ReadByte() != 0;
            this.ShiftPosition = binaryReader.ReadInt32();
        }
        public override string ToString()
        {
            List<string> lines = new List<string>
            {
                string.Format("    Frequency : {0}",this.Frequency),
                string.Format("    Max Sample : {0}",this.MaxSample),
                string.Format("    High Level : {0}", this.HighLevel),
                string.Format("    Low Level : {0}", this.LowLevel),
                string.Format("    Shift Position : {0},0x{1:X8}", this.ShiftPosition,this.ShiftPosition),
                string.Format("    Invert : {0}", this.Invert),
            };
            return base.ToString() + "\n" + string.Join("\n", lines);
        }
    }
}
