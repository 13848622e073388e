/*
 * Two steps that emit the single commands M_QCI_KeyOn and M_QCI_KeyOff. They derive from Step
 * rather than StepSystemFunction, take no operands and report no errors, and collectInformation
 * only sets a flag in the shared program configuration. Both are barred from wheel, shift, watch,
 * double-tap and long-press paths and from hotkey events.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps {
    using System;
    using System.Collections.Generic;

    using Quaneno.QCode.Compiler.CodeGen.Nyasm;

    using Services;

    internal class StepKeyOn : Step {
        public override void collectInformation(IServiceProvider provider) {
            provider.GetService<IProgramConfig>().Set(ConfigId.KEY_ON);
        }

        /// <summary>
        /// Nothing to check, since the step carries no operands.
        /// </summary>
        public override void validate(IErrorCollect ec, IServiceProvider provider) {}

        public override INyasmCode codegen(IServiceProvider provider) {
            return new NyasmCommand("M_QCI_KeyOn");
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

    internal class StepKeyOff : Step {
        public override void collectInformation(IServiceProvider provider) {
            provider.GetService<IProgramConfig>().Set(ConfigId.KEY_ON);
        }

        /// <summary>
        /// Nothing to check, since the step carries no operands.
        /// </summary>
        public override void validate(IErrorCollect ec, IServiceProvider provider) {}

        public override INyasmCode codegen(IServiceProvider provider) {
            return new NyasmCommand("M_QCI_KeyOff");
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
