/*
 * Compiles a stop step that sets the STOP config flag and emits Stop with FBG and the literal 3 as
 * its second argument; it has no validation of its own.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

using Quaneno.QCode.Compiler.IxbeZo.Services;
using IServiceProvider = System.IServiceProvider;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepSystemFunctionStopAllPath : StepSystemFunction, INY4plusStep
    {
        public bool SupportsNY4plus { get { return true; } }

        public override void collectInformation(IServiceProvider provider) {
            provider.GetService<IProgramConfigService>().Set(ConfigId.STOP);
        }
        public override void validate(IServiceProvider provider) {
        }
        public override INyasmCode codegen(IServiceProvider provider) {
            // The other stop steps emit this same Stop command and differ only in the second
            // argument: 4, BG1, BG2 or FG.
            return
                new NyasmCommand(FirmwareApi.Stop
                    /* FBG  */, FBG
                    /* LAST */, CodegenHelper.AsExpression(3)
                );
        }
        protected override IEnumerable<PathType> ForbiddenInPaths {
            get {
                return forbiddenPathFor.Stop;
            }
        }
    }
}
