/*
 * Defines a jump target: the name is lower-cased on assignment and codegen emits it as an
 * assembler label with RenderFormat.LABEL_PREFIX.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps {
    using System;

    using Quaneno.QCode.Compiler.CodeGen.Nyasm;


    internal class StepSystemFunctionLabel : StepSystemFunction {
        private String label = "";
        public StepSystemFunctionLabel() {
        }
        public String Label {
            get {
                return label;
            }
            set {
                // Lower-casing here matches the lower-cased lookup in
                // StepSystemFunctionJumpLabel.validate; assigning null throws
                // NullReferenceException.
                this.label = value.ToLower();
            }
        }

        public override void collectInformation(IServiceProvider provider) { }

        public override void validate(IErrorCollect ec, IServiceProvider provider) { }

        public override INyasmCode codegen(System.IServiceProvider provider) {
            return new NyasmLabel(RenderFormat.LABEL_PREFIX + this.label);
        }
    }
}
