/*
 * Draws a sine wave between a low and a high level over the start–end range, with an optional
 * phase shift in samples. Serialize reads the levels, a frequency split into a whole part and a
 * hundredths part, the invert flag and the shift. CalculateSignal samples the wave with one node
 * per sample. It then trims the nodes to exactly StartAddress through EndAddress, taking the end
 * nodes from the curve. Finally it either tags the range INVERT or lets AlgorithmUtil derive
 * blocks from the nodes, and merges the nodes through AddNodesRange.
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
    class SinCurveDaltazaAction : AbstractDaltazaAction
    {
        public override DaltazaActionType Type { get { return DaltazaActionType.SinCurve; } }
        public byte HighLevel { get; private set; }
        public byte LowLevel { get; private set; }
        internal double Frequency { get; private set; }
        public int ShiftPosition { get; private set; }

        public override void CalculateSignal(short[] sampleDatas, int sampleRate, TelrevanSync sync, short key, List<IDaltazaAction> groupInformation, List<byte[]> groups)
        {
            int max = (int)sync.DataTurningPoints[sync.DataTurningPoints.Count - 1].Sample + 1;
            List<TelrevanNode> nodes = new List<TelrevanNode>();

            #region Format Nodes
            // The wave starts at phase 0 on sample StartAddress − ShiftPosition and runs to
            // EndAddress, so a positive shift starts it earlier. With Frequency 1, sampleRate 4
            // and levels 0 and 255 (0% and 100%), i = 0, 1, 2, 3 give 50, 100, 50 and 0.
            for (int i = 0; i < EndAddress - StartAddress + 1 + ShiftPosition; i++)
            {
                double value = (Math.Sin(2 * Math.PI * Frequency * i / sampleRate) + 1) / 2 * (CalculateValue(HighLevel) - CalculateValue(LowLevel)) + CalculateValue(LowLevel);
                AlgorithmUtil.SetNodes(nodes, i + StartAddress - ShiftPosition, Convert.ToByte(Math.Round(value, MidpointRounding.AwayFromZero)));
            }
            List<TelrevanNode> nodeCache = new List<TelrevanNode>();
            // Nodes before StartAddress, which a shift produces, are dropped, and a node holding
            // the curve's level at StartAddress is put first so that the cut begins on the curve.
            if (ShiftPosition != 0)
            {
                short value = AlgorithmUtil.GetData(nodes, StartAddress, limit: true);
                nodes.Insert(0, new TelrevanNode(StartAddress, value));
                nodeCache.Clear();
                nodeCache.AddRange(from node in nodes where node.Sample >= StartAddress select node);
                nodes.Clear();
                nodes.AddRange(nodeCache);
            }
            // Closes the curve on EndAddress with the level it has there and drops any node beyond
            // it.
            if (nodes[nodes.Count - 1].Sample != EndAddress)
            {
                nodes.Add(new TelrevanNode(EndAddress, AlgorithmUtil.GetData(nodes, EndAddress, limit: true)));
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
            #endregion
        }
        public override void Serialize(BinaryReader binaryReader)
        {
            base.Serialize(binaryReader);

            binaryReader.ReadByte();  //占位符
            this.HighLevel = binaryReader.ReadByte();
            this.LowLevel = binaryReader.ReadByte();
            this.Frequency = binaryReader.ReadUInt16();
            // The frequency is a whole part plus a hundredths part: 50 followed by 25 gives 50.25.
            this.Frequency += binaryReader.ReadUInt16() / 100.00;
            binaryReader.ReadByte();  //占位符
            this.Invert = binaryReader.ReadByte() != 00;
            this.ShiftPosition = binaryReader.ReadInt32();
        }

        public override string ToString()
        {
            List<string> lines = new List<string>
            {
                string.Format("    Frequency : {0}",this.Frequency),
                string.Format("    High Level : {0}", this.HighLevel),
                string.Format("    Low Level : {0}", this.LowLevel),
                string.Format("    Shift Position : {0},0x{1:X8}", this.ShiftPosition,this.ShiftPosition),
                string.Format("    Invert : {0}", this.Invert),
            };
            return base.ToString() + "\n" + string.Join("\n", lines);
        }
    }
}
