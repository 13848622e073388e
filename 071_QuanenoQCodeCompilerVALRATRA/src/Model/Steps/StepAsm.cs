/*
 * Represents a step that refers to a named asm block. Validation reports INVALID_ASM when the asm
 * service does not know the name. calcRefCount adds one reference for that name. Codegen either
 * copies the block's source lines inline or emits a single command naming the block.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    using System;
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.VALRATRA.Services;
    using Quaneno.QCode.Compiler.Model;

    internal class StepAsm : Step
    {
        public StepAsm()
        {
            Type = StepType.ASM;
        }

        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IAsmService resolver = provider.GetService<IAsmService>();

            if (!resolver.Contains(Name))
            {
                ec.Add(Location, QCodeErrorId.INVALID_ASM, Name);
            }
        }

        public override void calcRefCount(IServiceProvider provider)
        {
            IAsmService resolver = provider.GetService<IAsmService>();
            resolver.AddRefCount(Name);
        }


        public override INyasmCode codegen(IServiceProvider provider)
        {
            // The block's lines are copied inline only when the foreground path is named
            // "interrupt", compared without regard to case. Every other case, including a step
            // with no FgPath, emits one command made of ASM_PREFIX plus Name.
            if (FgPath != null && String.Compare("interrupt", FgPath.Name, true) == 0)
            {
                IAsmService resolver = provider.GetService<IAsmService>();
                QCodeAsm asm = resolver.GetAsm(Name);

                NyasmCodeCollection collect = new NyasmCodeCollection();
                // Each original text line is preceded by a location record for that line, so the
                // pairs alternate location, text through the whole collection.
                foreach (QCodeAsmLine line in asm.Lines)
                {
                    collect.AddCode(new NyasmRecordLocation(line.Location))
                            .AddCode(new NyasmRawLine(line.OriginalText));
                }

                return collect;
            }
            else
            {
                return new NyasmCommand(RenderFormat.ASM_PREFIX + Name);
            }
        }
    }
    
}
