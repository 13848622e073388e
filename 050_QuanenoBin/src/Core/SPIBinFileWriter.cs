/*
 * Prepares an SPI bin file and then writes it as an "xspi" list chunk. Both constructors first
 * merge the file's XIP data into its EvData. With no EvData, a complete image is built: a
 * 1024-byte header, the XIP data, and a boot block on the next 4096-byte boundary. With existing
 * EvData, the merge is handed to NX1SPIFunction.XIPDataChange.
 */
using Quaneno.Bin.Factory;
using Quaneno.Util;
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace Quaneno.Bin.Core
{
    internal class SPIBinFileWriter : BinFileWriter
    {
        public SPIBinFileWriter(Stream outStream, SPIBaseBinFile binFile) : base(outStream, binFile)
        {
            CompositeXIP(binFile);
        }

        public SPIBinFileWriter(string path, SPIBaseBinFile binFile) : base(path, binFile)
        {
            CompositeXIP(binFile);
        }

        private static void CompositeXIP(SPIBaseBinFile binFile)
        {
            if (binFile.XIPData == null)
            {
                return;
            }

            if (binFile.EvData == null)
            {
                using (var outStream = new MemoryStream())
                using (var writter = new BinaryWriter(outStream))
                {

                    // The first 1024 bytes are a zero header that is filled in later, so the XIP
                    // data always starts at offset 1024.
                    writter.Write(new byte[1024]);
                    var pXIPData = writter.BaseStream.Position;
                    writter.Write(binFile.XIPData);

                    // Pads with 0xFF up to the next 4096-byte boundary. For example, 5000 bytes of
                    // XIP data end at 6024, so 2168 bytes of 0xFF put the boot block at 8192. Data
                    // that already ends on a boundary gets no padding.
                    if (writter.BaseStream.Position % 4096 != 0)
                    {
                        var 小於4K的差異 = 4096 - writter.BaseStream.Position % 4096;
                        for (int index = 0; index < 小於4K的差異; index++)
                        {
                            writter.Write((byte)0xFF);
                        }
                    }

                    var pBoot = writter.BaseStream.Position;
                    writter.Write((ushort)0x0000);
                    writter.Write((ushort)0x0004);
                    writter.Write((ushort)(0x0000 + 200));
                    // pBoot is 4096-aligned and the three ushorts add 6 bytes, so 10 zero bytes
                    // complete a 16-byte block, which bId then captures.
                    writter.Write(new byte[16 - writter.BaseStream.Position % 16]);
                    var bId = new byte[writter.BaseStream.Length - pBoot];
                    writter.BaseStream.Position = pBoot;
                    // Reading back leaves the position at the end, so the writes that follow
                    // append a second 16-byte block after the captured one.
                    writter.BaseStream.Read(bId, 0, bId.Length);

                    writter.Write((uint)0);
                    writter.Write((uint)150);
                    writter.Write(Encoding.ASCII.GetBytes("NX1 "));
                    writter.Write(Encoding.ASCII.GetBytes("NYSF"));

                    // bTarget covers both 16-byte blocks, 32 bytes starting at pBoot.
                    var bTarget = new byte[writter.BaseStream.Length - pBoot];
                    writter.BaseStream.Position = pBoot;
                    writter.BaseStream.Read(bTarget, 0, bTarget.Length);

                    // Each header field takes the first three bytes of the BitConverter output, so
                    // both byte sums are cut to 24 bits. The bTarget sum goes at 976 and the XIP
                    // sum at 973.
                    writter.BaseStream.Position = 976;
                    writter.Write(BitConverter.GetBytes(bTarget.Aggregate(0u, (uint current, byte data) => current += data)), 0, 3);
                    writter.BaseStream.Position = 973;
                    writter.Write(BitConverter.GetBytes(binFile.XIPData.Aggregate(0u, (uint current, byte data) => current += data)), 0, 3);

                    writter.BaseStream.Position = 996;
                    writter.Write((uint)0x4953A26C);
                    // Bytes 1008–1015 hold the XIP length and its offset, and bytes 1016–1023 hold
                    // 0x20 and the boot block offset. In the example above these are 5000, 1024,
                    // 0x20 and 8192.
                    writter.BaseStream.Position = 1008;
                    writter.Write((uint)binFile.XIPData.Length);
                    writter.Write((uint)pXIPData);
                    writter.BaseStream.Position = 1016;
                    writter.Write((uint)0x20);
                    writter.Write((uint)pBoot);

                    // Three bytes each of NX1SPIFunction.CalculationFeature are written here: the
                    // XIP data's value at 988 and the 16-byte boot block's value at 991.
                    writter.BaseStream.Position = 988;
                    var targetCS = NX1SPIFunction.CalculationFeature(binFile.XIPData);
                    var bootCS = NX1SPIFunction.CalculationFeature(bId);

                    writter.Write((BitConverter.GetBytes(targetCS)), 0, 3);
                    writter.Write((BitConverter.GetBytes(bootCS)), 0, 3);

                    outStream.Position = 0;
                    binFile.EvData = outStream.ToArray();
                }
            }
            else
            {
                binFile.EvData = NX1SPIFunction.XIPDataChange(binFile.EvData, binFile.XIPData, binFile.XIPDataPadding, false);
            }
        }

        /// <summary>
        /// Writes the file as an "xspi" list chunk, using the SPI info object supplied by
        /// WriterFactory.
        /// </summary>
        protected override void TryWrite()
        {
            WriteListChunkBy("xspi", WriterFactory.GetQuanenoRiffSPIBinFileInfo(BinFile));
        }
    }
}
