/*
 * Runs nds32le-elf-size -A on an ELF file and turns its section table into an NDS32ElfSizeResult.
 * The constructor takes the section names of one program segment as the XIP set. RunProcess
 * captures standard output after the tool exits, and ParseOutput feeds it line by line through a
 * chain of parse states. Those states classify each section by name and add its size to the
 * matching totals. Success is set only when the table is followed by a Total line.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Quaneno.Tools.DALSAFEN_NX1.Details
{
    class ElfSize2Process : CygwinProcess
    {
        /// <summary>
        /// Indicate arguments is apply
        /// </summary>
        public bool Success;

        public NDS32ElfSizeResult Result = new NDS32ElfSizeResult();
        readonly string _elf_path;
        readonly NDS32ElfProgramHeaderList _segments;
        readonly HashSet<string> _xipSection = new HashSet<string>();

        public ElfSize2Process(string work_dir, AndesInstallLocation instLoc, NDS32ElfProgramHeaderList segments, string elf_path)
            : base(work_dir, instLoc)
        {
            _segments = segments;
            _elf_path = elf_path;

            // The first two program headers are skipped. The first later segment whose VirtAddr
            // equals 0x800800 supplies the section names treated as spi_flash_code; when none
            // matches, the set stays empty.
            var XIPSection = segments.Skip(2).FirstOrDefault(o => o.VirtAddr == 0x800800);
            if (XIPSection != null)
            {
                foreach (var sec in XIPSection.Sections)
                {
                    _xipSection.Add(sec);
                }
            }
        }

        protected override string GetArg()
        {
            return $"-A \"{_elf_path}\"";
        }

        protected override string ProcExeName()
        {
            return "nds32le-elf-size.exe";
        }

        protected override int RunProcess(System.Diagnostics.Process proc, System.Threading.CancellationToken cancel)
        {
            var start = proc.StartInfo;
            // Output must be redirected before base.RunProcess starts the process; it is read in
            // full after the exit wait.
            start.RedirectStandardOutput = true;
            start.UseShellExecute = false;

            int exitCode = base.RunProcess(proc, cancel);
            string output = proc.StandardOutput.ReadToEnd();

            ParseOutput(output);

            return exitCode;
        }

        enum section_type_t
        {
            unknown,
            otp_code,
            otp_rodata,
            bss,
            data,
            heap,
            iram,
            spi_flash_code,
            embedded_flash,
            rodata_voice,
            rodata_midi,
            rodata_action,
            rodata_ledstr,
        }

        /// <summary>
        /// Exact names are tested before the .instram prefix and the XIP set, so a listed name such
        /// as .text stays otp_code even if it also belongs to the XIP segment.
        /// </summary>
        section_type_t GetSectionTypeFromName(string section_name)
        {
            if (section_name == ".nds32_init") { return section_type_t.otp_code; }
            if (section_name == ".text") { return section_type_t.otp_code; }
            if (section_name == ".data") { return section_type_t.data; }
            if (section_name == ".bss") { return section_type_t.bss; }
            if (section_name == ".sbss_b") { return section_type_t.bss; }
            if (section_name == ".sbss_h") { return section_type_t.bss; }
            if (section_name == ".sbss_w") { return section_type_t.bss; }
            if (section_name == ".heap") { return section_type_t.heap; }
            if (section_name == ".rodata") { return section_type_t.otp_rodata; }
            if (section_name == ".prog_ck") { return section_type_t.otp_code; }
            if (section_name == "flash-rw") { return section_type_t.embedded_flash; }
            if (section_name.StartsWith(".instram")) { return section_type_t.iram; }
            if(_xipSection.Contains(section_name)) { return section_type_t.spi_flash_code; }

            return section_type_t.unknown;
        }

        private void ParseOutput(string str)
        {
            string[] lines = str.Split('\n');

            // Parsing first skips lines until the header row. Output without that header leaves
            // this state in place and Success false.
            ParseState state = new S2_TableHeader(this);
            int currentAddr = 0;
            int accSize = 0;

            // Tracks the section with the highest start address below 0x400000 and sets the total
            // to that section's end. Lower or equal addresses are ignored, including address 0,
            // because currentAddr starts at 0. For example, size 1000 at 256 gives 1256, then size
            // 200 at 1256 gives 1456, and a later section at 512 leaves 1456.
            Action<int, int> rom_size_accumulator = (int size, int addr) =>
            {
                if (addr <= currentAddr)
                {
                    return;
                }

                if (addr >= 0x400000)
                {
                    return;
                }

                accSize = size + addr;
                currentAddr = addr;
            };

            foreach (var line in lines)
            {
                state = state.ProcessLine(line, rom_size_accumulator);
            }

            // Only SEnd counts as success. SError, or a state still waiting for the header, both
            // fail, although sizes already added to Result remain.
            this.Success = state is SEnd;
            Result.TotalSize = accSize;
        }

        abstract class ParseState
        {
            protected ElfSize2Process Me;
            /// <summary>
            /// Process text and return next state
            /// </summary>
            public abstract ParseState ProcessLine(string text, Action<int, int> rom_size_accumulator);
            protected ParseState(ElfSize2Process me)
            {
                Me = me;
            }
        }

        class S2_TableHeader : ParseState
        {
            public S2_TableHeader(ElfSize2Process me) : base(me)
            {
            }

            public override ParseState ProcessLine(string text, Action<int, int> rom_size_accumulator)
            {
                // The header is recognised by its leading section, size and addr column titles.
                if (Regex.IsMatch(text, @"^section\s+size\s+addr")) { return new S2_SectionSize(Me); }
                else { return this; }
            }
        }

        class S2_SectionSize : ParseState
        {
            readonly Regex _re = new Regex(@"^(?<name>[^\s]+)\s+(?<size>\d+)\s+(?<addr>\d+)");

            public S2_SectionSize(ElfSize2Process me) : base(me) { }

            public override ParseState ProcessLine(string text, Action<int, int> rom_size_accumulator)
            {
                var match = _re.Match(text);
                // The first row that is not a name, size and address is handed straight to
                // S3_Total, so the line after the last section decides between SEnd and SError.
                if (!match.Success) { return new S3_Total(Me).ProcessLine(text, rom_size_accumulator); }

                string name = match.Groups["name"].Value;
                section_type_t type = Me.GetSectionTypeFromName(name);
                // Sizes and addresses are parsed as decimal; a value beyond int range throws
                // OverflowException out of Start.
                int size = int.Parse(match.Groups["size"].Value);
                int addr = int.Parse(match.Groups["addr"].Value);

                switch (type)
                {
                    case section_type_t.otp_code:
                        Me.Result.ProgramSize += size;
                        rom_size_accumulator(size, addr);
                        break;
                    case section_type_t.otp_rodata:
                        Me.Result.RoDataSize += size;
                        rom_size_accumulator(size, addr);
                        break;
                    case section_type_t.bss:
                        Me.Result.RamSize += size;
                        break;
                    case section_type_t.heap:
                        Me.Result.RamSize += size;
                        break;
                    case section_type_t.spi_flash_code:
                        Me.Result.XIPSize += size;
                        rom_size_accumulator(size, addr);
                        break;
                    case section_type_t.embedded_flash:
                        Me.Result.FlashRwDataSize += size;
                        rom_size_accumulator(size, addr);
                        break;
                    // .data is counted both as RAM and as read-only data, and it also advances the
                    // ROM total.
                    case section_type_t.data:
                        Me.Result.RamSize += size;
                        Me.Result.RoDataSize += size;
                        rom_size_accumulator(size, addr);
                        break;
                    // Instruction RAM sections add to no total.
                    case section_type_t.iram:
                        break;

                    default:
                        // Unrecognised sections other than .debug* and .comment* are summed per
                        // name in OtherSectionSizes and counted toward the ROM total. Those named
                        // .rodata.* are also added to RoDataSize.
                        if (!name.StartsWith(".debug") && !name.StartsWith(".comment"))
                        {
                            if (!Me.Result.OtherSectionSizes.ContainsKey(name))
                            {
                                Me.Result.OtherSectionSizes[name] = size;
                            }
                            else
                            {
                                Me.Result.OtherSectionSizes[name] += size;
                            }

                            if (name.StartsWith(".rodata."))
                            {
                                Me.Result.RoDataSize += size;
                            }
                            rom_size_accumulator(size, addr);
                        }
                        break;
                }

                return this;
            }
        }

        class S3_Total : ParseState
        {
            public S3_Total(ElfSize2Process me) : base(me) { }

            public override ParseState ProcessLine(string text, Action<int, int> rom_size_accumulator)
            {
                // Any line that does not start with Total, including an empty one, ends parsing as
                // an error.
                if (text.StartsWith("Total")) { return new SEnd(Me); }
                else { return new SError(Me); }
            }
        }

        /// <summary>
        /// SEnd and SError are terminal: they ignore all remaining lines.
        /// </summary>
        class SEnd : ParseState
        {
            public SEnd(ElfSize2Process me) : base(me) { }

            public override ParseState ProcessLine(string text, Action<int, int> rom_size_accumulator)
            {
                return this;
            }
        }

        class SError : ParseState
        {
            public SError(ElfSize2Process me) : base(me) { }

            public override ParseState ProcessLine(string text, Action<int, int> rom_size_accumulator)
            {
                return this;
            }
        }
    }
}
