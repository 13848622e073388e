/*
 * Reads a power meter action: a release time plus one optional level for each sync slot. It prints
 * these with sync numbers counted from 1. Clone gives the copy its own Levels dictionary.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Audio.Telrevan;
using Quaneno.Quick_IO.Core.Util;

namespace Quaneno.Quick_IO.Core
{
    internal class PowerMeterGeneralplusAction : AbstractMultiGeneralplusAction
    {
        public override MultiGeneralplusActionType Type => MultiGeneralplusActionType.PowerMeter;

        internal ushort ReleaseTime { get; private set; }

        internal Dictionary<uint, ushort> Levels { get; private set; } = new Dictionary<uint, ushort>();

        public override void Serialize(BinaryReader binaryReader)
        {
            base.Serialize(binaryReader);
            // Layout: the slot count as Int32, the release time as UInt16, 2 skipped bytes, then
            // count UInt16 levels. A count of zero or less reads no levels.
            int count = binaryReader.ReadInt32();
            ReleaseTime = binaryReader.ReadUInt16();

            binaryReader.ReadBytes(2);
            Levels.Clear();
            for (uint i = 0; i < count; i++)
            {
                ushort level = binaryReader.ReadUInt16();
                // 0xFFFF marks an empty slot and is left out, so the keys keep their slot index
                // with gaps: levels 10, 0xFFFF, 20 become {0: 10, 2: 20}.
                if (level != ushort.MaxValue)
                {
                    Levels.Add(i, level);
                }
            }
        }

        public override string ToString()
        {
            List<string> strings = new List<string>
            {
                $"    Release Time : {ReleaseTime} ms",
                $"    Levels : {Levels.Count}"
            };

            foreach (KeyValuePair<uint, ushort> level in Levels)
            {
                // Keys are zero-based slot numbers and are shown one-based as sync numbers.
                strings.Add(
                    $"        Sync : {level.Key + 1}, Level : {level.Value}"
                );
            }

            return $"{base.ToString()}\n{string.Join("\n", strings)}";
        }
        public override void CalculateSignal(short[] sampleDatas, int sampleRate, TelrevanSync sync, short key)
        {
        }

        public override object Clone()
        {
            PowerMeterGeneralplusAction powerMeterGeneralplusAction = (PowerMeterGeneralplusAction)base.Clone();
            // Copies the dictionary, so changing the clone's levels leaves this action's levels
            // untouched.
            powerMeterGeneralplusAction.Levels = new Dictionary<uint, ushort>(Levels);
            return powerMeterGeneralplusAction;
        }
    }
}
