using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Quaneno.Assembly.Asm.Resource;
using Quaneno.Assembly.Service;
using Quaneno.Assembly.Service.details;
using Quaneno.Core;

namespace Quaneno.Assembly.Asm.Configs
{
    /// <summary>
    /// 一般 AsmConfig 實作.
    /// </summary>
    internal class AsmConfigImp : AsmConfigAdapter, IAsmConfig, IDisposable
    {
        private readonly string _workingDirectory;
        private readonly AsmConfig _config;

        public string T9xFile;

        /// <summary>
        /// Copies the settings that can be overridden at the time of construction; later changes to
        /// the wrapped config are not seen for these fields.
        /// </summary>
        public AsmConfigImp(AsmConfig config)
            : base(config)
        {
            _config = config;
            FullList = config.FullList;
            IcBody = config.IcBody;
            NoCfgBlk = config.NoCfgBlk;
            UnlockRsvMem = config.UnlockRsvMem;
            PreScanMacro = config.PreScanMacro;
            ExternDefinition = new Dictionary<string, int>(config.ExternDefinition);
            ErrorMessageService = config.ErrorMessageService ?? new Quaneno.Assembly.Service.details.ErrorMessageService();
            CancelSource = CancellationTokenSource.CreateLinkedTokenSource(config.CancelToken);
            StreamProvider = new AsmStreamProvider(this);
            IncludeFileProvider = new FileInputStreamProvider();

            // User files are looked up relative to the folder of the source file; a relative
            // source path is resolved against the current directory.
            if (Path.IsPathRooted(config.AsmFileName))
            {
                _workingDirectory = Path.GetDirectoryName(config.AsmFileName);
            }
            else
            {
                _workingDirectory = Directory.GetCurrentDirectory();
                var filedir = Path.GetDirectoryName(config.AsmFileName);
                if (!string.IsNullOrEmpty(filedir))
                {
                    // For example, a current directory C:\w and the path src\a.asm give C:\w\src.
                    _workingDirectory = _workingDirectory + Path.DirectorySeparatorChar + filedir;
                }
            }
        }

        /// <summary>
        /// The options below can be changed by directives in the source.
        /// </summary>
        public new bool FullList { get; set; }

        public new MaskRomId IcBody { get; set; }

        public new bool NoCfgBlk { get; set; }

        public new bool UnlockRsvMem { get; set; }

        public new bool PreScanMacro { get; set; }

        public bool PreScanJmpLabel { get; set; }

        public bool NoCheckSfr { get; set; }

        public bool IxbeZo_InsertMPG { get; set; }

        public bool MacroCtrl { get; set; }

        /// <summary>
        /// A private copy of the caller's defines; firmware defines are added to it.
        /// </summary>
        public Dictionary<string, int> ExternDefinition { get; private set; }

        public IErrorMessageService ErrorMessageService { get; private set; }

        /// <summary>
        /// Cancelled by the caller's token or by the assembler itself (InternalCancel).
        /// </summary>
        public CancellationTokenSource CancelSource { get; private set; }

        public CancellationToken CancelToken
        {
            get { return CancelSource.Token; }
        }

        public IAsmStreamProvider StreamProvider { get; set; }

        public IInputStreamProvider IncludeFileProvider { get; set; }

        public string NYASM_Company => _config.NYASM_Company;

        public string NYASM_Name => _config.NYASM_Name;

        public ProductVersion NYASM_Version => _config.NYASM_Version;

        public string QuanenoShortProductName => NYASM_Name + " " + NYASM_Version.MainVersion;

        public int DebugInfoFormat => _config.DebugInfoFormat;

        public List<int> DisableWarning => _config.DisableWarning;

        public bool PackageTestMode => _config.PackageTestMode;

        public bool ProgramChecksum => _config.ProgramChecksum;

        public bool IxbeZo_OptimizeMPG => _config.IxbeZo_OptimizeMPG;

        public bool CbPredefine => _config.CbPredefine;

        /// <summary>
        /// The mask ROM of the current IC body, or null when no body is chosen.
        /// </summary>
        public IMicronMaskRom GetMaskRom()
        {
            return MaskRomManager.GetBody(IcBody) as IMicronMaskRom;
        }

        /// <summary>
        /// Called at the start of each pass: the options that source directives set go back to
        /// their starting values, so each pass sees them set again by the same directives. The IC
        /// body stays, as the chip is set up only once.
        /// </summary>
        public void Reset()
        {
            FullList = _config.FullList;
            NoCfgBlk = _config.NoCfgBlk;
            UnlockRsvMem = _config.UnlockRsvMem;
            NoCheckSfr = false;
            IxbeZo_InsertMPG = false;
            MacroCtrl = false;
        }

        public void Dispose()
        {
            (StreamProvider as IDisposable)?.Dispose();
            CancelSource.Dispose();
        }

        public void SetFullList(bool flag)
        {
            FullList = flag;
        }

        public void SetIcBody(MaskRomId body)
        {
            IcBody = body;
        }

        public void SetUnlockRsvMem()
        {
            UnlockRsvMem = true;
        }

        public void SetNoCfgBlk()
        {
            NoCfgBlk = true;
        }

        public void SetPreScanMacro(bool value)
        {
            PreScanMacro = value;
        }

        /// <summary>
        /// A relative name is joined to the working directory by string concatenation; the path is
        /// not normalized. When no such file exists, the include folders are searched.
        /// </summary>
        public string FindUserFile(string filename)
        {
            if (Path.IsPathRooted(filename))
            {
                return filename;
            }
            var path = _workingDirectory + Path.DirectorySeparatorChar + filename;
            // A file missing beside the source is looked for in the include folders, in order.
            if (!File.Exists(path))
            {
                foreach (var dir in _config.IncludeSearchDir)
                {
                    var inDir = Path.Combine(dir, filename);
                    if (File.Exists(inDir))
                    {
                        return inDir;
                    }
                }
            }
            return path;
        }
    }
}
