/*
 * Emits a bare `INT_RET` command with no arguments. It records nothing in `collectInformation`,
 * and its only check is that the chip family is not N3.
 */
using System;

using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps {
    internal class StepSystemFunctionIntRet : StepSystemFunction {
        

        public StepSystemFunctionIntRet() {
          
        }

        public override void collectInformation(IServiceProvider provider) {
           
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider) {
            var optService = provider.GetService<IOptionService>();
            // On N3 the error is reported at the step's own location, with no extra text.
            if (optService.ChipFamily == ChipFamily.N3) {
                ec.Add(Location, QCodeErrorId.NotSupportedForCurrentChip);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider) {
            return new NyasmCommand("INT_RET");
        }
    }
}
