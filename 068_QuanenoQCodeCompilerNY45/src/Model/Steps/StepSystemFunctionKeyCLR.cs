/*
 * Emits the argument-less `Key_CLR` command. `collectInformation` and `validate` are empty, so the
 * only restriction on this step is its `ForbiddenPaths` list.
 */
using System;
using System.Collections.Generic;

using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Paths;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps {
    internal class StepSystemFunctionKeyCLR : StepSystemFunction,IUsageRestrictedStep {
        

        public StepSystemFunctionKeyCLR() {
         
        }

        public override void collectInformation(IServiceProvider provider) {
            
        }

        public override INyasmCode codegen(IServiceProvider provider) {
            return new NyasmCommand("Key_CLR");
        }

        /// <summary>
        /// This is the same path list as the other restricted system steps: subroutines and
        /// interrupt routines.
        /// </summary>
        protected override IEnumerable<Quaneno.QCode.Compiler.PathType> ForbiddenPaths {
            get {
                return new PathType[] { PathType.Subroutine, PathType.InterruptRoutine };
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider) {
            
        }
    }
}
