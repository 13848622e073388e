using System.Collections.Generic;
using System.Text;

namespace Quaneno.Tools.DALSAFEN_NX1.Details
{
    /// <summary>
    /// Runs nds32le-elf-objcopy to write the chosen sections of an ELF file as a raw binary image.
    /// </summary>
    class ObjCopyProcess : CygwinProcess
    {
        readonly string _input;
        readonly string _output;
        readonly List<string> _sections = new List<string>();

        public ObjCopyProcess(string work_dir, AndesInstallLocation instLoc, string input, string output)
            : base(work_dir, instLoc)
        {
            _input = input;
            _output = output;
        }

        /// <summary>
        /// Only these sections are copied; with none set, objcopy copies every loadable section.
        /// </summary>
        public void SetCopySection(IEnumerable<string> sections)
        {
            _sections.Clear();
            _sections.AddRange(sections);
        }

        protected override string GetArg()
        {
            var arg = new StringBuilder("-O binary");
            foreach (var section in _sections)
            {
                arg.AppendFormat(" -j {0}", section);
            }
            arg.AppendFormat(" \"{0}\" \"{1}\"", _input, _output);
            return arg.ToString();
        }

        protected override string ProcExeName()
        {
            return "nds32le-elf-objcopy.exe";
        }
    }
}
