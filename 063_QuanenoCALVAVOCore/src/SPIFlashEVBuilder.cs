/*
 * Builds an SPI flash test vector on top of AbstractEVBuilder by overriding its hooks. It reports
 * no ISP code area, no alignment padding and no encryption block size. Analyze takes the binary
 * image from the project's download file, first unwrapping it when the download file is a packed
 * bin file. It keeps the image in SourceData and parses its header into Sections, giving each
 * section a type, an absolute address and a size. GenerateTargetData then returns a copy of
 * SourceData, so Analyze must run first.
 */
namespace Quaneno.CALVAVO.Core
{
    using System;
    using System.IO;
    using System.Linq;
    using Quaneno.Bin;
    using Quaneno.Bin.Core;

    /// <summary>
    /// SPIFlashのTEST_VECTORファイルを生成するビルダです
    /// </summary>
    public class SPIFlashEVBuilder : AbstractEVBuilder
    {
        /// <summary>
        /// ISPコード領域サイズを取得する
        /// </summary>
        protected override uint ISPCodeSize
        {
            get
            {
                // Zero means no bytes of the image are reserved as ISP code for this builder.
                return 0;
            }
        }

        /// <summary>
        /// SPIFlashイメージファイルのTestVector中のファイルタイプ値を取得する
        /// </summary>
        protected override byte FileType
        {
            get
            {
                return (byte)1;
            }
        }

        /// <summary>
        /// アライメント処理サイズを取得する
        /// </summary>
        /// <param name="length">ファイルサイズ</param>
        /// <returns>0を戻す</returns>
        protected override byte Alignment(long length)
        {
            // No padding is added, so the generated target length always equals the source length.
            return 0;
        }

        /// <summary>
        /// BinFileを解析する
        /// </summary>
        /// <returns>成功：True、失敗：False</returns>
        protected override bool Analyze()
        {
            try
            {
                var binFile = this.Project.DownloadFile.BinFile;
                // A packed file carries another bin file as its binary payload. That payload is
                // re-read with BinFileManager, and the inner file is parsed instead. Any failed
                // step returns false.
                if (this.Project.DownloadFile.IsPackBinFile)
                {
                    // パッキングファイルの場合内部のファイルを参照する
                    var binResultData = this.Project.DownloadFile.BinFile.GetRawData(RawDataType.Binary);
                    if (!binResultData.Ok)
                    {
                        return false;
                    }

                    var buffer = binResultData.Buffer.ToArray();
                    var binFileResult = Quaneno.Bin.BinFileManager.Read(new MemoryStream(buffer), true);
                    if (!binFileResult.IsReadOk)
                    {
                        return false;
                    }

                    binFile = binFileResult.BinFile;
                }

                // SPIFlashイメージファイルのデータを取得する
                var returnValue = binFile.GetRawData(RawDataType.Binary);
                if (!returnValue.Ok)
                {
                    return false;
                }

                // SourceData is stored before parsing, so it stays set even if a later read throws
                // and Analyze returns false.
                this.SourceData = returnValue.Buffer.ToArray();
                using (BinaryReader reader = new BinaryReader(new MemoryStream(this.SourceData)))
                {
                    // 拡張情報が付加されているかを判断
                    reader.BaseStream.Position = 1;
                    // Bit 0x04 of the byte at offset 1 marks that extra per-section size records
                    // follow the section table.
                    bool isExtended = (reader.ReadByte() & 0x04) != 0;

                    // セクション情報までオフセットを求める
                    reader.BaseStream.Position = 0x03FC;
                    // BinaryReader reads little-endian, so this is the base offset of the ISP
                    // header. All table offsets and section addresses below are relative to it.
                    var offset = reader.ReadUInt32();

                    // ISPヘッダ部からセクション情報のオフセットを取得
                    reader.BaseStream.Position = (long)(offset + 10);
                    // A zero table offset means no section table. Sections stays empty and Analyze
                    // still returns true.
                    var npieOffset = reader.ReadUInt32();
                    if (npieOffset != 0)
                    {
                        reader.BaseStream.Position = (long)(offset + npieOffset);
                        // A 16-bit count is followed by entries of one type byte and a 32-bit
                        // relative address.
                        var sectionCount = reader.ReadUInt16();
                        for (int i = 0; i < sectionCount; i++)
                        {
                            this.Sections.Add(new Section()
                            {
                                Type = reader.ReadByte(),
                                Address = reader.ReadUInt32() + offset,
                            });

                            if (i != 0)
                            {
                                // The previous section's size is the gap between addresses. For
                                // example, addresses 0x1400 and 0x3400 give 0x2000. This relies on
                                // the entries being in ascending order.
                                this.Sections[i - 1].RomSize = this.Sections[i].Address - this.Sections[i - 1].Address;
                            }

                            if (i == sectionCount - 1)
                            {
                                // The last section has no successor, so its size is read from the
                                // 32-bit value that follows the final entry.
                                this.Sections[i].RomSize = reader.ReadUInt32();
                            }
                        }

                        // 拡張情報が付加されている場合は、各セクションのサイズを読み直す
                        if (isExtended)
                        {
                            // The extended records come straight after that size: a skipped 16-bit
                            // field, then a 32-bit size that replaces the computed one, in section
                            // order.
                            foreach (var section in this.Sections)
                            {
                                reader.ReadUInt16();
                                section.RomSize = reader.ReadUInt32();
                            }
                        }
                    }
                }

                return true;
            }
            catch
            {
                // Short data raises EndOfStreamException, and any exception like that reports
                // failure.
                return false;
            }
        }

        /// <summary>
        /// SPIFlashイメージファイルのデータを書き込む
        /// </summary>
        protected override byte[] GenerateTargetData
        {
            get
            {
                // Because Alignment returns 0, the buffer is exactly SourceData.Length bytes. It
                // is a fresh array, so callers cannot alter SourceData through it.
                var buffer = new byte[this.SourceData.Length + this.Alignment(this.SourceData.Length)];
                Buffer.BlockCopy(this.SourceData, 0, buffer, 0, buffer.Length);
                return buffer;
            }
        }

        /// <summary>
        /// ブロック暗号化サイズを取得する
        /// </summary>
        protected override byte EncryptionBlockSize
        {
            get
            {
                return 0;
            }
        }
    }
}
