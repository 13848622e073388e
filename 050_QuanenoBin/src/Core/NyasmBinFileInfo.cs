/*
 * Holds settings with defaults: format version 5, settable only inside the assembly; company
 * Quaneno; program checksum support on; empty strings for text fields; and an empty extra-data
 * array.
 */
using System.Xml.Serialization;
using Quaneno.Tools;

namespace Quaneno.Bin.Core
{
    public class NyasmBinFileInfo
    {
        public int NyasmBinFileFormatVer { get; internal set; } = 5;

        public string ToolName { get; set; } = string.Empty;

        public ToolId? ToolType { get; set; }

        public int UsedRom { get; set; }

        public bool SupportProgramChecksum { get; set; } = true;

        public string Company { get; set; } = @"Quaneno";

        public string ProgramChecksum { get; set; } = string.Empty;

        public bool SupportReadCodeChecksum { get; set; }

        public int ExpandUsedRom { get; set; }

        public bool CodeSizeOptimization { get; set; }

        /// <summary>
        /// This starts as an empty array rather than null.
        /// </summary>
        internal byte[] ExtraData { get; set; } = new byte[0];
    }
}
