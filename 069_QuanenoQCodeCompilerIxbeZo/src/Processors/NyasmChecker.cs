/*
 * Checks that nyasm is registered at version 2.23 or later, failing the build with NYASM_INVALID
 * otherwise. When the installed tool supports config block predefinition, it sets the
 * NYASM_CB_DEFINE program config.
 */
using Quaneno.Action;
using Quaneno.Core;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Service;
using Quaneno.Tools;
using Quaneno.Tools.Nyasm;
using System;
using System.Linq;
using System.Threading;

namespace Quaneno.QCode.Compiler.IxbeZo.Processors
{
    internal class NyasmChecker : IProcessor
    {
        public int ProgressFactor
        {
            get { return 1; }
        }

        public void Execute(IxbeZoBuildingResult result, IServiceProvider provider, CancellationToken cancel, IProgressHandler progress)
        {
            IToolInfo nyasmInfo;
            // Version test: 1.x fails on the major number, 2.22 fails on the minor, and 2.23 or
            // 3.0 pass; a tool that is not registered also fails.
            if (!ToolInfoManager.TryGetInfo(ToolId.NYASM, out nyasmInfo)
                || nyasmInfo.Version.MajorNumber < 2
                || (nyasmInfo.Version.MajorNumber == 2 && nyasmInfo.Version.MinorNumber < 23))
            {
                //nyASM 2.23 is required
                var log = provider.GetService<IMessageProvider>();
                result.ExtraMessages.Add(log.GetMessage(QCodeErrorId.NYASM_INVALID));
                result.Result = CompileResultCode.CompileError;
                return;
            }
            var nyAsmTool = new NyasmTool();
            bool configblock_predefine_enable = nyAsmTool.GetSuportFunction().Contains(ToolFunction.NYASM_CONFIGBLOCK_PREDEFINE);
            var programsConfig = provider.GetService<IProgramConfigService>();
            // When the feature is not supported, the program config is left as it was, not
            // cleared.
            if (configblock_predefine_enable)
            {
                programsConfig.Set(ConfigId.NYASM_CB_DEFINE);
            }
        }
    }
}
