/*
 * Forwards signal calculation to the group action at GroupIndex in groupInformation. It passes on
 * the same key, sync and groups, so the group decides whether the key belongs to it. Serialize
 * reads the base fields, skips one byte and reads GroupIndex as an Int32.
 */
using Quaneno.Audio.Telrevan;
using System.Collections.Generic;
using System.IO;

namespace Quaneno.Quick_IO.Core
{
    internal class ColorFlyerDaltazaAction : AbstractDaltazaAction
    {
        public byte[] ChannelIndexes { get; private set; }
        public int GroupIndex { get; private set; }

        public override DaltazaActionType Type => DaltazaActionType.ColorFlyer;

        public override void CalculateSignal(short[] sampleDatas, int sampleRate, TelrevanSync sync, short key, List<IDaltazaAction> groupInformation, List<byte[]> groups)
        {
            // GroupIndex must lie inside groupInformation, or the list indexer throws.
            groupInformation[GroupIndex].CalculateSignal(sampleDatas, sampleRate, sync, key, groupInformation, groups);
        }

        public override void Serialize(BinaryReader binaryReader)
        {
            base.Serialize(binaryReader);
            binaryReader.ReadByte();
            GroupIndex = binaryReader.ReadInt32();
        }

        public override string ToString()
        {
            List<string> info = new List<string>
            {
                $"    Group Index : {GroupIndex}"
            };
            return base.ToString() + "\n" + string.Join("\n", info);
        }
    }
}
