/*
 * BuildConfig is an IConfig that holds the assembler's build options and its progress and message
 * events; its constructor sets the defaults. The On* methods raise the matching event only when
 * something is subscribed, so callers can report progress without checking for listeners.
 * DynamicBitMap is a growable bit set that packs eight flags per byte. Set grows its byte list as
 * needed, and any bit past the end reads as clear, so the map never needs to be pre-sized.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Quaneno.Assembly.Asm;
using Quaneno.Assembly.Manager;
using Quaneno.Assembly.Service;
using Quaneno.Core;
using Quaneno.Assembly.Asm.Configs;

namespace Quaneno.Assembly
{
    public class BuildConfig : IConfig
    {
        /// <summary>
        /// Backing list for DisableWarning. It is created once and never replaced, so callers
        /// change the disabled warnings by editing this list's contents.
        /// </summary>
        private readonly List<int> disableWarning = new List<int>();
        public BuildConfig()
        {
            IncludePath = new List<string>();
            ExternDefinition = new Dictionary<string, int>();
            LicenseFile = new List<string>();            
            LibarayPath = "";
            OutputDir = "";
            HostTool = "";
            ExternalChunk = new List<IRiffFormatSerializable>();
            // NYXXX means no chip body is fixed yet; AssemblyManager.Build then reads the body
            // from the first source entry's options.
            IcBody = MaskRomId.NYXXX;
            OutputFileType = OutputFileType.Elf | OutputFileType.RiffBin | OutputFileType.Fpga | OutputFileType.Map;
            ProgramChecksum = true;
        }

        public event EventHandler<AsmProgressArg> AssembleFileEnd;
        public event EventHandler<LinkerMessageArgs> LinkerMessage;
        public event EventHandler<AsmProgressArg> ProgressChange;
        public event EventHandler<AsmMessageArg> WarningOrError;

        public string CbFileName { get; set; }

        public bool CbPredefine { get; set; }

        public bool CodeChecksum { get; set; }

        /// <summary>
        /// CancellationToken.None never signals, so a build cannot be cancelled unless a caller
        /// assigns a real token.
        /// </summary>
        public System.Threading.CancellationToken CancellationToken { get; set; } = CancellationToken.None;

        public int DebugInfoFormat { get; set; } = 1;

        public bool DebugInfo { get; set; }

        public List<int> DisableWarning
        {
            get { return disableWarning; }
        }

        public IErrorMessageService ErrorMessageService { get; set; }

        public List<IRiffFormatSerializable> ExternalChunk { get; private set; }

        public Dictionary<string, int> ExternDefinition { get; private set; }

        public string FinalOutputName { get; set; }

        public bool GenerateCinit { get; set; }

        public string HostTool { get; set; }

        public MaskRomId IcBody { get; set; }

        public List<string> IncludePath { get; set; }

        public string LibarayPath { get; set; }

        public List<string> LicenseFile { get; private set; }

        public string LinkScriptFile { get; set; }

        public bool NoCfgBlk { get; set; }

        public bool NoLinker { get; set; }

        public bool IxbeZo_OptimizeMPG { get; set; }

        public string NYASM_Company { get; set; }

        public string NYASM_Name { get; set; }

        public ProductVersion NYASM_Version { get; set; }

        public string OrigCommandLine { get; set; }

        public string OutputDir { get; set; }

        public OutputFileType OutputFileType { get; set; }

        public bool PackageTestMode { get; set; }

        public bool PreScanMacro { get; set; }

        public bool ProgramChecksum { get; set; }

        public bool UnlockRsvMem { get; set; }

        public void OnAssembleFileEnd(object sender, string fname)
        {
            if (AssembleFileEnd == null)
            {
                return;
            }
            // Only the file name varies between calls; the other two progress values are always 0
            // and 1.
            AssembleFileEnd.Invoke(sender, new AsmProgressArg(fname, 0, 1));
        }

        public void OnLinkerMessage(object sender, LinkerMessageArgs msg)
        {
            if (LinkerMessage == null)
            {
                return;
            }
            LinkerMessage.Invoke(sender, msg);
        }

        public void OnProgressChange(object sender, AsmProgressArg progressArg)
        {
            if (ProgressChange == null)
            {
                return;
            }
            ProgressChange.Invoke(sender, progressArg);
        }

        public void OnWarningOrError(object sender, AsmMessageArg msg)
        {
            if (WarningOrError == null)
            {
                return;
            }
            WarningOrError.Invoke(sender, msg);
        }
    }

    internal class DynamicBitMap
    {
        private List<byte> bitMap = new List<byte>();

        /// <summary>
        /// Reports whether any bit in the half-open range [start, end) is set. It checks single
        /// bits up to the next multiple of 8, then whole bytes, then the leftover bits. Example:
        /// start 3, end 21 checks bits 3–7, then byte 1 (bits 8–15) in one compare, then bits
        /// 16–20.
        /// </summary>
        public bool IsAnyFlagSetBetween(int start, int end)
        {
            // Rounds start up to a multiple of 8: (3+7)&~7 = 8. A start of 8 stays 8, and the
            // first loop does nothing.
            int first8 = (start + 7) & (~7);
            for (int i = start; i < first8; i++)
            {
                if (IsSet(i))
                {
                    return true;
                }
            }

            // Rounds end down to a multiple of 8, e.g. 21&~7 = 16, so the byte loop stops before
            // the partial last byte.
            int lastBounder = (end & (~7));
            for (int i = first8; i < lastBounder; i += 8)
            {
                int x = i / 8;
                // Once the list runs out, every later bit, including the tail bits, is unset, so
                // returning false here is final.
                if (bitMap.Count <= x)
                {
                    return false;
                }
                if (bitMap[x] != 0)
                {
                    return true;
                }
            }

            for (int i = lastBounder; i < end; i++)
            {
                if (IsSet(i))
                {
                    return true;
                }
            }
            return false;

        }

        public bool IsSet(int value)
        {
            int index = value / 8;
            // value & 7 is the bit position inside the byte; for value 13 this gives 1<<5 = 0x20
            // in byte 1.
            byte bit = (byte)(1 << (value & 7));
            if (bitMap.Count <= index)
            {
                return false;
            }
            return (bitMap[index] & bit) != 0;
        }

        public void Set(int value)
        {
            int index = value / 8;
            byte bit = (byte)(1 << (value & 7));

            // Pads with zero bytes until index exists. For example, Set(20) on an empty map adds
            // three bytes and then sets bit 4 of byte 2.
            while (bitMap.Count <= index)
            {
                bitMap.Add(0);
            }

            bitMap[index] |= bit;
        }
    }
}
