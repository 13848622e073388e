/*
 * Emits the argument-free WdtClr firmware command. The step records no program configuration and
 * has no checks of its own, and the path kinds it is forbidden in come from the Wdt list.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

using Quaneno.QCode.Compiler.IxbeZo.Services;
using IServiceProvider = System.IServiceProvider;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepSystemFunctionClearWDT : StepSystemFunction, INY4plusStep
    {
        public bool SupportsNY4plus { get { return true; } }

        public override void collectInformation(IServiceProvider provider) {
        }
        public override void validate(IServiceProvider provider) {
        }
        public override INyasmCode codegen(IServiceProvider provider) {
            return new NyasmCommand(FirmwareApi.WdtClr);
        }
        protected override IEnumerable<PathType> ForbiddenInPaths {
            get {
                return forbiddenPathFor.Wdt;
            }
        }
    }
}
