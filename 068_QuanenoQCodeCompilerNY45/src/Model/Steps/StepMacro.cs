/*
 * Inlines a macro call. collectInformation records where the macro is used: in background-1, in
 * background-2, through an enclosing subroutine's flags, or in the foreground. codegen gives the
 * macro a new CurrentId and emits the head label that recursive conditional branches jump back to.
 * It then regenerates every macro step inside a group. CurrentId lives on the shared macro object,
 * so conditionals generated inside this expansion read the id set here.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    internal class StepMacro : Step, IUsageRestrictedStep
    {
        public StepMacro()
        {
            this.Type = StepType.TYPE_MACRO;
        }

        /// <summary>
        /// This step needs no semantic checks.
        /// </summary>
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
        }

        public override void collectInformation(IServiceProvider provider)
        {
            // The macro is looked up by this step's Name. Background use returns early, so only
            // foreground steps consider the enclosing subroutine.
            QCodeMacro qCodeMacro = provider.GetService<IMacroService>().GetMacro(this.Name);
            if (this.IsBg1)
            {
                qCodeMacro.UsedInBg1 = true;
                return;
            }
            else if (this.IsBg2)
            {
                qCodeMacro.UsedInBg2 = true;
                return;
            }
            else
            {
                // Inside a subroutine, the macro inherits whatever usage flags that subroutine has
                // so far; otherwise it counts as foreground use.
                if (this.FgPath is QCodeSubroutine)
                {
                    QCodeSubroutine tmp = this.FgPath as QCodeSubroutine;
                    if (tmp.UsedInFg)
                    {
                        qCodeMacro.UsedInFg = true;
                    }
                    if (tmp.UsedInBg1)
                    {
                        qCodeMacro.UsedInBg1 = true;
                    }
                    if (tmp.UsedInBg2)
                    {
                        qCodeMacro.UsedInBg2 = true;
                        return;
                    }
                }
                else
                {
                    qCodeMacro.UsedInFg = true;
                }
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            QCodeMacro macro = provider.GetService<IMacroService>().GetMacro(this.Name);
            // Assigned before the body is generated so that nested conditionals build matching
            // labels. With CurrentId 4 and macro "M", the label is "@@MACROM_LABEL4".
            macro.CurrentId = StepIdCounter.GetId();
            string labelMacro = string.Format("@@MACRO{0}_LABEL{1}", this.Name, macro.CurrentId);
            Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmCodeCollection col = new Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmCodeCollection();
            col.AddCode(new Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmLabel(labelMacro));

            col.AddCode(new Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmComment("expand macro: " + this.Name));

            col.AddCode(Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmBeginGroupCode.Instance);

            // The macro's step objects are shared by every expansion. Their context is overwritten
            // for this call, and the opposite context is cleared so that no value from an earlier
            // expansion remains.
            foreach (Step step in macro.StepsImpl)
            {
                if (this.IsBg1 || this.IsBg2)
                {
                    step.BgPath = this.BgPath;
                    step.FgPath = null;
                    col.AddCode(step.codegen(provider));
                }
                else
                {
                    step.BgPath = null;
                    step.FgPath = this.FgPath;
                    col.AddCode(step.codegen(provider));
                }

            }
            col.AddCode(Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmEndGroupCode.Instance);

            return col;
        }
    }
}
