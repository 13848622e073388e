/*
 * Converts one NX1 voice section between its binary form and an NX1SpiVoiceSection. The reader
 * constructor fills a new section field by field, and Serialize writes the same fields in the same
 * order. formatVersion decides which trailing fields exist on both sides, so a stream has to be
 * read with the version it was written with. From version 2 on, a 32-bit length slot counts the
 * whole section from the file name onward. Bytes beyond the known fields are carried as ExtraData,
 * so they survive a read and rewrite. The nested converter maps the encoding algorithm to and from
 * its one-byte code.
 */
namespace Quaneno.Bin.Core
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Quaneno.Bin.Utils;
    using Quaneno.Core;

    /// <summary>
    /// QuaneNo Riff Spi NX1 Voice Section 格式
    /// </summary>
    internal class QuanenoRiffSPINX1VoiceSection : AbstractQuanenoRiffSPIVoiceSection<NX1SpiVoiceSection>
    {
        #region 靜態屬性

        /// <summary>錯誤訊息：不是 spi nx1 voice section format</summary>
        private readonly System.FormatException ErrorMessageException = new System.FormatException("not a spi nx1 voice section format.");

        #endregion 靜態屬性

        #region 建構式

        /// <summary>建構式</summary>
        /// <param name="section">spi nx1 voice section</param>
        /// <param name="formatVersion">格式檔版本</param>
        internal QuanenoRiffSPINX1VoiceSection(NX1SpiVoiceSection section, int formatVersion)
            : base(section, formatVersion)
        {
        }

        /// <summary>建構式</summary>
        /// <param name="reader">需要分析轉換的 Stream</param>
        /// <param name="formatVersion">檔案驗驗版本</param>
        internal QuanenoRiffSPINX1VoiceSection(BinaryReader reader, int formatVersion)
            : base(new NX1SpiVoiceSection(), formatVersion)
        {
            try
            {
                // Start of the section, kept so the stored length can later be compared with the
                // number of bytes consumed.
                long nowPosition = reader.BaseStream.Position;
                this.Section.FileName = BinFiles.ReadString(reader);
                this.Section.SampleRate = reader.ReadInt32();
                // Unknown byte codes become OKI4BitsCommercial rather than failing the read.
                this.Section.Algorithm = VoiceEncodingAlgorithmConverter.Convert(reader.ReadByte());
                this.Section.Bandwidth = reader.ReadInt64();
                this.Section.Factor = BinFiles.ReadString(reader);
                this.Section.BitRate = reader.ReadInt64();
                this.Section.NoiseFilter = reader.ReadByte() != 0;
                this.Section.Optimizer = BinFiles.ReadString(reader);
                this.Section.RomSize = reader.ReadInt64();

                // Version 1 and later add the QIO flag, then the channel list only when that flag
                // is set, then the silence flag.
                if (formatVersion > 0)
                {
                    this.Section.HasQio = reader.ReadByte() != 0;
                    if (this.Section.HasQio)
                    {
                        // Count prefix of the channel list; a count of zero or less reads no
                        // channels.
                        int count = reader.ReadInt32();
                        for (int i = 0; i < count; i++)
                        {
                            this.Section.QioUsedChannel.Add(reader.ReadInt32());
                        }
                    }

                    this.Section.HasSilence = reader.ReadByte() != 0;
                }

                // The length slot sits here in the stream, ahead of the later version fields, but
                // its value covers the whole section including the slot itself.
                int extraDataLength = formatVersion > 1 ? reader.ReadInt32() : 0;

                if (formatVersion > 2)
                {
                    this.Section.HasLoop = reader.ReadByte() != 0;
                }

                if (formatVersion > 6)
                {
                    this.Section.HasMarkOnly = reader.ReadByte() != 0;
                }

                if (formatVersion > 8)
                {
                    this.Section.Alignment = reader.ReadInt32();
                    this.Section.Padding = reader.ReadInt32();
                    this.Section.PlayTime = reader.ReadInt64();
                }

                // Example: a stored length of 60 with 52 bytes consumed since nowPosition reads
                // the remaining 8 bytes into ExtraData; when the length is not larger, ExtraData
                // keeps whatever the new section already held.
                if (formatVersion > 1)
                {
                    int nowExDataLen = (int)(reader.BaseStream.Position - nowPosition);
                    if (extraDataLength > nowExDataLen)
                    {
                        this.Section.ExtraData = reader.ReadBytes(extraDataLength - nowExDataLen);
                    }
                }
            }
            catch
            {
                // Any read failure, such as reaching the end of the stream, surfaces as this same
                // FormatException rather than the original exception.
                throw this.ErrorMessageException;
            }
            finally
            {
                // Rejects the section when any listed field is still null after reading, even when
                // the try block completed.
                if (new object[] {
                    this.Section.FileName,
                    this.Section.SampleRate,
                    this.Section.Algorithm,
                    this.Section.Bandwidth,
                    this.Section.Factor,
                    this.Section.BitRate,
                    this.Section.NoiseFilter,
                    this.Section.Optimizer,
                    this.Section.RomSize,
                    this.Section.HasQio,
                    this.Section.HasSilence,
                    this.Section.HasLoop,
                    this.Section.HasMarkOnly }.Any(obj => obj == null))
                {
                    throw this.ErrorMessageException;
                }
            }
        }

        #endregion 建構式

        /// <summary>資料轉換</summary>
        /// <param name="writer">檔案寫入</param>
        /// <param name="section">spi nx1 voice section</param>
        /// <param name="formatVersion">格式檔版本</param>
        /// <returns>寫入資料的位置</returns>
        protected override long Serialize(RiffFileWriter writer, NX1SpiVoiceSection section, int formatVersion)
        {
            // Every write call's return is added up, so dataLength is the byte count of everything
            // written for this section so far.
            long dataLength = writer.WriteString(section.FileName);
            dataLength += writer.WriteValue32(section.SampleRate);
            // An algorithm missing from the table is written as the code of OKI4BitsCommercial.
            dataLength += writer.WriteValue8(VoiceEncodingAlgorithmConverter.Convert(section.Algorithm));
            dataLength += writer.WriteValue64(section.Bandwidth);
            dataLength += writer.WriteString(section.Factor);
            dataLength += writer.WriteValue64(section.BitRate);
            dataLength += writer.WriteValue8(section.NoiseFilter);
            dataLength += writer.WriteString(section.Optimizer);
            dataLength += writer.WriteValue64(section.RomSize);
            if (formatVersion > 0)
            {
                dataLength += writer.WriteValue8(section.HasQio);
                if (section.HasQio)
                {
                    dataLength += writer.WriteValue32(section.QioUsedChannel.Count);
                    // Adds the bytes written for each channel, after the channel count written
                    // just before.
                    dataLength += section.QioUsedChannel.Sum(writer.WriteValue32);
                }

                dataLength += writer.WriteValue8(section.HasSilence);
            }

            // Stays 0 before version 2, where no length slot is written and nothing is patched.
            int extraDataPosition = 0;
            if (formatVersion > 1)
            {
                // Remembers where the zero placeholder goes, so it can be overwritten once the
                // full length is known.
                extraDataPosition = (int)writer.BaseStream.Position;
                dataLength += writer.WriteValue32(0);
            }

            if (formatVersion > 2)
            {
                dataLength += writer.WriteValue8(section.HasLoop);
            }

            if (formatVersion > 6)
            {
                dataLength += writer.WriteValue8(section.HasMarkOnly);
            }

            if (formatVersion > 8)
            {
                dataLength += writer.WriteValue32(section.Alignment);
                dataLength += writer.WriteValue32(section.Padding);
                dataLength += writer.WriteValue64(section.PlayTime);
            }

            if (formatVersion > 1)
            {
                // From version 2 on, ExtraData must not be null; its bytes count toward the stored
                // length, which matches what the reader keeps.
                dataLength += writer.Write(section.ExtraData, 0, section.ExtraData.Length);

                // 填上實際的擴充資料長度
                long nowPosition = writer.BaseStream.Position;
                // Seeks back to the placeholder, writes the final length, then returns to the end
                // so later writes continue after this section.
                writer.BaseStream.Position = extraDataPosition;
                writer.WriteValue32(dataLength);
                writer.BaseStream.Position = nowPosition;
            }

            // The returned length includes the length slot and ExtraData; overwriting the slot is
            // not counted a second time.
            return dataLength;
        }

        /// <summary>Voice Encoding Algorithm 轉換</summary>
        private static class VoiceEncodingAlgorithmConverter
        {
            /// <summary>預設設定</summary>
            private static VoiceEncodingAlgorithm DEFAULT_VALUE
            {
                // Fallback used in both directions of the conversion.
                get { return VoiceEncodingAlgorithm.OKI4BitsCommercial; }
            }

            /// <summary>
            /// 轉換 Voice Encoding Algorithm 成列舉的內各值
            /// </summary>
            /// <param name="value">數值</param>
            /// <returns>Voice Encoding Algorithm 列舉</returns>
            internal static byte Convert(VoiceEncodingAlgorithm value)
            {
                // Falls back to the default's code, so an unmapped algorithm writes 0 instead of
                // throwing.
                return COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
            }

            /// <summary>
            /// 轉換 Voice Encoding Algorithm 成列舉的內各值
            /// </summary>
            /// <param name="value">數值</param>
            /// <returns>Voice Encoding Algorithm 列舉</returns>
            internal static VoiceEncodingAlgorithm Convert(byte value)
            {
                // Linear search by value; a code outside 0 to 7 returns the default.
                if (COLLECTION.ContainsValue(value))
                {
                    foreach (KeyValuePair<VoiceEncodingAlgorithm, byte> item in COLLECTION)
                    {
                        if (item.Value.Equals(value))
                        {
                            return item.Key;
                        }
                    }
                }

                return DEFAULT_VALUE;
            }

            /// <summary>內容</summary>
            private static readonly Dictionary<VoiceEncodingAlgorithm, byte> COLLECTION = new Dictionary<VoiceEncodingAlgorithm, byte>
            {
                {VoiceEncodingAlgorithm.OKI4BitsCommercial, 0 },
                {VoiceEncodingAlgorithm.OKI3Bits, 1 },
                {VoiceEncodingAlgorithm.OKI2Bits, 2 },
                {VoiceEncodingAlgorithm.OKI4BitsLowest, 3 },
                {VoiceEncodingAlgorithm.OKI3BitsADPCM, 4 },
                {VoiceEncodingAlgorithm.OKI2BitsADPCM, 5 },
                {VoiceEncodingAlgorithm.OKI4BitsMulti, 6 },
                {VoiceEncodingAlgorithm.OKI4BitsLZ78, 7 }
            };
        }
    }
}
