/*
 * Sets the volume to a fixed level by emitting VolEquData with the literal 0. No config flags are
 * set and nothing is validated; the maximum-volume step emits the same command with 15.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

using Quaneno.QCode.Compiler.IxbeZo.Services;
using IServiceProvider = System.IServiceProvider;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepSystemFunctionVolMin : StepSystemFunction, INY4plusStep
    {
        public bool SupportsNY4plus { get { return true; } }

        public override void collectInformation(IServiceProvider provider) {
        }
        public override void validate(IServiceProvider provider) {
        }
        public override INyasmCode codegen(IServiceProvider provider) {
            return 
                new NyasmCommand(FirmwareApi.VolEquData
                    /* Data to set */, CodegenHelper.AsExpression(0)
                );
        }
        protected override IEnumerable<PathType> ForbiddenInPaths {
            get {
                return forbiddenPathFor.NoWhat;
            }
        }
    }
}
