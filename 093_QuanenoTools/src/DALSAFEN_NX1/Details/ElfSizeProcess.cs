/*
 * Runs nds32le-elf-size -A on a binary and sums section sizes into an NDS32ElfSizeResult by
 * section name. Unlike ElfSize2Process, it matches rows anywhere in the output with one multiline
 * regex and recognises XIP sections by fixed names. It also ignores unknown sections and fills
 * neither TotalSize nor the per-section map.
 */
using System.Text.RegularExpressions;

namespace Quaneno.Tools.DALSAFEN_NX1.Details
{
    sealed class ElfSizeProcess : CygwinProcess
    {
        /// <summary>
        /// Stays null when the tool output contains no section row, so callers must check it after
        /// Start.
        /// </summary>
        public NDS32ElfSizeResult Result;

        /// <summary>
        /// Each match needs a name followed by two decimal numbers, so the column header and a
        /// two-column Total line do not match.
        /// </summary>
        readonly Regex _reg = new Regex(@"^(?<name>[^\s]+)\s+(?<size>\d+)\s+(?<addr>\d+)", RegexOptions.Multiline);
        readonly string _binfile;

        public ElfSizeProcess(string path, AndesInstallLocation instLoc, string binfile)
            : base(path, instLoc)
        {
            _binfile = binfile;
        }

        protected override string GetArg()
        {
            return "-A \"" + _binfile + "\"";
        }

        protected override string ProcExeName()
        {
            return "nds32le-elf-size.exe";
        }

        protected override int RunProcess(System.Diagnostics.Process proc, System.Threading.CancellationToken cancel)
        {
            var start = proc.StartInfo;
            // Redirection must be set before base.RunProcess starts the process; the output is
            // read only after the process has exited.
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
            spi_flash_code,
            spi_flash_rodata,
        }

        /// <summary>
        /// Matching is exact and case-sensitive. .xip_code_entry and .xip_code classify as code and
        /// .xip_rodata as rodata, but all three add to XIPSize.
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
            if (section_name == ".xip_code_entry") { return section_type_t.spi_flash_code; }
            if (section_name == ".xip_code") { return section_type_t.spi_flash_code; }
            if (section_name == ".xip_rodata") { return section_type_t.spi_flash_rodata; }
            if (section_name == ".prog_ck") { return section_type_t.otp_code;}

            return section_type_t.unknown;
        }

        private void ParseOutput(string str)
        {
            var matches = _reg.Matches(str);
            // Returns before a Result is created, leaving any earlier Result in place.
            if (matches.Count == 0)
            {
                return;
            }

            // A fresh result per parse means rerunning Start does not add onto earlier totals.
            Result = new NDS32ElfSizeResult();
            foreach (Match match in matches)
            {
                section_type_t type = GetSectionTypeFromName(match.Groups["name"].Value);
                // Sizes are decimal; a value outside int range makes int.Parse throw
                // OverflowException.
                int size = int.Parse(match.Groups["size"].Value);

                switch (type)
                {
                    case section_type_t.otp_code:
                        Result.ProgramSize += size;
                        break;
                    case section_type_t.otp_rodata:
                        Result.RoDataSize += size;
                        break;
                    case section_type_t.bss:
                        Result.RamSize += size;
                        break;
                    case section_type_t.heap:
                        Result.RamSize += size;
                        break;
                    case section_type_t.spi_flash_code:
                        Result.XIPSize += size;
                        break;
                    case section_type_t.spi_flash_rodata:
                        Result.XIPSize += size;
                        break;
                    // .data is counted toward both the RAM and read-only data totals.
                    case section_type_t.data:
                        Result.RamSize += size;
                        Result.RoDataSize += size;
                        break;
                }
            }
        }
    }
}
