/*
 * Holds the switches for the ELF and .dbg dump tool. Each bool field carries its switch spellings
 * in CmdArg and its help line in CmdHelp, for the CommandLineReader that Program builds from this
 * type. CommandLineUtil.PrepareCommand later turns the set flags into commands. Program reads
 * ShowHelp and InputFileName directly.
 */
using Quaneno.Core.Getopt;

namespace Quaneno.ReadElf
{
    class CommandLineModel : ICLIModelSupportDefaultOption
    {
        [CmdArg("-a")]
        [CmdArg("--all")]
        [CmdHelp("Equivalent to: -h -l -S -s -r -d -V -A -I")]
        public bool All;


        [CmdArg("-h")]
        [CmdArg("--file-header")]
        [CmdHelp("Display the ELF file header")]
        public bool FileHeader;

        [CmdArg("-l")]
        [CmdArg("--program-headers")]
        [CmdArg("--segments")]
        [CmdHelp("Display the program headers")]
        public bool SegmentHeader;

        [CmdArg("-S")]
        [CmdArg("--section-headers")]
        [CmdArg("--sections")]
        [CmdHelp("Display the sections' header")]
        public bool SectionHeader;

        [CmdArg("-g")]
        [CmdArg("--section-groups")]
        [CmdHelp("Display the section groups")]
        public bool SectionGroup;

        [CmdArg("-t")]
        [CmdArg("--section-details")]
        [CmdHelp("Display the section details")]
        public bool SectionDetails;

        /// <summary>
        /// PrepareCommand reads Headers together with FileHeader, SegmentHeader and SectionHeader.
        /// </summary>
        [CmdArg("-e")]
        [CmdArg("--headers")]
        [CmdHelp("Equivalent to: -h -l -S")]
        public bool Headers;

        [CmdArg("-s")]
        [CmdArg("--syms")]
        [CmdArg("--symbols")]
        [CmdHelp("Display the symbol table")]
        public bool Symbol;

        [CmdArg("-n")]
        [CmdArg("--notes")]
        [CmdHelp("Display the core notes (if present)")]
        public bool Note;

        [CmdArg("-r")]
        [CmdArg("--relocs")]
        [CmdHelp("Display the relocations (if present)")]
        public bool Reloc;
        
        [CmdArg("--expr-table")]
        [CmdHelp("Display experssion table (NY-format)")]
        public bool Expression;

        [CmdArg("--help")]
        [CmdHelp("print this help message.")]
        public bool ShowHelp;
        
        [CmdArg("-V")]
        [CmdArg("--version-info")]
        [CmdHelp("Display the version sections. (if present)")]
        public bool VersionInfo;


        #region Dwarf

        /// <summary>
        /// Setting -w makes PrepareCommand skip -wi, -wL, -wm and -wl, because DwarfAllCommand
        /// already runs info, line and macro.
        /// </summary>
        [CmdArg("-w")]
        [CmdHelp("all DWARF debug info.")]
        public bool DwarfAll;

        [CmdArg("-wL")]
        [CmdHelp("DWARF debug line number.")]
        public bool DwarfLineDecoded;

        [CmdArg("-wm")]
        [CmdHelp("DWARF debug line macro expanding info.")]
        public bool DwarfMacro;

        /// <summary>
        /// Output only through DwarfRawLineCommand, so it has no effect when -w is also given.
        /// </summary>
        [CmdArg("-wl")]
        [CmdHelp("DWARF debug line number raw data. (DWARF decoder verbose output)")]
        public bool DwarfLineRaw;

        [CmdArg("-wi")]
        [CmdHelp("DWARF debug info.")]
        public bool DwarfInfo;
        #endregion

        #region DBG File

        /// <summary>
        /// The -d flags are read only in builds defining DBG_FILE_READER. Their commands get the
        /// file name and open it as a .dbg file.
        /// </summary>
        [CmdArg("-dh")]
        [CmdHelp(".dbg file header")]
        public bool DbgFileHeader;

        [CmdArg("-dL")]
        [CmdHelp(".dbg file line number.")]
        public bool DbgFileLine;

        [CmdArg("-dm")]
        [CmdHelp(".dbg file macro expanding info.")]
        public bool DbgFileMacro;

        [CmdArg("-dl")]
        [CmdHelp(".dbg file line number raw data. (decoder verbose output)")]
        public bool DbgFileLineRaw;

        [CmdArg("-ds")]
        [CmdHelp(".dbg file symbol table.")]
        public bool DbgFileSymbol;

        #endregion

        /// <summary>
        /// Set by AddDefaultOption from the first non-option argument. It stays null when none is
        /// given, and Validate rejects that.
        /// </summary>
        public string InputFileName;

        #region ICLIModelSupportDefaultOption Members

        /// <summary>
        /// Keeps only the first value: while InputFileName is null it stores the value and returns
        /// true, and every later value returns false. For example, "a.elf b.elf" keeps a.elf.
        /// </summary>
        public bool AddDefaultOption(string value)
        {
            if (InputFileName == null)
            {
                InputFileName = value;
                return true;
            }
            return false;
        }

        #endregion
    }
}
