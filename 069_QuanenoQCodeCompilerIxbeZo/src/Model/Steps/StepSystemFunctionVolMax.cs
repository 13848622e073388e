/*
 * Sets the volume to a fixed level by emitting VolEquData with the literal 15. The step records no
 * config and validates nothing; the minimum-volume step emits the same command with 0.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

using Quaneno.QCode.Compiler.IxbeZo.Services;
using IServiceProvider = System.IServiceProvider;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepSystemFunctionVolMax : StepSystemFunction, INY4plusStep
    {
        public bool SupportsNY4plus { get { return true; } }

        public override void collectInformation(IServiceProvider provider) {
        }
        public override void validate(IServiceProvider provider) {
        }
        public override INyasmCode codegen(IServiceProvider provider) {
            return 
                new NyasmCommand(FirmwareApi.VolEquData
                    /* Data to set */, CodegenHelper.AsExpression(15)
                );
        }
        protected override IEnumerable<PathType> ForbiddenInPaths {
            get {
                return forbiddenPathFor.NoWhat;
            }
        }
    }
}
