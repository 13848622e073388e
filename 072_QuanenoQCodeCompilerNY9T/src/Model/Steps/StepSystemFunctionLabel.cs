/*
 * Defines a jump target. The label is stored lower-cased, and codegen emits a NyasmLabel carrying
 * RenderFormat.LABEL_PREFIX, which jump steps prepend the same way.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    class StepSystemFunctionLabel: StepSystemFunction
    {
        private string label = "";

        public string Label
        {
            get { return label; }
            // Lower-casing on set makes Foo and FOO define the same label; assigning null throws
            // here.
            set { label = value.ToLower(); }
        }

        public override void collectInformation(IServiceProvider provider)
        {
            //do nothing
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            //do nothing
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmLabel(RenderFormat.LABEL_PREFIX + label);
        }
    }
}
