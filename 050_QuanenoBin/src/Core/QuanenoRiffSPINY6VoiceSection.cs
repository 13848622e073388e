/*
 * Reads and writes one NY6 voice section. Its fields are a play speed, a factor string, a play
 * mode and one on/off byte per algorithm; it has no algorithm code and no QIO fields. The reader
 * constructor consumes fields in the order Serialize emits them, and both apply the same version
 * gates: the section length slot from version 2, and alignment, padding and play time from version
 * 9. Bytes past the known fields are kept as ExtraData and written back, so the stored length
 * stays consistent.
 */
namespace Quaneno.Bin.Core
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Quaneno.Bin.Utils;
    using Quaneno.Core;

    /// <summary>
    /// QuaneNo Riff Spi NY6 Voice Section 格式
    /// </summary>
    internal class QuanenoRiffSPINY6VoiceSection : AbstractQuanenoRiffSPIVoiceSection<NY6SpiVoiceSection>
    {
        #region 靜態屬性

        /// <summary>錯誤訊息：不是 spi nx1 voice section format</summary>
        private readonly System.FormatException ErrorMessageException = new System.FormatException("not a spi nx1 voice section format.");

        #endregion 靜態屬性

        /// <summary>建構式</summary>
        /// <param name="section">spi ny6 voice section</param>
        /// <param name="formatVersion">格式檔版本</param>
        public QuanenoRiffSPINY6VoiceSection(NY6SpiVoiceSection section, int formatVersion)
            : base(section, formatVersion)
        {
        }

        /// <summary>建構式</summary>
        /// <param name="reader">需要分析轉換的 Stream</param>
        /// <param name="formatVersion">格式檔版本</param>
        /// <remarks>Reads the fields in the order and under the version gates of Serialize.</remarks>
        public QuanenoRiffSPINY6VoiceSection(System.IO.BinaryReader reader, int formatVersion)
            : base(new NY6SpiVoiceSection(), formatVersion)
        {
            try
            {
                // Start of the section; the stored length is measured from here.
                long nowPosition = reader.BaseStream.Position;
                this.Section.FileName = BinFiles.ReadString(reader);
                this.Section.SampleRate = reader.ReadInt32();
                this.Section.PlaySpeed = reader.ReadInt32();
                this.Section.Factor = BinFiles.ReadString(reader);
                this.Section.NoiseFilter = reader.ReadByte() != 0;
                this.Section.Optimizer = BinFiles.ReadString(reader);
                this.Section.RomSize = reader.ReadInt64();
                // The play mode byte goes through the factor table, and unknown codes become
                // X1Speed.
                this.Section.PlayMode = VoiceEncodingFactorConverter.Convert(reader.ReadByte());
                // One byte per algorithm entry, in the dictionary's order, as Serialize writes
                // them.
                foreach (VoiceEncodingFactor algorithm in this.Section.Algorithm.Keys.ToList())
                {
                    // Iterating a copied key list lets each entry's value be replaced inside the
                    // loop; any non-zero byte means enabled.
                    this.Section.Algorithm[algorithm] = reader.ReadByte() != 0;
                }

                // Before version 2 there is no length slot, so nothing past the known fields is
                // read.
                int extraDataLength = formatVersion > 1 ? reader.ReadInt32() : 0;

                // Versions 2 to 8 add only the length slot; alignment, padding and play time start
                // at version 9.
                if (formatVersion > 8)
                {
                    this.Section.Alignment = reader.ReadInt32();
                    this.Section.Padding = reader.ReadInt32();
                    this.Section.PlayTime = reader.ReadInt64();
                }

                if (formatVersion > 1)
                {
                    // The stored length counts every byte of the section from the file name; what
                    // lies past the fields read is kept as extra data.
                    int nowExDataLen = (int)(reader.BaseStream.Position - nowPosition);
                    if (extraDataLength > nowExDataLen)
                    {
                        this.Section.ExtraData = reader.ReadBytes(extraDataLength - nowExDataLen);
                    }
                }
            }
            catch
            {
                // Read failures are rethrown as one FormatException; this reader has no null check
                // afterwards.
                throw this.ErrorMessageException;
            }
        }

        /// <summary>
        /// 資料轉換
        /// </summary>
        /// <param name="writer">檔案寫入。</param>
        /// <param name="section">spi ny6 voice section</param>
        /// <param name="formatVersion">格式檔版本。</param>
        /// <returns>寫入資料的位置。</returns>
        protected override long Serialize(RiffFileWriter writer, NY6SpiVoiceSection section, int formatVersion)
        {
            // Return values are summed into the section's byte count.
            long dataLength = writer.WriteString(section.FileName);
            dataLength += writer.WriteValue32(section.SampleRate);
            dataLength += writer.WriteValue32(section.PlaySpeed);
            dataLength += writer.WriteString(section.Factor);
            dataLength += writer.WriteValue8(section.NoiseFilter);
            dataLength += writer.WriteString(section.Optimizer);
            dataLength += writer.WriteValue64(section.RomSize);
            // A PlayMode not in the table is written as the X1Speed code, 0.
            dataLength += writer.WriteValue8(VoiceEncodingFactorConverter.Convert(section.PlayMode));
            // One byte per algorithm entry, in dictionary enumeration order; the reader depends on
            // a new section listing the same keys in the same order.
            dataLength += section.Algorithm.Sum(algorithm => writer.WriteValue8(algorithm.Value));

            int extraDataPosition = 0;
            if (formatVersion > 1)
            {
                // Position of the zero placeholder that is patched at the end.
                extraDataPosition = (int)writer.BaseStream.Position;
                dataLength += writer.WriteValue32(0);
            }

            if (formatVersion > 8)
            {
                dataLength += writer.WriteValue32(section.Alignment);
                dataLength += writer.WriteValue32(section.Padding);
                dataLength += writer.WriteValue64(section.PlayTime);
            }

            if (formatVersion > 1)
            {
                // ExtraData is written and counted only from version 2, and must not be null
                // there.
                dataLength += writer.Write(section.ExtraData, 0, section.ExtraData.Length);

                // 填上實際的擴充資料長度
                long nowPosition = writer.BaseStream.Position;
                // Patches the placeholder with the full length, then restores the end position for
                // the next writer.
                writer.BaseStream.Position = extraDataPosition;
                writer.WriteValue32(dataLength);
                writer.BaseStream.Position = nowPosition;
            }

            return dataLength;
        }

        /// <summary>Voice Encoding Factor 轉換</summary>
        private static class VoiceEncodingFactorConverter
        {
            /// <summary>預設設定</summary>
            private static VoiceEncodingFactor DEFAULT_VALUE
            {
                get { return VoiceEncodingFactor.X1Speed; }
            }

            /// <summary>
            /// 轉換 Voice Encoding Factor 成列舉的內各值
            /// </summary>
            /// <param name="value">數值</param>
            /// <returns>Voice Encoding Factor 列舉</returns>
            internal static byte Convert(VoiceEncodingFactor value)
            {
                // Unmapped factors fall back to the default's code instead of throwing.
                return COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
            }

            /// <summary>
            /// 轉換 Voice Encoding Factor 成列舉的內各值
            /// </summary>
            /// <param name="value">數值</param>
            /// <returns>Voice Encoding Factor 列舉</returns>
            internal static VoiceEncodingFactor Convert(byte value)
            {
                // Codes outside 0 to 3 return X1Speed.
                if (COLLECTION.ContainsValue(value))
                {
                    foreach (KeyValuePair<VoiceEncodingFactor, byte> item in COLLECTION)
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
            private static readonly Dictionary<VoiceEncodingFactor, byte> COLLECTION = new Dictionary<VoiceEncodingFactor, byte>
            {
                { VoiceEncodingFactor.X1Speed, 0 },
                { VoiceEncodingFactor.XHalfSpeed, 1 },
                { VoiceEncodingFactor.XQuarterSpeed, 2 },
                { VoiceEncodingFactor.X2Speed, 3 }
            };
        }
    }
}
