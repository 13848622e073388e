/*
 * Produces a flashing pattern between LowLevel and HighLevel over the address range, optionally
 * moved earlier by ShiftPosition. CalculateSignal asks AlgorithmUtil.CalculateBaseFlashing for a
 * base pattern with marker levels and maps those markers to the configured levels. It then moves
 * the nodes back by the shift, trims them to StartAddress, marks the range with a flashing or
 * INVERT block and passes the nodes to AddNodesRange.
 */
using Quaneno.Audio.Telrevan;
using Quaneno.Quick_IO.Core.Util;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.Quick_IO.Core
{
    internal class FlashingDaltazaAction : AbstractDaltazaAction
    {
        internal double Frequency { get; private set; }
        internal byte DutyCycle { get; private set; }
        public byte HighLevel { get; private set; }
        public byte LowLevel { get; private set; }
        public int ShiftPosition { get; private set; }

        public override DaltazaActionType Type => DaltazaActionType.Flashing;

        public override void CalculateSignal(short[] sampleDatas, int sampleRate, TelrevanSync sync, short key, List<IDaltazaAction> groupInformation, List<byte[]> groups)
        {
            var syncCount = (int)sync.DataTurningPoints[sync.DataTurningPoints.Count - 1].Sample + 1;
            // The end is extended by ShiftPosition so that the pattern still reaches EndAddress
            // after the nodes move back by that amount.
            var nodes = AlgorithmUtil.CalculateBaseFlashing(sampleRate, new Selected { EndAddress = EndAddress + ShiftPosition, StartAddress = StartAddress }, Invert, Frequency, Frequency, false,
                DutyCycle, DutyCycle, false, 100, 100, false);
            var newNodes = new List<TelrevanNode>();
            foreach (var node in nodes)
            {
                // Nodes at the 100 level passed in become LowLevel, and all other nodes become
                // HighLevel.
                if (node.Level == 100)
                    newNodes.Add(new TelrevanNode(node.Sample - ShiftPosition, CalculateValue(LowLevel)));
                else
                    newNodes.Add(new TelrevanNode(node.Sample - ShiftPosition, CalculateValue(HighLevel)));
            }
            nodes.Clear();
            nodes.AddRange(newNodes);
            if (ShiftPosition != 0)
            {
                // For example, with a shift of 30 and a StartAddress of 1000, the nodes now begin
                // at 970. A node holding the value found at 1000 is inserted, and everything
                // before 1000 is dropped.
                var data = AlgorithmUtil.GetData(nodes, StartAddress);
                nodes.Insert(0, new TelrevanNode(StartAddress, data));
                newNodes.Clear();
                newNodes.AddRange(nodes.Where(node => node.Sample >= StartAddress));
                nodes.Clear();
                nodes.AddRange(newNodes);
            }
            // Both level arguments use HighLevel.
            ISignalActionBlock block = new FlashingSignalActionBlock(Frequency, Frequency, DutyCycle, DutyCycle, CalculateValue(HighLevel), CalculateValue(HighLevel), false, StartAddress, EndAddress);
            if (Invert)
                block = new NormalSignalActionBlock(LevelType.INVERT, StartAddress, EndAddress);
            for (int i = StartAddress; i <= EndAddress && i < syncCount; i++)
                sync.SignalActionData[i] = block;
            AddNodesRange(sync, syncCount, nodes);
        }

        public override void Serialize(BinaryReader binaryReader)
        {
            base.Serialize(binaryReader);
            binaryReader.ReadByte();
            // This byte is replaced by the Frequency built from the two UInt16 fields below.
            this.Frequency = binaryReader.ReadByte();
            binaryReader.ReadByte();
            this.DutyCycle = binaryReader.ReadByte();
            this.HighLevel = binaryReader.ReadByte();
            this.LowLevel = binaryReader.ReadByte();
            binaryReader.ReadBytes(3);
            // These are the integer part and the hundredths, so 12 and 50 give 12.5.
            this.Frequency = binaryReader.ReadUInt16();
            this.Frequency += binaryReader.ReadUInt16() / 100d;
            this.Invert = binaryReader.ReadByte() != 0;
            this.ShiftPosition = binaryReader.ReadInt32();
        }

        public override string ToString()
        {
            List<string> info = new List<string>
            {
                $"    Frequency : {Frequency}",
                $"    DutyCycle : {DutyCycle}",
                $"    High Level : {HighLevel}",
                $"    Low Level : {LowLevel}",
                $"    Shift Position : {ShiftPosition},0x{ShiftPosition:X8}",
                $"    Invert : {Invert}"
            };
            return base.ToString() + "\n" + string.Join("\n", info);
        }
    }
}
