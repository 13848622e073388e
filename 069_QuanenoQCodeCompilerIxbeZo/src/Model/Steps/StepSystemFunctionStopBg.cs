/*
 * Compiles a stop step that sets both the STOP_BG1 and STOP_BG2 config flags and emits Stop with
 * FBG and the literal 4 as its second argument. The BG1-only and BG2-only stop steps each set one
 * of these flags and pass a FirmwareApi constant instead.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

using Quaneno.QCode.Compiler.IxbeZo.Services;
using IServiceProvider = System.IServiceProvider;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepSystemFunctionStopBg : StepSystemFunction, INY4plusStep
    {
        public bool SupportsNY4plus { get { return true; } }

        public override void collectInformation(IServiceProvider provider) {
            var c = provider.GetService<IProgramConfigService>();
            c.Set(ConfigId.STOP_BG1);
            c.Set(ConfigId.STOP_BG2);
        }
        public override void validate(IServiceProvider provider) {
        }
        public override INyasmCode codegen(IServiceProvider provider) {
            return
                new NyasmCommand(FirmwareApi.Stop
                    /* FBG  */, FBG
                    /* LAST */, CodegenHelper.AsExpression(4)
                );
        }
        protected override IEnumerable<PathType> ForbiddenInPaths {
            get {
                return forbiddenPathFor.Stop;
            }
        }
    }
}
