/*
 * Expands a macro invocation in place. collectInformation marks which thread uses the macro.
 * codegen gives the macro a fresh id, emits its entry label, and generates every implementation
 * step with the invoking step's path context.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Model.Paths;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    internal class StepMacro : Step
    {
        public StepMacro()
        {
            Type = StepType.MACRO;
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            if (InInterrupt)
            {
                // The argument "macro" names the unsupported feature in the error.
                ec.Add(Location, QCodeErrorId.Feature_NotSupport_In_Interrupt, "macro");
            }
            var service = provider.GetService<IMacroService>();
            var m = service.GetMacro(Name);
        }

        public override void collectInformation(IServiceProvider provider)
        {
            var service = provider.GetService<IMacroService>();
            var m = service.GetMacro(Name);
            // An else-if chain, so only the first matching thread flag is set.
            if (IsFg) m.UsedInFg = true;
            else if (IsBg1) m.UsedInBg1 = true;
            else if (IsBg2) m.UsedInBg2 = true;
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var service = provider.GetService<IMacroService>();
            var m = service.GetMacro(Name);
            // Conditional steps generated inside this expansion read CurrentId to build jumps back
            // to this entry label, so the id must be assigned before the steps below are
            // generated.
            m.CurrentId = StepIdCounter.GetId();
            var labelname = $"@@MACRO{Name}_LABEL{m.CurrentId}";
            var collect = new NyasmCodeCollection()
                .AddCode(new NyasmLabel(labelname));
            foreach (var step in m.StepsImpl)
            {
                // The macro's steps are shared objects, so their path context is overwritten
                // before each step's codegen. A background caller sets BgPath and clears FgPath; a
                // foreground caller does the reverse.
                if (IsBg1 || IsBg2)
                {
                    step.BgPath = BgPath;
                    step.FgPath = null;
                    collect.AddCode(step.codegen(provider));
                }
                else
                {
                    step.BgPath = null;
                    step.FgPath = FgPath;
                    collect.AddCode(step.codegen(provider));
                }
            }
            return collect;
        }
    }
}
