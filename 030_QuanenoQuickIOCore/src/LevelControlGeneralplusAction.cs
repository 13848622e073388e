/*
 * Reads a level-control record, which is the shared fields followed by a single level, and draws
 * it as a flat line at that level. The line runs from StartAddress to EndAddress on the channel's
 * sync, and the clipped span is marked as a high or a low level block.
 */
using Quaneno.Audio.Telrevan;
using System;
using System.Collections.Generic;
using System.IO;

namespace Quaneno.Quick_IO.Core {
    internal class LevelControlGeneralplusAction() : AbstractGeneralplusAction() {
        public override GeneralplusActionType Type => GeneralplusActionType.LevelControl;
        internal ushort Level { get; private set; }

        public override void Serialize(BinaryReader binaryReader) {
            base.Serialize(binaryReader);
            // Four bytes between the shared fields and the level are skipped unread.
            binaryReader.ReadBytes(4);
            Level = binaryReader.ReadUInt16();
        }

        public override string ToString() {
            var description = new List<string>() {
                string.Format("    Level : {0}",Level),
            };
            return base.ToString() + "\n" + string.Join("\n", description);
        }

        public override void CalculateSignal(short[] sampleDatas, int sampleRate, TelrevanSync sync, short key) {
            var nodes = new List<TelrevanNode>() {
                    new TelrevanNode(StartAddress, (int)this.CalculateValue(Level)),
                    new TelrevanNode(EndAddress, (int)this.CalculateValue(Level))
                };
            // The sample count comes from the last turning point, so the sync must already hold at
            // least one point.
            var maxSampleCount = (int)sync.DataTurningPoints[sync.DataTurningPoints.Count - 1].Sample + 1;
            var (LowSample, HighSample) = this.FixNodes(nodes, maxSampleCount);
            // Only a level that scales to exactly 100 percent counts as high, and anything lower
            // counts as low. The block stores the unclipped addresses, while the loop marks only
            // the span that FixNodes clipped.
            NormalSignalActionBlock normalSignalAction = this.CalculateValue(Level) == 100 ? new NormalSignalActionBlock(LevelType.LEVEL_HIGH, StartAddress, EndAddress) : new NormalSignalActionBlock(LevelType.LEVEL_LOW, StartAddress, EndAddress);
            for (int i = LowSample; i <= HighSample; i++) {
                sync.SignalActionData[i] = normalSignalAction;
            }
            // The transforms can then overwrite the level block, for example with a REVERSE or
            // OFFSET block.
            this.AddNodesRange(sync, maxSampleCount, nodes);
        }
    }
}
