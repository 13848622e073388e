/*
 * Sets each sample in range to a high or low level depending on how many samples around it pass an
 * amplitude threshold. CalculateSignal counts loud samples in a window centred on each address and
 * turns that count test into nodes. It then marks the range with either an INVERT block or level
 * blocks that follow the node values, and passes the nodes to AddNodesRange.
 */
using Quaneno.Audio.Telrevan;
using Quaneno.Quick_IO.Core.Util;
using System;
using System.Collections.Generic;
using System.IO;

namespace Quaneno.Quick_IO.Core
{
    internal class EnergyCurveDaltazaAction : AbstractDaltazaAction
    {
        public ushort SamplePerGroupValue { get; private set; }
        public byte HighLevel { get; private set; }
        public byte LowLevel { get; private set; }
        public ushort Threshold { get; private set; }

        public override DaltazaActionType Type => DaltazaActionType.EnergyCurve;

        public override void CalculateSignal(short[] sampleDatas, int sampleRate, TelrevanSync sync, short key, List<IDaltazaAction> groupInformation, List<byte[]> groups)
        {
            var syncCount = (int)sync.DataTurningPoints[sync.DataTurningPoints.Count - 1].Sample + 1;
            var nodes = new List<TelrevanNode>();
            for (var i = StartAddress; i <= EndAddress; i++)
            {
                var loudCount = 0;
                var totalCount = 0;
                // The window starts SamplePerGroupValue/2 before i and holds exactly
                // SamplePerGroupValue positions. For example, a value of 5 covers i-2..i+2, and a
                // value of 4 covers i-2..i+1.
                var position = i - (SamplePerGroupValue / 2);
                for (; position < i + (SamplePerGroupValue / 2) + (SamplePerGroupValue % 2 == 0 ? 0 : 1) && position < sampleDatas.Length; position++)
                {
                    // Positions before 0 or past the end of the array are not counted, so windows
                    // near the edges have a smaller totalCount.
                    if (position >= 0)
                    {
                        totalCount++;
                        // A sample counts as loud when its magnitude is at least Threshold, on
                        // either side of zero.
                        if ((sampleDatas[position] >= Threshold || sampleDatas[position] <= -Threshold))
                            loudCount++;
                    }
                }
                // The high level needs more than a quarter of the counted samples, using integer
                // division. For example, with 10 counted, 10/4 is 2, so 3 loud samples are needed.
                // A window size of 0 leaves the window empty and gives the low level.
                AlgorithmUtil.SetNodes(nodes, i, loudCount > (totalCount / 4) ? CalculateValue(HighLevel) : CalculateValue(LowLevel));
            }
            if (Invert)
            {
                var block = new NormalSignalActionBlock(LevelType.INVERT, StartAddress, EndAddress);
                for (int i = StartAddress; i <= EndAddress && i < syncCount; i++)
                    sync.SignalActionData[i] = block;
            }
            else
            {
                LevelControlSignalActionBlock block = new LevelControlSignalActionBlock(0, StartAddress, EndAddress);
                for (int i = StartAddress; i <= EndAddress && i < syncCount; i++)
                {
                    byte data = Convert.ToByte(AlgorithmUtil.GetData(nodes, i));
                    // A new block starts only when the level changes, so each run of equal levels
                    // shares one instance. The first block starts at level 0.
                    if (block.Level != data)
                        block = new LevelControlSignalActionBlock(data, StartAddress, EndAddress);
                    sync.SignalActionData[i] = block;
                }
            }
            AddNodesRange(sync, syncCount, nodes);
        }

        public override void Serialize(BinaryReader binaryReader)
        {
            // Layout after the base fields: one skipped byte, a UInt16 window size, a UInt16
            // threshold, the invert byte, then the high and low levels.
            base.Serialize(binaryReader);
            binaryReader.ReadByte();
            this.SamplePerGroupValue = binaryReader.ReadUInt16();
            this.Threshold = binaryReader.ReadUInt16();
            this.Invert = binaryReader.ReadByte() != 0;
            this.HighLevel = binaryReader.ReadByte();
            this.LowLevel = binaryReader.ReadByte();
        }

        public override string ToString()
        {
            List<string> info = new List<string>
            {
                $"    Sample Per Group Value : {SamplePerGroupValue}",
                $"    High Level : {HighLevel}",
                $"    Low Level : {LowLevel}",
                $"    Threshold Position : {Threshold}",
                $"    Invert : {Invert}"
            };
            return base.ToString() + "\n" + string.Join("\n", info);
        }
    }
}
