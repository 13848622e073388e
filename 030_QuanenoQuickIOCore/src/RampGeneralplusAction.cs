/*
 * Reads a ramp record, which is the shared fields followed by a start level and an end level. It
 * draws a straight line between those levels from StartAddress to EndAddress on the channel's
 * sync. The clipped span is marked as an ascending or descending block, and the shared transforms
 * are then applied to the two nodes.
 */
using Quaneno.Audio.Telrevan;
using System;
using System.Collections.Generic;
using System.IO;

namespace Quaneno.Quick_IO.Core {
    internal class RampGeneralplusAction() : AbstractGeneralplusAction() {
        public override GeneralplusActionType Type => GeneralplusActionType.Ramp;
        internal ushort InitalLevel { get; private set; }
        internal ushort FinalLevel { get; private set; }

        public override void Serialize(BinaryReader binaryReader) {
            base.Serialize(binaryReader);
            // Four bytes between the shared fields and the two levels are skipped unread.
            binaryReader.ReadBytes(4);
            InitalLevel = binaryReader.ReadUInt16();
            FinalLevel = binaryReader.ReadUInt16();
        }

        public override string ToString() {
            var description = new List<string>() {
                string.Format("    Inital Level : {0}",InitalLevel),
                string.Format("    Final Level : {0}",FinalLevel)
            };
            return base.ToString() + "\n" + string.Join("\n", description);
        }

        public override void CalculateSignal(short[] sampleDatas, int sampleRate, TelrevanSync sync, short key) {
            var nodes = new List<TelrevanNode>() {
                    new TelrevanNode(StartAddress, (int)this.CalculateValue(InitalLevel)),
                    new TelrevanNode(EndAddress, (int)this.CalculateValue(FinalLevel))
                };
            var maxSampleCount = (int)sync.DataTurningPoints[sync.DataTurningPoints.Count - 1].Sample + 1;
            var (LowSample, HighSample) = this.FixNodes(nodes, maxSampleCount);
            ISignalActionBlock signalAction;
            // The comparison uses the percent values after clamping, so equal levels count as
            // ascending. For example, levels 255 and 0 give 100 and 0, which makes a descending
            // block.
            if (this.CalculateValue(InitalLevel) > this.CalculateValue(FinalLevel)) {
                signalAction = new DescendSignalActionBlock(this.CalculateValue(InitalLevel), this.CalculateValue(FinalLevel), StartAddress, EndAddress);
            } else {
                signalAction = new AscendSignalActionBlock(this.CalculateValue(InitalLevel), this.CalculateValue(FinalLevel), StartAddress, EndAddress);
            }
            for (int i = LowSample; i <= HighSample; i++) {
                sync.SignalActionData[i] = signalAction;
            }
            // This passes the same sample count computed above, taken again from the last turning
            // point.
            this.AddNodesRange(sync, (int)sync.DataTurningPoints[sync.DataTurningPoints.Count - 1].Sample + 1, nodes);
        }
    }
}
