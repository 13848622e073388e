/*
 * Jumps to a user label. validate looks up the lower-cased Name in the label service, and codegen
 * emits XJMP to the prefixed label.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    class StepSystemFunctionJumpLabel: StepSystemFunction
    {
        public StepSystemFunctionJumpLabel()
        {
            //nothing to do
        }

        public override void collectInformation(IServiceProvider provider)
        {
            //nothing to do
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            // Name is lowered before the lookup, matching StepSystemFunctionLabel, whose setter
            // stores labels in lower case.
            if(!provider.GetService<ILabelService>().Contains(Name.ToLower()))
                ec.Add(Location,QCodeErrorId.INVALID_LABEL, Name);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // The target is built with the same LABEL_PREFIX that StepSystemFunctionLabel uses for
            // its emitted label.
            return new NyasmCommand(AsmCommand.XJMP, CodegenHelper.AsExpression(RenderFormat.LABEL_PREFIX + Name));
        }
    }
}
