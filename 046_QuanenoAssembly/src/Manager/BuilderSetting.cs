/*
 * Adapts an IConfig for one Builder run: all four events and On* methods and most properties pass
 * straight through to the wrapped config. AsmSource and Client come from the constructor
 * arguments, while IcBody, CancellationToken and the three NYASM_* values are copied from the
 * config at construction into settable properties. Builder writes IcBody back after the first
 * successful assembly; since it is a copy, the linker step sees that value but the wrapped config
 * does not. DebugInfo is the one pass-through with a setter, and assigning it writes to the
 * wrapped config.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Threading;
using Quaneno.Assembly.Asm;
using Quaneno.Assembly.Service;
using Quaneno.Core;
using Quaneno.Assembly.Asm.Configs;

#endregion

namespace Quaneno.Assembly.Manager
{
    class BuilderSetting : IConfig
    {
        private readonly IConfig _config;
        
        public BuilderSetting(IConfig config, IList<string> asmSource, string client)
        {
            _config = config;
            AsmSource = asmSource;
            Client = client;
            IcBody = config.IcBody;
            CancellationToken = config.CancellationToken;
            NYASM_Company = config.NYASM_Company;
            NYASM_Name = config.NYASM_Name;
            NYASM_Version = config.NYASM_Version;
        }

        /// <summary>
        /// Handlers are added to and removed from the wrapped config's event; this adapter keeps no
        /// handler list of its own.
        /// </summary>
        public event EventHandler<AsmProgressArg> AssembleFileEnd
        {
            add
            {
                _config.AssembleFileEnd += value;
            }
            remove
            {
                _config.AssembleFileEnd -= value;
            }
        }

        public event EventHandler<LinkerMessageArgs> LinkerMessage
        {
            add
            {
                _config.LinkerMessage += value;
            }
            remove
            {
                _config.LinkerMessage -= value;
            }
        }

        public event EventHandler<AsmProgressArg> ProgressChange
        {
            add
            {
                _config.ProgressChange += value;
            }
            remove
            {
                _config.ProgressChange -= value;
            }
        }

        public event EventHandler<AsmMessageArg> WarningOrError
        {
            add
            {
                _config.WarningOrError += value;
            }
            remove
            {
                _config.WarningOrError -= value;
            }
        }

        public IList<string> AsmSource { get; private set; }
        /// <summary>
        /// A copy taken at construction; assigning it later does not change the wrapped config's
        /// token.
        /// </summary>
        public CancellationToken CancellationToken { get; set; }
        public string CbFileName => _config.CbFileName;
        public bool CbPredefine => _config.CbPredefine;
        public string Client { get; private set; }
        public bool CodeChecksum => _config.CodeChecksum;

        public bool DebugInfo
        {
            get => _config.DebugInfo;
            set => _config.DebugInfo = value;
        }

        public int DebugInfoFormat => _config.DebugInfoFormat;
        public List<int> DisableWarning => _config.DisableWarning;
        public IErrorMessageService ErrorMessageService => _config.ErrorMessageService;
        /// <summary>
        /// Explicit interface implementation, so ExternalChunk is reachable only through an IConfig
        /// reference.
        /// </summary>
        List<IRiffFormatSerializable> IConfig.ExternalChunk => _config.ExternalChunk;
        public Dictionary<string, int> ExternDefinition => _config.ExternDefinition;
        public string FinalOutputName => _config.FinalOutputName;
        public bool GenerateCinit => _config.GenerateCinit;
        public string HostTool => _config.HostTool;
        /// <summary>
        /// Starts as config.IcBody; Builder treats (MaskRomId)(-1) as unset and overwrites it from
        /// the first successful assembly.
        /// </summary>
        public MaskRomId IcBody { get; set; }
        public List<string> IncludePath => _config.IncludePath;
        public string LibarayPath => _config.LibarayPath;
        public List<string> LicenseFile => _config.LicenseFile;
        public string LinkScriptFile => _config.LinkScriptFile;
        public bool NoCfgBlk => _config.NoCfgBlk;
        public bool NoLinker => _config.NoLinker;
        public bool IxbeZo_OptimizeMPG => _config.IxbeZo_OptimizeMPG;
        /// <summary>
        /// Copied from config; Builder hands these to the assembler and linker only when they are
        /// non-null.
        /// </summary>
        public string NYASM_Company { get; set; }
        public string NYASM_Name { get; set; }
        public ProductVersion NYASM_Version { get; set; }
        public string OrigCommandLine => _config.OrigCommandLine;
        public string OutputDir => _config.OutputDir;
        public OutputFileType OutputFileType => _config.OutputFileType;
        public bool PackageTestMode => _config.PackageTestMode;
        public bool PreScanMacro => _config.PreScanMacro;
        public bool ProgramChecksum => _config.ProgramChecksum;
        public bool UnlockRsvMem => _config.UnlockRsvMem;

        /// <summary>
        /// Each On* method forwards to the same method on the wrapped config with the sender it was
        /// given, which Builder sets to itself, the assembler or the linker.
        /// </summary>
        public void OnAssembleFileEnd(object sender, string fname)
        {
            _config.OnAssembleFileEnd(sender, fname);
        }

        public void OnLinkerMessage(object sender, LinkerMessageArgs msg)
        {
            _config.OnLinkerMessage(sender, msg);
        }

        public void OnProgressChange(object sender, AsmProgressArg progressArg)
        {
            _config.OnProgressChange(sender, progressArg);
        }

        public void OnWarningOrError(object sender, AsmMessageArg msg)
        {
            _config.OnWarningOrError(sender, msg);
        }
    }
}
