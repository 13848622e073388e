using System.IO;
using Quaneno.Assembly.Asm.Resource;
using Quaneno.Core;

namespace Quaneno.Assembly.Asm.Configs
{
    /// <summary>
    /// 一般 AsmConfig 實作.
    /// </summary>
    internal class AsmConfigImp : AsmConfigAdapter
    {
        private readonly string _workingDirectory;
        private bool _fullList;
        private MaskRomId _icbody;
        private bool _noCfgBlk;
        private bool _unlockRsvMem;
        private bool _preScanMacro;

        public string T9xFile;

        /// <summary>
        /// Copies the settings that can be overridden at the time of construction; later changes to
        /// the wrapped config are not seen for these fields.
        /// </summary>
        public AsmConfigImp(IAsmConfig config)
            : base(config)
        {
            _fullList = config.FullList;
            _icbody = config.IcBody;
            _noCfgBlk = config.NoCfgBlk;
            _unlockRsvMem = config.UnlockRsvMem;
            // Macro pre-scan starts switched off here, whatever the wrapped config says.
            _preScanMacro = false;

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

        public override bool FullList
        {
            get { return _fullList; }
        }

        public override MaskRomId IcBody
        {
            get { return _icbody; }
        }

        public override bool NoCfgBlk
        {
            get { return _noCfgBlk; }
        }

        public override bool UnlockRsvMem
        {
            get { return _unlockRsvMem; }
        }

        public override bool PreScanMacro
        {
            get { return _preScanMacro; }
        }

        public bool MacroCtrl { get; set; }

        public void SetFullList(bool flag)
        {
            _fullList = flag;
        }

        public void SetIcBody(MaskRomId body)
        {
            _icbody = body;
        }

        public void SetUnlockRsvMem()
        {
            _unlockRsvMem = true;
        }

        public void SetNoCfgBlk()
        {
            _noCfgBlk = true;
        }

        public void SetPreScanMacro(bool value)
        {
            _preScanMacro = value;
        }

        /// <summary>
        /// A relative name is joined to the working directory by string concatenation; the path is
        /// not normalized.
        /// </summary>
        public string FindUserFile(string filename)
        {
            if (Path.IsPathRooted(filename))
            {
                return filename;
            }
            return (_workingDirectory + Path.DirectorySeparatorChar + filename);
        }
    }
}
