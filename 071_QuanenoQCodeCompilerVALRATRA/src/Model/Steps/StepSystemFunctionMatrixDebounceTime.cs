/*
 * Sets the key-matrix debounce time, given in microseconds: collectInformation tells the debounce
 * service such a time exists, validate caps it at one second, and codegen emits it in
 * milliseconds.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps {
    using System;
    using System.Collections.Generic;

    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.Validators;
    using Services;
    

    internal class StepSystemFunctionMatrixDebounceTime : StepSystemFunction {
        public Int32 TimeInUs;

        public StepSystemFunctionMatrixDebounceTime() {
        }

        public override void collectInformation(IServiceProvider provider) {
            provider.GetService<IDebounceService>().SetMatrixDebounceTimeExistFlag();
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider) {
            // The limit is 1,000,000 microseconds; only larger values are reported.
            if (TimeInUs > 1000000) {
                ec.Add(this.Location, QCodeErrorId.CFG_TOO_MANY_DEBOUNCE_TIME);
            }
        }
        
        public override INyasmCode codegen(System.IServiceProvider provider) {
            // Converts to whole milliseconds by truncation: 1500 becomes 1 and 999 becomes 0.
            return new NyasmCommand("M_QCI_SetMKeyDb", new NyasmNumberExpression((Int32) (TimeInUs / 1000.0)));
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
