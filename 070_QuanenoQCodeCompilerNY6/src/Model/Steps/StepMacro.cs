/*
 * Expands a macro call inline. collectInformation marks the named macro as used in the caller's
 * thread. codegen emits a unique label followed by the code of every step in the macro body, after
 * pointing each step at the caller's path. The same body step objects serve every call site, so
 * each expansion overwrites their BgPath and FgPath before generating.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.CodeGen;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Services;
using System;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    class StepMacro : Step
    {
        public StepMacro()
        {
            this.Type = StepType.MACRO;
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            // nothing to do    
        }

        public override void collectInformation(IServiceProvider provider)
        {
            IMacroService ms = provider.GetService<IMacroService>();
            // Only a macro the service knows is marked; a name it lacks leaves nothing recorded.
            if (ms.Exists(this.Name))
            {
                QCodeMacro m = ms.Get(this.Name);
                if (this.IsFg)
                {
                    m.UsedInFg = true;
                }
                else if (this.IsBg1)
                {
                    m.UsedInBg1 = true;
                }
                else if (this.IsBg2)
                {
                    m.UsedInBg2 = true;
                }
            } 
        }

        public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode codegen(IServiceProvider provider)
        {
            QCodeMacro m = provider.GetService<IMacroService>().Get(this.Name);

            // A fresh id per expansion keeps labels distinct: macro FOO expanded with ids 3 and 7
            // gives @@MACROFOO_LABEL3 and @@MACROFOO_LABEL7. The id stays in CurrentId while the
            // body steps generate.
            m.CurrentId = StepIdCounter.GetId();

            NyasmCodeCollection nc = new NyasmCodeCollection();
            string label = string.Format("@@MACRO{0}_LABEL{1}", this.Name, m.CurrentId);
            nc.AddCode(new NyasmLabel(label));
            
            foreach (Step s in m.StepsImpl)
            {
                    // Body steps take the caller's background path and drop the foreground one, or
                    // the reverse, so they generate for the calling thread.
                    if (this.IsBg1 || this.IsBg2)
                    {
                        s.BgPath = this.BgPath;
                        s.FgPath = null;
                        nc.AddCode(s.codegen(provider));
                    }
                    else
                    {
                        s.BgPath = null;
                        s.FgPath = this.FgPath;
                        nc.AddCode(s.codegen(provider));
                    }
                
            }

            return nc;
        }
    }
}
