/*
 * Compiles the FG stop step. collectInformation sets STOP_FG, and codegen emits Stop with FBG and
 * FirmwareApi.FG as the thread argument. Validation is empty, and forbidden path kinds come from
 * the shared Stop list.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

using Quaneno.QCode.Compiler.IxbeZo.Services;
using IServiceProvider = System.IServiceProvider;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepSystemFunctionStopFg : StepSystemFunction, INY4plusStep
    {
        public bool SupportsNY4plus { get { return true; } }

        public override void collectInformation(IServiceProvider provider) {
            provider.GetService<IProgramConfigService>().Set(ConfigId.STOP_FG);
        }
        public override void validate(IServiceProvider provider) {
        }
        public override INyasmCode codegen(IServiceProvider provider) {
            return
                new NyasmCommand(FirmwareApi.Stop
                    /* FBG */, FBG
                    /* TH  */, FirmwareApi.FG
                );
        }
        protected override IEnumerable<PathType> ForbiddenInPaths {
            get {
                return forbiddenPathFor.Stop;
            }
        }
    }
}
