/*
 * Compiles the BG1 stop step. collectInformation sets STOP_BG1, and codegen emits Stop with FBG
 * and FirmwareApi.BG1 as the thread argument. There is nothing to validate, and forbidden path
 * kinds come from the shared Stop list.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

using Quaneno.QCode.Compiler.IxbeZo.Services;
using IServiceProvider = System.IServiceProvider;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepSystemFunctionStopBg1 : StepSystemFunction, INY4plusStep
    {
        public bool SupportsNY4plus { get { return true; } }

        public override void collectInformation(IServiceProvider provider) {
            provider.GetService<IProgramConfigService>().Set(ConfigId.STOP_BG1);
        }
        public override void validate(IServiceProvider provider) {
        }
        public override INyasmCode codegen(IServiceProvider provider) {
            return
                new NyasmCommand(FirmwareApi.Stop
                    /* FBG */, FBG
                    /* TH  */, FirmwareApi.BG1
                );
        }
        protected override IEnumerable<PathType> ForbiddenInPaths {
            get {
                return forbiddenPathFor.Stop;
            }
        }
    }
}
