using System.Diagnostics;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading;

namespace Quaneno.Tools.DALSAFEN_NX1.Details
{
    /// <summary>
    /// Runs nds32le-elf-readelf -S and records where each section starts in the ROM image, which
    /// begins at address 0.
    /// </summary>
    class ReadElfSection : CygwinProcess
    {
        public readonly NDS32ElfSectionOffset Result = new NDS32ElfSectionOffset();

        readonly string _elf_path;

        /// <summary>
        /// A section row: "[Nr] Name Type Addr ...", the address in hex.
        /// </summary>
        readonly Regex _sectionRegex = new Regex(@"^\s*\[\s*\d+\]\s+(?<name>\S+)\s+(?<type>\S+)\s+(?<addr>[0-9a-fA-F]+)\s");

        public ReadElfSection(string work_dir, AndesInstallLocation instLoc, string elf_path)
            : base(work_dir, instLoc)
        {
            _elf_path = elf_path;
        }

        protected override string GetArg()
        {
            return $"-S -W \"{_elf_path}\"";
        }

        protected override string ProcExeName()
        {
            return "nds32le-elf-readelf.exe";
        }

        protected override int RunProcess(Process proc, CancellationToken cancel)
        {
            var start = proc.StartInfo;
            start.RedirectStandardOutput = true;
            start.UseShellExecute = false;

            proc.Start();
            string output = proc.StandardOutput.ReadToEnd();
            proc.WaitForExit();

            ParseOutput(output);
            return proc.ExitCode;
        }

        void ParseOutput(string output)
        {
            int? textOffset = null;
            int? checksumOffset = null;

            foreach (var line in output.Split('\n'))
            {
                var match = _sectionRegex.Match(line);
                if (!match.Success)
                {
                    continue;
                }

                string name = match.Groups["name"].Value;
                int offset = int.Parse(match.Groups["addr"].Value, NumberStyles.AllowHexSpecifier);
                Result.AddSection(name, offset);

                if (name == ".text")
                {
                    textOffset = offset;
                }
                else if (name == ".prog_ck")
                {
                    checksumOffset = offset;
                }
            }

            Result.TextSectionOffset = textOffset ?? 0;
            // The verification data sits in its own section; its offset is counted from the start
            // of the text section.
            if (checksumOffset.HasValue)
            {
                Result.ProgramChecksumOffset = checksumOffset.Value - Result.TextSectionOffset;
            }
        }
    }
}
