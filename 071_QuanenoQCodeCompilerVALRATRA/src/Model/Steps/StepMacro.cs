/*
 * A step that calls a named macro. collectInformation marks the macro as used in each kind of path
 * this call sits in. codegen emits a uniquely labelled copy of the macro's own steps, bound to the
 * path of this call. Both methods look the macro up by Name through IMacroResolver.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    using System;
    using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
    using Quaneno.QCode.Compiler.VALRATRA.Services;
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.Model;

    internal class StepMacro : Step
    {
        public StepMacro()
        {
            Type = StepType.MACRO;
        }
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
        }

        public override void collectInformation(IServiceProvider provider)
        {
            IMacroResolver resolver = provider.GetService<IMacroResolver>();
            QCodeMacro m = resolver.GetMacro(Name);

            if (IsBg1) m.UsedInBg1 = true;
            if (IsBg2) m.UsedInBg2 = true;
            if (IsFg) m.UsedInFg = true;
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            IMacroResolver resolver = provider.GetService<IMacroResolver>();
            QCodeMacro m = resolver.GetMacro(Name);

            // Every expansion takes a fresh id from the shared counter and stores it on the shared
            // macro object, replacing the id of the previous expansion. For example, Name "Blink"
            // with id 3 gives the label "@@MACROBlink_LABEL3".
            m.CurrentId = StepIdCounter.GetId();
            NyasmCodeCollection coll = new NyasmCodeCollection();

            String label = String.Format("@@MACRO{0}_LABEL{1}", Name, m.CurrentId);

            coll.AddCode(new NyasmLabel(label));

            foreach (Step s in m.StepsImpl)
            {
                // The macro's steps are shared by all calls, so each one is rebound before
                // generation. A background call clears FgPath, any other call clears BgPath.
                // Nested codegen, such as StepAsm's interrupt check, then sees this caller's path.
                if (IsBg1 || IsBg2)
                {
                    s.BgPath = BgPath;
                    s.FgPath = null;
                    coll.AddCode(s.codegen(provider));
                }
                else
                {
                    s.BgPath = null;
                    s.FgPath = FgPath;
                    coll.AddCode(s.codegen(provider));
                }
            }

            return coll;
        }
    }
}
