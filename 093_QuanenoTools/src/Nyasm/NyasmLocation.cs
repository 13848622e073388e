/*
 * Represents a source position (file, line, column) that can be carried in two forms: one with a
 * plain file name, and one with the file name stored as UTF-8 Base64. NyasmLocation is a read-only
 * public wrapper over NyasmLocationData. GetBase64Data and NyasmLocationBase64Data.GetData convert
 * between the two forms, copying Line and Col unchanged.
 */
using System;
using System.Text;

namespace Quaneno.Tools.Nyasm
{
    public class NyasmLocation
    {
        private readonly NyasmLocationData _data;
        public NyasmLocation(string filename, int line, int col)
        {
            _data = new NyasmLocationData
            {
                FileName = filename,
                Line = line,
                Col = col
            };
        }

        /// <summary>
        /// Keeps the given data object rather than copying it, so later changes to that object show
        /// through the properties.
        /// </summary>
        internal NyasmLocation(NyasmLocationData data)
        {
            _data = data;
        }

        public int Col => _data.Col;
        public string FileName => _data.FileName;
        public int Line => _data.Line;

        internal NyasmLocationData GetData()
        {
            return _data;
        }
    }

    internal class NyasmLocationBase64Data
    {
        /// <summary>
        /// Decodes FileNameBase64 as UTF-8. Input that is not valid Base64 throws FormatException,
        /// and a null value throws ArgumentNullException.
        /// </summary>
        public NyasmLocationData GetData()
        {
            return new NyasmLocationData
            {
                FileName = Encoding.UTF8.GetString(Convert.FromBase64String(FileNameBase64)),
                Line = Line,
                Col = Col
            };
        }

        public int Col { get; set; }

        public string FileNameBase64 { get; set; }

        public int Line { get; set; }
    }

    /// <summary>
    /// 描述一個位置。編譯器是以 JSON 的格式輸出錯誤或警告的位置。
    /// </summary>
    internal class NyasmLocationData
    {
        /// <summary>
        /// 欄數值，起始值爲 1。
        /// </summary>
        public int Col { get; set; }

        /// <summary>
        /// 原始檔之檔名。
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// 行數值 起始值爲 1
        /// </summary>
        public int Line { get; set; }

        /// <summary>
        /// Encodes the file name's UTF-8 bytes as Base64; a null FileName throws
        /// ArgumentNullException.
        /// </summary>
        public NyasmLocationBase64Data GetBase64Data()
        {
            return new NyasmLocationBase64Data
            {
                FileNameBase64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(FileName)),
                Line = Line,
                Col = Col
            };
        }
    }
}
