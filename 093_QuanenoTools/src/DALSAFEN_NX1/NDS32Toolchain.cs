using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Quaneno.Core;
using Quaneno.Tools.DALSAFEN_NX1.Details;
using Quaneno.Util;

namespace Quaneno.Tools.DALSAFEN_NX1
{
    /// <summary>
    /// NDS32 Toolchain
    /// </summary>
    public class NDS32Toolchain : INDS32Toolchain
    {
        /// <summary>
        /// Segments with a virtual address at or above this value belong to the XIP image, and
        /// those below it go to on-chip ROM.
        /// </summary>
        const int XIP_START_ADDR = 0x800000;

        AndesInstallLocation _tool_install;

        /// <summary>
        /// Look up Andes toolchain using Windows registry.
        /// </summary>
        public NDS32Toolchain()
        {
            _tool_install = new AndesInstallLocation(string.Empty);
            _tool_install.Query();
        }

        /// <summary>
        /// Setup the toolchain with specified toolchain root path.
        /// </summary>
        /// <param name="rootPath">path of toolchain root directory</param>
        public NDS32Toolchain(string rootPath)
        {
            _tool_install = new AndesInstallLocation(rootPath);
            _tool_install.Query();
        }

        /// <summary>
        /// Get ELF file sizes
        /// </summary>
        /// <param name="elf_filename">ELF file path</param>
        public NDS32ElfSizeResult GetElfSize(string elf_filename)
        {
            string path = Path.GetDirectoryName(elf_filename);

            string file_name = Path.GetFileName(elf_filename);
            // The program headers are read first because the size parser needs the segment list to
            // tell which sections are XIP.
            ReadElfProgramHeader procPrgHdr = new ReadElfProgramHeader(path, _tool_install, file_name);
            procPrgHdr.Start();

            // Returns null when either tool run fails, so callers must check the result.
            if (!procPrgHdr.Success)
                return null;

            var sizeProc = new ElfSize2Process(path, _tool_install, procPrgHdr.ProgHdr, file_name);
            sizeProc.Start();
            if (!sizeProc.Success)
                return null;
            return sizeProc.Result;
        }

        /// <summary>
        /// Test if toolchain installed or not.
        /// </summary>
        public bool HasInstalled()
        {
            return _tool_install.HasInstall;
        }

        /// <summary>
        /// Invoke 'make' with argument in specified directory.
        /// </summary>
        /// <param name="work_dir">working directory path</param>
        /// <param name="extra_argument">additional argument for make process</param>
        /// <param name="msg_handler">message from make process handler</param>
        /// <param name="progress">progress information handler</param>
        /// <param name="cancel">cancellation token</param>
        public bool InvokeMakeInDirectory(string work_dir, string extra_argument, INDS32MsgHandler msg_handler, IProgressHandler progress, List<KeyValuePair<string, string>> env, CancellationToken cancel)
        {
            if (msg_handler == null)
            {
                msg_handler = new NullNDS32MsgHandler();
            }

            if (progress == null)
            {
                progress = new NullProgressHandler();
            }

            // A dry-run make counts the build steps first, so each real step advances progress by
            // one part of that total.
            MakeJustPrintProcess jprt = new MakeJustPrintProcess(work_dir, _tool_install);
            jprt.Start();
            IncrementProgressHandler inc_progress = new IncrementProgressHandler(progress, jprt.TotalStep);
            var proc = new MakeProcess(work_dir, _tool_install, msg_handler, inc_progress) { AdditionalEnvironment = env, ExternArg = extra_argument };
            // Only exit code zero counts as success; cancellation before start gives -1 and so
            // returns false.
            return proc.Start(cancel) == 0;
        }


        /// <summary>
        /// Invoke 'make' with argument in specified directory.
        /// </summary>
        /// <param name="work_dir">working directory path</param>
        /// <param name="extra_argument">additional argument for make process</param>
        /// <param name="msg_handler">message from make process handler</param>
        /// <param name="progress">progress information handler</param>
        /// <param name="cancel">cancellation token</param>
        public bool InvokeMakeInDirectory(string work_dir, string extra_argument, INDS32MsgHandler msg_handler, IProgressHandler progress, CancellationToken cancel)
        {
            return InvokeMakeInDirectory(work_dir, extra_argument, msg_handler, progress, null, cancel);
        }
        /// <summary>
        /// Read file structure information from COC xml
        /// </summary>
        /// <param name="xmlFileName">COC xml file path</param>
        public NDS32CocInfo ReadCocInfoXml(string xmlFileName)
        {
            return CocInfoFileReader.ReadCocInfoXml(xmlFileName);
        }

        /// <summary>
        /// Extract raw data for NDS32 ELF program segments stored in On-Chip ROM to a binary blob.
        /// </summary>
        /// <param name="elf_filename">ELF file path</param>
        public byte[] ReadRawOTPDataFromElf(string elf_filename)
        {
            // NVR and DRAM sections are dropped from the ROM image even when their segment lies
            // below the XIP address.
            return ReadRawDataFromElf(elf_filename, _otpExcludeSections, segment => { return segment.VirtAddr < XIP_START_ADDR; });
        }

        /// <summary>
        /// Extract raw data for NDS32 ELF program segments fliped to a XIP image.
        /// </summary>
        /// <param name="elf_filename">ELF file path</param>
        public byte[] ReadRawXIPDataFromElf(string elf_filename)
        {
            var result = ReadRawDataFromElf(elf_filename, new string[0], segment => { return segment.VirtAddr >= XIP_START_ADDR; });
            // An empty image becomes null, so callers cannot tell "no XIP data" from a failed
            // extraction.
            if (result != null && result.Length == 0) { return null; }
            return result;
        }

        /// <summary>
        /// Extract raw data for NVR secion in NDS32 ELF program segments to a binary blob.
        /// </summary>
        /// <param name="elf_filename">ELF file path</param>
        public byte[] ReadRawNVRDataFromElf(string elf_filename)
        {
            // NVR is taken as any non-XIP segment whose physical address is at or above 0x200000.
            var result = ReadRawDataFromElf(elf_filename, new string[0], segment => { return segment.PhysAddr >= 0x200000 && segment.VirtAddr < XIP_START_ADDR; });
            if (result != null && result.Length == 0) { return null; }
            return result;
        }

        /// <summary>
        /// Extract raw data for NDS32 ELF section offset
        /// </summary>
        /// <param name="elf_filename">ELF file path</param>
        public NDS32ElfSectionOffset ReadSectionOffsetFromElf(string elf_filename)
        {
            ReadElfSection proc = new ReadElfSection(Path.GetDirectoryName(elf_filename), _tool_install, Path.GetFileName(elf_filename));
            proc.Start();
            // The result is returned without any success check.
            return proc.Result;
        }

        /// <summary>
        /// Get Symbol Table from ELF
        /// </summary>
        /// <param name="elf_filename">ELF file path</param>
        public Dictionary<string, int> ReadSymbolTableFromElf(string elf_filename)
        {
            ReadElfSym proc = new ReadElfSym(Path.GetDirectoryName(elf_filename), _tool_install, Path.GetFileName(elf_filename));
            proc.Start();
            return proc.SymbolMap;
        }

        /// <summary>
        /// Read a raw image from an ELF file
        /// </summary>
        /// <param name="elf_filename">ELF file path</param>
        /// <param name="excludeSections">Listed section is excluded when create raw image</param>
        /// <param name="segmentSelect">a function return true if the specified segment should be included.</param>
        byte[] ReadRawDataFromElf(string elf_filename, string[] excludeSections, Predicate<NDS32ElfProgramHeader> segmentSelect)
        {
            string path = Path.GetDirectoryName(elf_filename);

            // The temporary output file sits in the ELF's folder because the tool is given only
            // its file name and runs in that folder.
            using (TempFile tf = new TempFile(null, null, path))
            {
                string output_path = tf.FileName;

                ReadElfProgramHeader procPrgHdr = new ReadElfProgramHeader(path, _tool_install, Path.GetFileName(elf_filename));
                ObjCopyProcess proc = new ObjCopyProcess(path, _tool_install, Path.GetFileName(elf_filename), Path.GetFileName(output_path));

                procPrgHdr.Start();
                if (!procPrgHdr.Success)
                {
                    return null;
                }

                List<string> filterSections = new List<string>();
                // A section is collected once for every selected segment that lists it, so
                // duplicates can occur.
                foreach (var pgm in procPrgHdr.ProgHdr)
                {
                    if (segmentSelect(pgm))
                    {
                        filterSections.AddRange(pgm.Sections);
                    }
                }

                // Returns null when no segment is selected, so objcopy never runs with an empty
                // section list.
                if (filterSections.Count == 0)
                    return null;

                var excludedSecList = new List<string>();
                foreach (var secName in filterSections)
                {
                    foreach (var exSec in excludeSections)
                    {
                        // Prefix match, so ".nvr" also drops sections such as ".nvr.x".
                        // List.Remove below removes one occurrence per call.
                        if (secName.StartsWith(exSec))
                        {
                            excludedSecList.Add(secName);
                        }
                    }
                }
                foreach (var removeExSec in excludedSecList)
                {
                    filterSections.Remove(removeExSec);
                }
                proc.SetCopySection(filterSections);

                int rtCode = proc.Start();
                if (rtCode != 0)
                {
                    return null;
                }

                // Read inside the using block, before the temporary file is disposed.
                return File.ReadAllBytes(output_path);
            }
        }

        static readonly string[] _otpExcludeSections = { ".nvr", ".dram" };
    }
}
