/*
 * A step that refers to a named assembly block through the asm service: it records a reference to
 * that block, reports a compile error when the name is not registered, and emits code whose shape
 * depends on the block's expansion type.
 */
using System;
using System.Linq;
using Quaneno.QCode;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    class StepAsm : Step
    {
        public StepAsm()
        {
            this.Type = StepType.ASM;
        }
        public override void calcRefCount(IServiceProvider provider)
        {
            base.calcRefCount(provider);

            // The base count runs first, then this step's reference to the named block is recorded
            // in the asm service.
            provider.GetService<IAsmService>().AddRefCount(Name);
        }
        public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode codegen(IServiceProvider provider)
        {
            // Inline blocks are emitted as a bare command with the prefixed name; any other
            // expansion type falls through to a CALL of the prefixed name.
            if (provider.GetService<IAsmService>().GetAsm(Name).ExpansionType == ExpansionType.Inline)
            {
                return new NyasmCommand(RenderFormat.ASM_PREFIX + Name);
            }
            return new NyasmCommand(AsmCommand.CALL, CodegenHelper.AsExpression(RenderFormat.ASM_PREFIX + Name)); 
        }


        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            // An unregistered name is added to the error collection at this step's location rather
            // than thrown.
            if (!provider.GetService<IAsmService>().Contains(Name))
            {
                ec.Add(Location, QCodeErrorId.CompileInvalidAsm, Name);
            }
        }
    }
}
