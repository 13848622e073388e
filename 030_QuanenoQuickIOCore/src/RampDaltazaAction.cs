/*
 * Draws a straight line from an initial level to a final level between the start and end
 * addresses. Serialize reads a skipped byte, the two raw levels and an invert flag after the base
 * addresses. CalculateSignal picks a descending, ascending or INVERT block for each covered sample
 * and adds only the two end nodes, one at each address.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Audio.Telrevan;
using Quaneno.Util;

namespace Quaneno.Quick_IO.Core
{
    class RampDaltazaAction : AbstractDaltazaAction
    {
        public override DaltazaActionType Type { get { return DaltazaActionType.Ramp; } }
        internal byte InitalLevel { get; private set; }
        internal byte FinalLevel { get; private set; }

        public override void Serialize(BinaryReader binaryReader)
        {
            base.Serialize(binaryReader);

            binaryReader.ReadByte();  //占位符
            // After the addresses the record holds one skipped byte, the initial level, the final
            // level, and an invert flag in which any nonzero byte means true.
            this.InitalLevel = binaryReader.ReadByte();
            this.FinalLevel = binaryReader.ReadByte();
            this.Invert = binaryReader.ReadByte() != 00;
        }
        public override void CalculateSignal(short[] sampleDatas, int sampleRate, TelrevanSync sync, short key, List<IDaltazaAction> groupInformation, List<byte[]> groups)
        {
            // The signal length is one past the last turning point, which must exist.
            int max = (int)sync.DataTurningPoints[sync.DataTurningPoints.Count - 1].Sample + 1;
            List<TelrevanNode> nodes = new List<TelrevanNode>()
            {
                new TelrevanNode(StartAddress,(int)CalculateValue(InitalLevel)),
                new TelrevanNode(EndAddress,(int)CalculateValue(FinalLevel)),
            };

            ISignalActionBlock signalActionBlock;
            if (!this.Invert)
            {
                // Equal levels fall to the ascending block, and any inverted ramp is tagged INVERT
                // whatever its direction.
                if (InitalLevel > FinalLevel)
                {
                    // The direction is judged on the raw bytes, but the block gets percents: raw
                    // 128 and 127 both scale to 50, so that pair gives a descending block from 50
                    // to 50.
                    signalActionBlock = new DescendSignalActionBlock(CalculateValue(InitalLevel), CalculateValue(FinalLevel), StartAddress, EndAddress);
                }
                else
                {
                    signalActionBlock = new AscendSignalActionBlock(CalculateValue(InitalLevel), CalculateValue(FinalLevel), StartAddress, EndAddress);
                }
            }
            else
            {
                signalActionBlock = new NormalSignalActionBlock(LevelType.INVERT, StartAddress, EndAddress);
            }

            // Each covered sample below max gets the same block instance.
            for (int i = StartAddress; i <= EndAddress && i < max; i++) { sync.SignalActionData[i] = signalActionBlock; }
            this.AddNodesRange(sync, max, nodes);
        }

        public override string ToString()
        {
            List<string> lines = new List<string>
            {
                string.Format("    Inital Level : {0}", this.InitalLevel),
                string.Format("    Final Level : {0}", this.FinalLevel),
                string.Format("    Invert : {0}", this.Invert),
            };
            return base.ToString() + "\n" + string.Join("\n", lines);
        }
    }
}
