/*
 * Builds an embedded-flash update image. Analyze takes SourceData from the recommended OTP buffer
 * after its NVR area. When the code start, length and switch options exist, it also reads the
 * section layout stored inside the code region. GenerateTargetData prefixes SourceData with an
 * 8-byte key block from its MD5 hash and pads the result to a multiple of 8. It then transforms it
 * block by block, carrying a key from one block to the next. The base class writes the headers and
 * drops the first 7680 bytes of the result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.CALVAVO.Core
{
    /// <summary>
    /// 依照Fireware做的分割軟體.
    /// </summary>
    public class EmbeddedFlashEVBuilder : AbstractEVBuilder
    {
        /// <summary>
        /// ISP代碼的大小.
        /// </summary>
        protected override uint ISPCodeSize => 7680;
        /// <summary>
        /// 檔案類型.
        /// </summary>
        protected override byte FileType => 0;

        /// <summary>
        /// 需要對齊的.
        /// </summary>
        /// <param name="length">長度.</param>
        /// <returns></returns>
        protected override byte Alignment(long length)
        {
            // Gives the bytes needed to reach the next multiple of EncryptionBlockSize: 100 gives
            // 4 and 96 gives 0.
            return (byte)(length % EncryptionBlockSize != 0 ? EncryptionBlockSize - length % EncryptionBlockSize : 0);
        }
        /// <summary>
        /// 分析.
        /// </summary>
        /// <returns></returns>
        protected override bool Analyze()
        {
            try
            {
                var binInfo = GenerateDataInformation;
                if (!binInfo.Item1.Ok)
                {
                    return false;
                }

                // SourceData is the OTP buffer without its first Item2 (NVR size) bytes. Offsets
                // read from options count from the full buffer, so they are converted by
                // subtracting Item2.
                SourceData = new byte[binInfo.Item1.Buffer.Length - binInfo.Item2];
                Buffer.BlockCopy(binInfo.Item1.Buffer.ToArray(), binInfo.Item2, SourceData, 0, SourceData.Length);

                // Sections are read only when all three code options exist. Otherwise only
                // SourceData is set.
                if (Project.DownloadFile.BinFile.TryGetOption(OptionItem.Code_Start, out Option<uint> CodeStart)
                    && Project.DownloadFile.BinFile.TryGetOption(OptionItem.Code_Length, out Option<uint> CodeLength)
                    && Project.DownloadFile.BinFile.TryGetOption(OptionItem.Code_UseSwitch, out Option<SwitchType> CodeUseSwitch))
                {
                    // The updateable resource covers the whole code region, addressed relative to
                    // SourceData.
                    UpdateableResources = new Section
                    {
                        Address = (uint)(CodeStart.Value - binInfo.Item2),
                        RomSize = CodeLength.Value
                    };
                    var codeResource = new byte[(int)CodeLength.Value];
                    // The copy comes from the full buffer because Code_Start counts from its
                    // beginning.
                    Buffer.BlockCopy(binInfo.Item1.Buffer.ToArray(), (int)CodeStart.Value, codeResource, 0, codeResource.Length);
                    using (var codeBinaryReader = new BinaryReader(new MemoryStream(codeResource)))
                    {

                        // The code region holds two 32-bit addresses at offset 4. When they are
                        // equal, no section list is read and Sections stays empty.
                        codeBinaryReader.BaseStream.Position = 4;
                        uint level1Address = codeBinaryReader.ReadUInt32();
                        uint level2Address = codeBinaryReader.ReadUInt32();
                        if (level2Address != level1Address)
                        {
                            codeBinaryReader.BaseStream.Position = level1Address;
                            ushort secNum = codeBinaryReader.ReadUInt16();
                            for (int i = 0; i < secNum; i++)
                            {
                                // Each entry is a type byte and a 32-bit address relative to the
                                // code region, converted to a SourceData offset. With Code_Start
                                // 0x1100, an NVR size of 0x100 and a relative address of 0x20, the
                                // section address is 0x1020.
                                Sections.Add(new Section
                                {
                                    Type = codeBinaryReader.ReadByte(),
                                    Address = (uint)(codeBinaryReader.ReadUInt32() + CodeStart.Value - binInfo.Item2)
                                });
                                // A section's size is the distance to the next section's address.
                                // The last section's size is stored as a 32-bit value right after
                                // the final entry.
                                if (i != 0)
                                {
                                    Sections[i - 1].RomSize = Sections[i].Address - Sections[i - 1].Address;
                                }
                                if (i == secNum - 1)
                                {
                                    Sections[i].RomSize = codeBinaryReader.ReadUInt32();
                                }
                            }
                            // With the switch on, a second list follows with a skipped 16-bit
                            // field and a 32-bit size per section, replacing the sizes derived
                            // above.
                            if (CodeUseSwitch.Value == SwitchType.On)
                            {
                                foreach (var Section in Sections)
                                {
                                    codeBinaryReader.ReadUInt16();
                                    Section.RomSize = codeBinaryReader.ReadUInt32();
                                }
                            }
                        }
                    }
                }
                return true;
            }
            catch
            {
                // Any exception, such as reading past the copied region or a copy range outside
                // the buffer, becomes false, which Build reports as E0006.
                return false;
            }
        }
        /// <summary>
        /// 目標資料.
        /// </summary>
        protected override byte[] GenerateTargetData
        {
            get
            {
                // arr holds the key block, SourceData and zero padding: 100 source bytes give 8 +
                // 100 + 4 = 112 bytes, which is 14 blocks.
                var block = new byte[EncryptionBlockSize];
                var arr = new byte[EncryptionBlockSize + SourceData.Length + Alignment(SourceData.Length)];
                var targetData = new List<byte>();
                Buffer.BlockCopy(GenerateKey, 0, arr, 0, (int)EncryptionBlockSize);
                Buffer.BlockCopy(SourceData, 0, arr, (int)EncryptionBlockSize, SourceData.Length);
                // The chained key starts at a fixed value and is updated by Encryption, so the
                // blocks must be processed in order.
                byte key = 0x79;
                for (int offset = 0; offset < arr.Length; offset += EncryptionBlockSize)
                {
                    // The same block buffer is reused each time; AddRange copies its contents
                    // before the next copy overwrites it.
                    Buffer.BlockCopy(arr, offset, block, 0, block.Length);
                    // offset / 8 is the block index, given 8-byte blocks.
                    targetData.AddRange(Encryption(block, ref key, offset / 8));
                }
                return targetData.ToArray();
            }
        }

        /// <summary>
        /// 編碼.
        /// </summary>
        /// <param name="datas">資料.</param>
        /// <param name="key">編碼鍵.</param>
        /// <param name="offset">偏移.</param>
        /// <returns></returns>
        private static byte[] Encryption(byte[] datas, ref byte key, int offset)
        {
            // First pass: takes mirrored byte pairs from both ends and XORs each with a constant.
            // It then stores their XOR in the front byte when i is even and in the back byte when
            // i is odd.
            for (int i = 0; i < datas.Length / 2; i++)
            {
                var j = datas.Length - i - 1;
                datas[i] = (byte)(datas[i] ^ 0x97);
                datas[j] = (byte)(datas[j] ^ 0x97);
                datas[i % 2 == 0 ? i : j] = (byte)(datas[i] ^ datas[j]);
            }
            for (int i = 0; i < datas.Length; i++)
            {
                // Second pass: rotates each byte right by an amount set by its position and the
                // block index; byte 0 of block 0 rotates by 1. It then inverts even-position bytes
                // and swaps the nibbles of odd-position ones.
                datas[i] = (byte)((datas[i] | datas[i] << 8) >> (i + datas.Length - 1 - (offset + 6) % 8) % 8);
                if (i % 2 == 0)
                {
                    datas[i] = (byte)~datas[i];
                }
                else
                {
                    datas[i] = (byte)(((datas[i] & 0xF) << 4) | ((datas[i] & 0xF0) >> 4));
                }
            }
            for (int i = 0; i < datas.Length; i++)
            {
                // Third pass: each output byte is the running key XOR the byte XOR its absolute
                // position, offset * 8 + i. Each output byte then becomes the new key, so the key
                // leaving a block is that block's last output byte.
                datas[i] = key = (byte)(key ^ datas[i] ^ offset * 8 + i);
            }
            return datas;
        }
        /// <summary>
        /// The first eight bytes of the MD5 hash of SourceData, placed as the first plaintext block
        /// of the payload.
        /// </summary>
        private byte[] GenerateKey
        {
            get
            {
                byte[] r = null;
                using (var md5 = MD5.Create())
                {
                    r = md5.ComputeHash(SourceData);
                }
                Array.Resize(ref r, 8);
                return r;
            }
        }
        /// <summary>
        /// EncryptionBlockSize.
        /// </summary>
        protected override byte EncryptionBlockSize => 8;
    }
}
