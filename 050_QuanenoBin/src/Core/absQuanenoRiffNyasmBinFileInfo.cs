/*
 * Base for reading and writing the Nyasm bin file info chunk. It handles a shared header: format
 * version, tool id, used ROM and tool name, then version-gated checksum flags, company, program
 * checksum and expanded ROM. Subclasses add their own fields through Load and Write, which run
 * right after the header. On read, whatever remains of the chunk after the subclass fields is kept
 * as ExtraData, and Serialize writes it back last. NyasmBinFileFormatVer is read first and decides
 * which optional header fields exist on both sides.
 */
namespace Quaneno.Bin.Core
{
    using System.Collections.Generic;
    using System.Linq;

    using System.IO;
    using Quaneno.Bin.Utils;
    using Quaneno.Core;
    using Quaneno.Tools;

    /// <summary>
    /// Quaneno Riff Nyasm Bin File Info  格式
    /// </summary>
    internal abstract class absQuanenoRiffNyasmBinFileInfo : IRiffFormatSerializable
    {
        /// <summary>錯誤訊息：不是 Quaneno Nyasm bin file format</summary>
        private readonly System.FormatException ErrorMessageException = new System.FormatException("not a Quaneno Nyasm bin file format.");

        /// <summary>Bin File Info</summary>
        public NyasmBinFileInfo NyasmBinFileInfo { get; internal set; } = new NyasmBinFileInfo();

        /// <summary>
        /// Wraps an existing info object for writing.
        /// </summary>
        protected absQuanenoRiffNyasmBinFileInfo(NyasmBinFileInfo nyasmBinFileInfo) { this.NyasmBinFileInfo = nyasmBinFileInfo; }

        /// <summary>
        /// Loads from the given chunk into the NyasmBinFileInfo created by the property
        /// initializer.
        /// </summary>
        protected absQuanenoRiffNyasmBinFileInfo(BinaryReader reader, RiffChunk infoChunk) { this.BaseLoad(reader, infoChunk); }

        /// <summary>
        /// Must read the subclass fields starting where the header ends and stop at their end,
        /// because the remaining chunk bytes are taken as ExtraData.
        /// </summary>
        protected abstract void Load(BinaryReader reader, RiffChunk infoChunk);

        private void BaseLoad(BinaryReader reader, RiffChunk infoChunk)
        {
            try
            {
                // Saved so the caller's stream position can be restored after the chunk is read.
                long nowPosition = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;
                this.NyasmBinFileInfo.NyasmBinFileFormatVer = reader.ReadInt32();
                // Unknown tool ids become ToolId.TypeError.
                this.NyasmBinFileInfo.ToolType = ToolIdConverter.Convert(reader.ReadInt32());
                this.NyasmBinFileInfo.UsedRom = reader.ReadInt32();
                this.NyasmBinFileInfo.ToolName = BinFiles.ReadString(reader);

                // Version 2 adds the checksum flags, version 3 the company, and version 4 the
                // program checksum and expanded ROM.
                if (this.NyasmBinFileInfo.NyasmBinFileFormatVer > 1)
                {
                    this.NyasmBinFileInfo.SupportReadCodeChecksum = reader.ReadByte() != 0;
                    this.NyasmBinFileInfo.SupportProgramChecksum = reader.ReadByte() != 0;
                }

                if (this.NyasmBinFileInfo.NyasmBinFileFormatVer > 2)
                {
                    this.NyasmBinFileInfo.Company = BinFiles.ReadString(reader);
                }

                if (this.NyasmBinFileInfo.NyasmBinFileFormatVer > 3)
                {
                    this.NyasmBinFileInfo.ProgramChecksum = BinFiles.ReadString(reader);
                    this.NyasmBinFileInfo.ExpandUsedRom = reader.ReadInt32();
                }

                this.Load(reader, infoChunk);

                // 當讀取到 extraData 資料時
                if (reader.BaseStream.Position < infoChunk.StreamPosition + infoChunk.Length)
                {
                    // Example: a chunk at 100 with length 40 and reading stopped at 130 stores 10
                    // bytes; if reading reached or passed 140, nothing is stored.
                    this.NyasmBinFileInfo.ExtraData = reader.ReadBytes((int)(infoChunk.StreamPosition + infoChunk.Length - reader.BaseStream.Position));
                }

                // Marks the chunk as consumed and restores the caller's position; a failure skips
                // both.
                infoChunk.EndChunk = true;
                reader.BaseStream.Position = nowPosition;
            }
            catch
            {
                // Any read failure is reported as this FormatException.
                throw this.ErrorMessageException;
            }
            finally
            {
                // Uses the virtual ErrorObject list, so subclasses can add fields that must not be
                // null after loading.
                if (this.ErrorObject.Any(obj => obj == null))
                {
                    throw this.ErrorMessageException;
                }
            }
        }

        /// <summary>取得錯誤的物件</summary>
        protected virtual object[] ErrorObject { get { return new object[] { this.NyasmBinFileInfo.NyasmBinFileFormatVer, this.NyasmBinFileInfo.ToolType, this.NyasmBinFileInfo.UsedRom, this.NyasmBinFileInfo.ToolName }; } }

        /// <summary>轉換</summary>
        /// <param name="writer">檔案寫入</param>
        /// <returns>寫入資料的位置</returns>
        public virtual long Serialize(RiffFileWriter writer)
        {
            // The header fields are written as NyasmBinFileFormatVer allows, matching how they
            // are read; ExtraData must not be null.
            return writer.WriteValue32(this.NyasmBinFileInfo.NyasmBinFileFormatVer)
                + writer.WriteValue32(ToolIdConverter.Convert(this.NyasmBinFileInfo.ToolType ?? ToolId.TypeError))
                + writer.WriteValue32(this.NyasmBinFileInfo.UsedRom)
                + writer.WriteString(this.NyasmBinFileInfo.ToolName)
                + (this.NyasmBinFileInfo.NyasmBinFileFormatVer > 1
                    ? writer.WriteValue8(this.NyasmBinFileInfo.SupportReadCodeChecksum)
                      + writer.WriteValue8(this.NyasmBinFileInfo.SupportProgramChecksum)
                    : 0L)
                + (this.NyasmBinFileInfo.NyasmBinFileFormatVer > 2
                    ? writer.WriteString(this.NyasmBinFileInfo.Company)
                    : 0L)
                + (this.NyasmBinFileInfo.NyasmBinFileFormatVer > 3
                    ? writer.WriteString(this.NyasmBinFileInfo.ProgramChecksum)
                      + writer.WriteValue32(this.NyasmBinFileInfo.ExpandUsedRom)
                    : 0L)
                + this.Write(writer)
                + writer.Write(this.NyasmBinFileInfo.ExtraData, 0, this.NyasmBinFileInfo.ExtraData.Length);
        }

        /// <summary>
        /// Writes the subclass fields between the header and ExtraData, in the same order Load
        /// reads them.
        /// </summary>
        protected abstract long Write(RiffFileWriter writer);

        /// <summary>Nyasm Tool Id 轉換</summary>
        private static class ToolIdConverter
        {
            /// <summary>預設設定</summary>
            private static ToolId DEFAULT_VALUE { get { return ToolId.TypeError; } }

            /// <summary>
            /// 轉換 Nyasm Tool Id 成列舉的內各值
            /// </summary>
            /// <param name="value">數值</param>
            /// <returns>Nyasm Tool Id 列舉</returns>
            internal static int Convert(ToolId value)
            {
                // A ToolId not in the table writes the code of TypeError, 0.
                return COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
            }

            /// <summary>
            /// 轉換 Nyasm Tool Id 成列舉內的值
            /// </summary>
            /// <param name="value">數值</param>
            /// <returns>Nyasm Tool Id 列舉</returns>
            internal static ToolId Convert(int value)
            {
                // Codes not in the table, such as 4, 5 or 6, read as TypeError and are therefore
                // written back as 0.
                if (COLLECTION.ContainsValue(value))
                {
                    foreach (KeyValuePair<ToolId, int> item in COLLECTION)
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
            private static readonly Dictionary<ToolId, int> COLLECTION = new Dictionary<ToolId, int>
            {
                { ToolId.TypeError, 0 },
                { ToolId.NA315, 1 },
                { ToolId.Parrot, 2 },
                { ToolId.Rider, 3 },
                { ToolId.NA510, 7 },
                { ToolId.Osprey, 8 },
                { ToolId.Albatross, 9 },
                { ToolId.Seagull, 10 },
                { ToolId.NA2571, 11 },
                { ToolId.Pigeon, 12 },
                { ToolId.Hawk, 13 },
                { ToolId.NT7A30, 14 }
            };
        }
    }
}
