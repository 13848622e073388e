/*
 * Emits the argument-free KeyClr firmware command. It sets no config flags and validates nothing,
 * and the path kinds it is forbidden in come from the KeyClr list.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

using Quaneno.QCode.Compiler.IxbeZo.Services;
using IServiceProvider = System.IServiceProvider;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepSystemFunctionKeyCLR : StepSystemFunction, INY4plusStep
    {
        public bool SupportsNY4plus { get { return true; } }

        public override void collectInformation(IServiceProvider provider) {
        }
        public override void validate(IServiceProvider provider) {
        }
        public override INyasmCode codegen(IServiceProvider provider) {
            return
                new NyasmCommand(FirmwareApi.KeyClr);
        }
        protected override IEnumerable<PathType> ForbiddenInPaths {
            get {
                return forbiddenPathFor.KeyClr;
            }
        }
    }
}
