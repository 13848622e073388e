using Quaneno.Bin.Properties;
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// Lists the user-defined data sections of the SPI image of a bin file, read from the
    /// user-defined data table of its program data.
    /// </summary>
    internal class GetBinFileUserDefinedDataInformationAction : IBinFileAction<Tuple<bool, List<SpiUserDefinedInformation>>>
    {
        protected string BinFilePath { get; }

        #region constructor
        internal GetBinFileUserDefinedDataInformationAction(string binFilePath)
        {
            this.BinFilePath = binFilePath;
        }
        #endregion

        /// <summary>
        /// The table holds a UInt16 count, then a type byte and an Int32 address per section, a
        /// UInt32, then the stored alignment (minus one) as UInt16 and the size as Int32 per
        /// section. Addresses are relative to the program data; a section's erase space runs to
        /// the next section, or to the end of the program data for the last one.
        /// </summary>
        public Tuple<bool, List<SpiUserDefinedInformation>> Execute()
        {
            var result = new List<SpiUserDefinedInformation>();
            try
            {
                var readResult = BinFileManager.Read(this.BinFilePath);
                if (!readResult.IsReadOk)
                {
                    return Tuple.Create(false, result);
                }

                var spiResult = readResult.BinFile.GetRawData(RawDataType.SPI);
                if (!spiResult.Ok)
                {
                    return Tuple.Create(false, result);
                }

                using (var reader = new BinaryReader(new MemoryStream(spiResult.Buffer.ToArray())))
                {
                    reader.BaseStream.Position = NX1SPIFunction.SPI_FLASH_DATA_LENGTH_ADDRESS;
                    long programLength = reader.ReadUInt32();
                    long programAddress = reader.ReadUInt32();

                    reader.BaseStream.Position = programAddress + NX1SPIFunction.SPI_FLASH_USER_DEFINED_DATA_TABLE_ADDRESS;
                    long tableAddress = reader.ReadUInt32();
                    if (tableAddress == 0)
                    {
                        return Tuple.Create(true, result);
                    }

                    reader.BaseStream.Position = programAddress + tableAddress;
                    int count = reader.ReadUInt16();
                    var types = new byte[count];
                    var addresses = new long[count];
                    for (int i = 0; i < count; i++)
                    {
                        types[i] = reader.ReadByte();
                        addresses[i] = reader.ReadInt32();
                    }

                    reader.ReadInt32();
                    var indexes = new Dictionary<byte, int>();
                    for (int i = 0; i < count; i++)
                    {
                        int alignment = reader.ReadUInt16() + 1;
                        long romSize = reader.ReadInt32();
                        long end = i + 1 < count ? addresses[i + 1] : programLength;
                        indexes[types[i]] = indexes.TryGetValue(types[i], out int index) ? index + 1 : 0;
                        result.Add(new SpiUserDefinedInformation(types[i], indexes[types[i]], programAddress + addresses[i], romSize, end - addresses[i], alignment > 1));
                    }
                }

                return Tuple.Create(true, result);
            }
            catch
            {
                return Tuple.Create(false, new List<SpiUserDefinedInformation>());
            }
        }
    }
}
