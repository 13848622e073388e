/*
 * Compiles the slow command: validate accepts it only for the NY2YL chip family,
 * collectInformation sets the SLOW configuration flag, and codegen emits M_QCI_Slow.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps {
    using System;
    using System.Collections.Generic;


    using Quaneno.QCode.Compiler.CodeGen.Nyasm;


    using Validators;

    using Services;
    using Quaneno.Core;

    internal class StepSystemFunctionSlow : StepSystemFunction {
        public override void collectInformation(IServiceProvider provider) {
            provider.GetService<IProgramConfig>().Set(ConfigId.SLOW);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider) {
            // Any other chip family gets CFG_INVALID_SLOW_COMMAND at the step's location; codegen
            // itself does not check the family.
            if(provider.GetService<IOptionService>().ChipFamily != ChipFamily.NY2YL) {
                ec.Add(this.Location, QCodeErrorId.CFG_INVALID_SLOW_COMMAND);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider) {
            return new NyasmCommand("M_QCI_Slow");
        }
        protected override IEnumerable<PathType> ForbiddenInPaths {
            get {
                return new PathType[] { 
                    PathType.WHEEL_PATH,
                    PathType.SHIFT_PATH,
                    PathType.WATCH_PATH,
                    PathType.DOUBLETAP_PATH,
                    PathType.LONGPRESS_PATH,
                    PathType.HOTKEY_EVENT};
            }
        }
    }
}
