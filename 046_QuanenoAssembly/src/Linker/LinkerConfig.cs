/*
 * Carries the options a link run reads: target body, output base path and kinds, checksum and
 * cinit switches, warning filters, library search paths, and the assembler's own name and version.
 * SelsaNo.SetConfig stores it in the link context, and the linker and its factories read it from
 * there when choosing formatters, outputs and symbol adders.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using Quaneno.Assembly.Linker.Core.Output;
using Quaneno.Assembly.Service;
using Quaneno.Core;
using Quaneno.Tools;

namespace Quaneno.Assembly.Linker
{
    [SuppressMessage("Member Design", "CA1002:Do not expose generic lists", Justification = "Reviewed. Suppression is OK here.")]
    public class LinkerConfig
    {
        /// <summary>
        /// A non-empty list makes SetConfig wrap the error collector in a warning filter; an empty
        /// list leaves messages unfiltered.
        /// </summary>
        private readonly List<int> disableWarning = new List<int>();

		/// <summary>
		/// Used only for '.a' paths that do not exist as given; the directories are tried in order
		/// and the first hit wins.
		/// </summary>
		private readonly List<string> libSearchPath = new List<string>();

		public bool GenerateDebugInfo { get; set; } = true;

		public bool CinitBk0 { get; set; }

        public bool CinitRamZero { get; set; }

        public string Client { get; set; }

        /// <summary>
        /// 是否產生 Code checksum (Checksum after "LJUMP Start" instruction)
        /// </summary>
        public bool CodeChecksum { get; set; }

	    [SuppressMessage("Design", "CA1002:不要公開泛型清單", Justification = "Reviewed. Suppression is OK here.")]
		public List<int> DisableWarning => disableWarning;

	    public IErrorMessageService ErrorMessageService { get; set; }

        public bool GenerateCinit { get; set; }

        /// <summary>
        /// If left at MaskRomId.NotSpecifiedValue, SelsaNo.Execute takes the body from the linked
        /// objects.
        /// </summary>
        public MaskRomId Icbody { get; set; }

	    [SuppressMessage("Design", "CA1002:不要公開泛型清單", Justification = "Reviewed. Suppression is OK here.")]
		public List<string> LibSearchPath => libSearchPath;

	    public List<string> LicenseFile { get; private set; } = new List<string>();

	    public int MaxRomSizeInWord { get; set; }

        public string NYASM_Company { get; set; } = "Quaneno Technology Co., Ltd.";

        public string NYASM_Name { get; set; } = "NYASM";

        public ProductVersion NYASM_Version { get; set; } = new ProductVersion("2","44","0","00");

        /// <summary>
        /// When set, a config block file is linked as an object only for an NY8 body; its chunks
        /// are still kept.
        /// </summary>
        public bool NoLinker { get; set; }

        /// <summary>
        /// A base name that outputs extend with '.elf', '.fpga', '.fpga2', '.bin' or '.map', so the
        /// default produces files such as 'a.elf'.
        /// </summary>
        public string OutFilePath { get; set; } = "a";
        
        /// <summary>
        /// Treated as flags, with each set flag adding one output; the default writes only the ELF
        /// file.
        /// </summary>
        public OutputFileType OutFileType { get; set; } = OutputFileType.Elf;

	    [SuppressMessage("Member Design", "CA1002:Do not expose generic lists", Justification = "Reviewed. Suppression is OK here.")]
		public readonly List<string> OptimizeFlag = new List<string>();

	    public bool ProgramChecksum { get; set; }

        public ToolId ToolId { get; set; }

        public string ToolName { get; set; }
	}
}
