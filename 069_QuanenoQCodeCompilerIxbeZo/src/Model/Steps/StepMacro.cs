/*
 * Models a use of a named macro whose body is expanded in place. collectInformation marks the
 * macro as used in the current thread (foreground, BG1 or BG2), but only when the macro service
 * knows the name. codegen fetches the macro, gives it a new id, emits a label built from the name
 * and id, and then generates each of the macro's steps under this step's parent path.
 */
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using System;
using Quaneno.QCode.Compiler.Model;
using Quaneno.Bin;
using Quaneno.Tools;
using CG = Quaneno.QCode.Compiler.IxbeZo.CodeGen.IxbeZoCodegenHelper;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    internal class StepMacro : Step,INY4plusStep
    {
        public StepMacro()
            : base()
        {
            Type = StepType.MACRO;
        }

        public bool SupportsNY4plus
        {
            get { return true; }
        }

        public override void validate(IServiceProvider provider)
        {

        }

        public override void collectInformation(IServiceProvider provider)
        {
            var macroService = provider.GetService<IMacroService>();
            // Unknown names are skipped here, and validate in this class is empty, so no error is
            // added for them at this point.
            if (macroService.Exists(Name))
            {
                var macro = macroService.Get(Name);

                if (IsFg)
                    macro.UsedInFg = true;
                else if (IsBg1)
                    macro.UsedInBg1 = true;
                else if (IsBg2)
                    macro.UsedInBg2 = true;
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var macro = provider.GetService<IMacroService>().Get(Name);
            // The next id for this step type is stored on the shared macro object before the label
            // is built. For example, macro X expanded with ids 3 and 4 gives the labels
            // @@MACROX_LABEL3 and @@MACROX_LABEL4.
            macro.CurrentId = StepIdCounter.GetNextId(GetType());
            var code = new NyasmCodeCollection();
            string labelName = String.Format("@@MACRO{0}_LABEL{1}", Name, macro.CurrentId);
            code.AddCode(new NyasmLabel(labelName));
            foreach (var step in macro.StepsImpl)
            {
                // Each inner step of the macro definition is reparented to the expansion site's
                // path before its codegen runs, so the same step objects take a new parent on
                // every expansion.
                step.ParentPath = this.ParentPath;
                code.AddCode(step.codegen(provider));
            }
            return code;
        }
    }
}
