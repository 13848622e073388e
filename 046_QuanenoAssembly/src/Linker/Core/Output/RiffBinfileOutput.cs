/*
 * A linker output target that produces a single bin file. SetRomData must run before Save, because
 * it fetches the image bytes and the used ROM size from the ROM data formatter. Save then combines
 * these with the formatter's checksum, the chip body looked up from the configuration, and any
 * chunks added to ExternalChunk. The section, symbol, line-table and width calls of the output
 * interface do nothing here.
 */
using System.Collections.Generic;
using Quaneno.Assembly.Linker.Core.RomFormaters;
using Quaneno.Bin;
using Quaneno.Core;

namespace Quaneno.Assembly.Linker.Core.Output
{
    /// <summary>
    /// Writes the ROM image as the chip's RIFF bin file, with the linker's name, version and ROM
    /// usage, the program checksum and the extra chunks (from a configuration block file). It has
    /// no sections, symbols or line table of its own.
    /// </summary>
    internal sealed class RiffBinfileOutput : IOutputFile
    {
        private readonly string _path;
        private readonly LinkContext _context;
        private readonly IRomDataFormater _romDataFormater;
        private byte[] _romData;
        private int _usedRomSize;

        public RiffBinfileOutput(string path, LinkContext context, IRomDataFormater romDataFormater)
        {
            _path = path;
            _context = context;
            _romDataFormater = romDataFormater;
        }

        /// <summary>
        /// Chunks added here are appended to the bin file unchanged when Save runs.
        /// </summary>
        public List<IExternalRiffSerializable> ExternalChunk { get; } = new List<IExternalRiffSerializable>();

        public void AddExtSection(ILinkerErrorCollect ec, IEnumerable<IGetByteable> memorys)
        {
        }

        public void AddExtSection(ILinkerErrorCollect ec, IGetByteable memory)
        {
        }

        public void AddSymbol(ISymbol sym, bool global)
        {
        }

        public ILineNumberResolver GetLineNumberTable()
        {
            return null;
        }

        public void SetRomData(ILinkerErrorCollect ec, IList<IMemory> memorys)
        {
            // The formatter also returns the number of ROM bytes in use, and Save stores that
            // count as UsedRom.
            _romData = _romDataFormater.GetData(memorys, ec, out _usedRomSize);
        }

        public void SetRomWidth(RomWidth romWidth)
        {
        }

        public void Save()
        {
            var config = _context.Config;
            var body = MaskRomManager.GetBody(config.Icbody);
            // Formatted as four uppercase hex digits, so a checksum of 0xBEEF becomes "BEEF".
            var checksum = string.Format("{0:X4}", _romDataFormater.ProgramChecksumValue);
            var info = new Quaneno.Bin.Core.BinFileInfo(config.Icbody.ToString(), checksum, body.Series, config.Client ?? string.Empty);

            var binFile = BinFileFactory.CreateBinfile(info, config);
            binFile.EvData = _romData;
            binFile.ExternChunk.AddRange(ExternalChunk);
            binFile.NyasmBinFileInfo.Company = config.NYASM_Company;
            binFile.NyasmBinFileInfo.ToolName = config.ToolName ?? string.Empty;
            binFile.NyasmBinFileInfo.ToolType = config.ToolId;
            binFile.NyasmBinFileInfo.UsedRom = _usedRomSize;
            binFile.NyasmBinFileInfo.SupportProgramChecksum = config.ProgramChecksum;
            // The checksum always goes into the file info built above. The tool info keeps it only
            // when the configuration enables program checksums, and gets an empty string
            // otherwise.
            binFile.NyasmBinFileInfo.ProgramChecksum = config.ProgramChecksum ? checksum : string.Empty;
            BinFileManager.Write(_path, binFile);
        }
    }
}
