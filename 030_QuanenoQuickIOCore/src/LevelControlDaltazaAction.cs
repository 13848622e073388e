/*
 * Draws a flat level between the start and end addresses. Serialize reads one skipped byte, the
 * raw level and an invert flag after the base addresses. CalculateSignal tags each covered sample
 * with a block that describes the level and adds two nodes at the same percent, so the curve is a
 * straight horizontal line.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Quaneno.Util;
using Quaneno.Audio.Telrevan;

namespace Quaneno.Quick_IO.Core
{
    class LevelControlDaltazaAction : AbstractDaltazaAction
    {
        public override DaltazaActionType Type { get { return DaltazaActionType.LevelControl; } }
        internal byte Level { get; private set; }

        public override void CalculateSignal(short[] sampleDatas, int sampleRate, TelrevanSync sync, short key, List<IDaltazaAction> groupInformation, List<byte[]> groups)
        {
            // The signal length is taken as one past the last turning point's sample;
            // DataTurningPoints must not be empty, or the index throws.
            int max = (int)sync.DataTurningPoints[sync.DataTurningPoints.Count - 1].Sample + 1;
            List<TelrevanNode> nodes = new List<TelrevanNode>()
            {
                new TelrevanNode(StartAddress,(int)CalculateValue(Level)),
                new TelrevanNode(EndAddress,(int)CalculateValue(Level)),
            };

            ISignalActionBlock signalActionBlock = new LevelControlSignalActionBlock((byte)CalculateValue(Level), StartAddress, EndAddress);
            // An inverted level is tagged INVERT, and levels of 0% or 100% get the low or high
            // block in place of a level block.
            if (this.Invert)
            {
                signalActionBlock = new NormalSignalActionBlock(LevelType.INVERT, StartAddress, EndAddress);
            }
            else
            {
                // Both tests use the percent, so raw levels 0 and 1 (0.39%) both give LEVEL_LOW,
                // and 254 (99.6%) and 255 both give LEVEL_HIGH.
                if (CalculateValue(Level) == 0) { signalActionBlock = new NormalSignalActionBlock(LevelType.LEVEL_LOW, StartAddress, EndAddress); }
                if (CalculateValue(Level) == 100) { signalActionBlock = new NormalSignalActionBlock(LevelType.LEVEL_HIGH, StartAddress, EndAddress); }
            }

            // Every covered sample gets the same block instance; samples at or past max are
            // skipped even when EndAddress lies beyond them.
            for (int i = StartAddress; i <= EndAddress && i < max; i++) { sync.SignalActionData[i] = signalActionBlock; }
            this.AddNodesRange(sync, max, nodes);
        }
        public override void Serialize(BinaryReader binaryReader)
        {
            base.Serialize(binaryReader);

            binaryReader.ReadByte();  //占位符
            this.Level = binaryReader.ReadByte();
            this.Invert = binaryReader.ReadByte() != 00;
        }

        public override string ToString()
        {
            List<string> lines = new List<string>
            {
                string.Format("    Level : {0}", this.Level),
                string.Format("    Invert : {0}", this.Invert),
            };
            return base.ToString() + "\n" + string.Join("\n", lines);
        }
    }
}
