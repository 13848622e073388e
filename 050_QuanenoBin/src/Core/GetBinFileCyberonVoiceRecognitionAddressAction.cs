/*
 * Finds the resource offsets of the voice recognition data stored in the SPI image of an NVT68x
 * bin file in the NTXIC family. Execute follows a pointer at 0x3FC to a start address, and then a
 * version-table offset at start+0x0A. It scans the version entries for the first one flagged 1 and
 * reads that entry's resource sizes. From those sizes it builds offsets as running sums. Any unmet
 * condition or exception returns false with two empty lists.
 */
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.Bin.Core
{
    internal class GetBinFileCyberonVoiceRecognitionAddressAction : IBinFileAction<Tuple<bool, Dictionary<int, List<uint>>>>
    {
        protected IBinFile BinFile { get; }

        internal GetBinFileCyberonVoiceRecognitionAddressAction(IBinFile binFile)
        {
            this.BinFile = binFile;
        }

        public Tuple<bool, Dictionary<int, List<uint>>> Execute()
        {
            // Key 0 will hold resource offsets relative to the start address, and key 1 offsets
            // relative to the first resource.
            Tuple<bool, Dictionary<int, List<uint>>> result = Tuple.Create(false, new Dictionary<int, List<uint>>() { { 0, new List<uint>() }, { 1, new List<uint>() } });
            try
            {
                if (this.BinFile.Chip.ChipFamily != ChipFamily.NTXIC ||
                    this.BinFile.Chip.ChipSeries != ChipSeries.NVT68x)
                {
                    return result;
                }

                var sections = this.BinFile.GetSections<SpiCyberonVoiceRecognitionSection>();
                if (sections == null || !sections.Any())
                {
                    return result;
                }

                var spiResult = this.BinFile.GetRawData(RawDataType.SPI);
                if (!spiResult.Ok)
                {
                    return result;
                }

                using (var reader = new BinaryReader(new MemoryStream(spiResult.Buffer.ToArray())))
                {
                    // The UInt32 at 0x3FC holds the start address; zero means the image has no
                    // voice data.
                    reader.BaseStream.Position = 0x3FC;
                    uint startAddress = reader.ReadUInt32();
                    if (startAddress == 0)
                    {
                        return result;
                    }

                    // The UInt32 at start+0x0A is the version table offset relative to start, so
                    // an offset of zero lands back on start and is rejected below.
                    reader.BaseStream.Position = startAddress + 0x0A;
                    reader.BaseStream.Position = reader.ReadUInt32() + startAddress;
                    if (reader.BaseStream.Position == startAddress)
                    {
                        return result;
                    }

                    ushort numberOfResourceVersion = reader.ReadUInt16();
                    if (numberOfResourceVersion == 0)
                    {
                        return result;
                    }

                    for (int i = 0; i < numberOfResourceVersion; i++)
                    {
                        // Entries not flagged 1 carry a UInt32 that is skipped; the first entry
                        // flagged 1 ends the scan with a result.
                        if (reader.ReadByte() != 1)
                        {
                            //0 resource_version
                            reader.ReadUInt32();
                            //8bit resource_version
                        }
                        else
                        {
                            //ResourceOffsetAddress
                            reader.BaseStream.Position = reader.ReadUInt32() + startAddress;
                            //ResourceCount
                            uint resourceCount = reader.ReadUInt32();
                            List<uint> sizeList = new List<uint>();
                            for (int j = 0; j < resourceCount; j++)
                            {
                                sizeList.Add(reader.ReadUInt32());
                            }

                            // Fresh lists are created here, so the flag becomes true only once a
                            // flagged entry has been fully read.
                            result = Tuple.Create(true, new Dictionary<int, List<uint>>() { { 0, new List<uint>() }, { 1, new List<uint>() } });

                            // The first resource begins right after the size table, which is where
                            // the reader now stands.
                            result.Item2[0].Add((uint)(reader.BaseStream.Position - startAddress));
                            result.Item2[1].Add(0);
                            // Running sums with the final total removed: start 0x1000, reader at
                            // 0x1234 and sizes [0x10, 0x20] give key 0 [0x234, 0x244] and key 1
                            // [0, 0x10]. A resource count of zero leaves key 0 and key 1 empty,
                            // and the flag is still true.
                            for (int k = 0; k < 2; k++)
                            {
                                if (result.Item2.ContainsKey(k))
                                {
                                    for (int j = 0; j < resourceCount; j++)
                                    {
                                        result.Item2[k].Add(result.Item2[k][result.Item2[k].Count - 1] + sizeList[j]);
                                    }
                                    result.Item2[k].RemoveAt(result.Item2[k].Count - 1);
                                }
                            }
                            return result;
                        }
                    }
                    return result;
                }
            }
            catch
            {
                return result;
            }
        }
    }
}
