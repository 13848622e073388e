/*
 * Turns a step that names an asm block into one assembler command. validate reports an error when
 * the asm service has no block of that name. calcRefCount counts one more use of the block.
 * codegen emits the block's name with the render prefix.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    internal class StepAsm : Step
    {
        public StepAsm (){
            this.Type = StepType.ASM;
        }
        public override void collectInformation(IServiceProvider provider)
        {
        }
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var asmService = provider.GetService<IAsmService>();
            if (!asmService.Exists (Name)) {
                ec.Add (Location, QCodeErrorId.ER_NO_ASM_DEFINITION,Name);
            }
        }
        /// <summary>
        /// Get's result is used without a null check, so this relies on validate having found the
        /// block.
        /// </summary>
        public override void calcRefCount (IServiceProvider provider)
        {
            var asmService = provider.GetService<IAsmService>();
            var asm = asmService.Get (Name);
            asm.AddRefCount ();
        }

        public override INyasmCode codegen (IServiceProvider provider)
        {
            var asmService = provider.GetService<IAsmService>();

            var asm = asmService.Get (Name);
            // The command text is only the prefix joined to Name, for example prefix + "Init" for
            // a block named Init.
            return new NyasmCommand (RenderFormat.ASM_PREFIX + Name);
        }
    }
}
