using System.Diagnostics;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading;

namespace Quaneno.Tools.DALSAFEN_NX1.Details
{
    /// <summary>
    /// Runs nds32le-elf-readelf -l and reads the program headers and the section to segment
    /// mapping.
    /// </summary>
    class ReadElfProgramHeader : CygwinProcess
    {
        /// <summary>
        /// True when the tool exits with 0 and its output holds the program header table.
        /// </summary>
        public bool Success;

        public readonly NDS32ElfProgramHeaderList ProgHdr = new NDS32ElfProgramHeaderList();

        readonly string _elf_path;

        /// <summary>
        /// A program header row: type, offset, virtual and physical address, all in hex.
        /// </summary>
        readonly Regex _headerRegex = new Regex(@"^\s+(?<type>[A-Z_]+|LOPROC\+\w+|0x[0-9a-fA-F]+)\s+0x(?<offset>[0-9a-fA-F]+)\s+0x(?<virt>[0-9a-fA-F]+)\s+0x(?<phys>[0-9a-fA-F]+)\s");

        /// <summary>
        /// A mapping row: the segment number and the names of its sections.
        /// </summary>
        readonly Regex _mappingRegex = new Regex(@"^\s+(?<index>\d+)\s*(?<sections>.*)$");

        public ReadElfProgramHeader(string work_dir, AndesInstallLocation instLoc, string elf_path)
            : base(work_dir, instLoc)
        {
            _elf_path = elf_path;
        }

        protected override string GetArg()
        {
            return $"-l -W \"{_elf_path}\"";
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
            // The output is read to its end before waiting, so a long table cannot fill the pipe.
            string output = proc.StandardOutput.ReadToEnd();
            proc.WaitForExit();

            Success = proc.ExitCode == 0 && ParseOutput(output);
            return proc.ExitCode;
        }

        bool ParseOutput(string output)
        {
            bool inHeaders = false;
            bool inMapping = false;

            foreach (var line in output.Split('\n'))
            {
                var text = line.TrimEnd('\r');
                if (text.StartsWith("Program Headers:"))
                {
                    inHeaders = true;
                    continue;
                }
                if (text.Trim().StartsWith("Section to Segment mapping:"))
                {
                    inHeaders = false;
                    inMapping = true;
                    continue;
                }

                Match match;
                if (inHeaders && (match = _headerRegex.Match(text)).Success)
                {
                    ProgHdr.Add(new NDS32ElfProgramHeader
                    {
                        Type = match.Groups["type"].Value,
                        VirtAddr = int.Parse(match.Groups["virt"].Value, NumberStyles.AllowHexSpecifier),
                        PhysAddr = int.Parse(match.Groups["phys"].Value, NumberStyles.AllowHexSpecifier),
                    });
                }
                else if (inMapping && (match = _mappingRegex.Match(text)).Success)
                {
                    int index = int.Parse(match.Groups["index"].Value);
                    if (index < ProgHdr.Count)
                    {
                        ProgHdr[index].Sections.AddRange(match.Groups["sections"].Value.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries));
                    }
                }
            }

            return ProgHdr.Count > 0;
        }
    }
}
